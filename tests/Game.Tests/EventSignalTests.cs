/*
 * A signal sender calls its delayed listener on a trigger object, and after a one-second delay the
 * trigger activates an inactive door.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EventSignalTests : GameTest
	{
		// A scene signal: the sender's delayed listener reaches the target through a coroutine and SendMessage.
		[Fact]
		public void DelayedSignalActivatesTargetAfterItsDelay()
		{
			GameObject door = new GameObject("Door");
			door.SetActive(false);
			GameObject trigger = new GameObject("Trigger");
			ActivateGameobject activator = trigger.AddComponent<ActivateGameobject>();
			activator.Target = door;
			EventSender sender = new EventSender { listeners = new EventListener[0], onlyOnce = true };
			EventSender.AddListener(sender, EventListener.CreateListener(trigger, "OnSignal", 1f));

			sender.Call(activator);
			// After the first 20 frames the one-second delay has not yet passed; after 40 frames
			// it has.
			EngineLoop.Run(20);
			Assert.False(door.activeSelf);
			EngineLoop.Run(20);
			Assert.True(door.activeSelf);
		}
	}
}
