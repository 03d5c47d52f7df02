/*
 * A small signal system. EventSender fans a call out to a list of EventListener entries, and each
 * entry sends a named message, by default OnSignal, to a target after its own delay. The
 * MonoBehaviours here are receivers that react to OnSignal by activating and moving an object,
 * destroying one, or enabling a pickup.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("Scripts/EventSystem/ActivateGameobject")]
public class ActivateGameobject : MonoBehaviour
{
    public GameObject Target;
    public bool moveTo;

    public void Awake()
    {
    }

    public void OnSignal()
    {
        if (!UnityHelper.IsActive(Target))
        {
            UnityHelper.SetActive(Target, true);
        }

        if (moveTo)
        {
            Vector3 TarPos = Target.transform.position;
            // Set overwrites all three components, so the target lands at this object's x and z
            // with y forced to zero.
            TarPos.Set(transform.position.x, 0.0f, transform.position.z);
            Target.transform.position = TarPos;
        }
    }
}

[AddComponentMenu("Scripts/EventSystem/DestroyObject")]
public class DestroyObject : MonoBehaviour
{
    public GameObject objectToDestroy;

    public void OnSignal()
    {
        Destroy(objectToDestroy);
    }
}

[Serializable]
public class EventListener
{
    public GameObject Target;
    public float Delay;
    [SerializeField]
    public string Function = "OnSignal";

    public IEnumerator SendWithDelay()
    {
        // Target is checked after the wait because it may have been destroyed meanwhile.
        // DontRequireReceiver turns a missing method into a silent no-op.
        yield return new WaitForSeconds(Delay);
        if (Target != null)
        {
            Target.SendMessage(Function, SendMessageOptions.DontRequireReceiver);
        }
		yield break;
    }

    public void Send()
    {
        // Unlike SendWithDelay, this does not check Target for null.
        Target.SendMessage(Function, SendMessageOptions.DontRequireReceiver);
    }

    public static EventListener CreateListener(GameObject target, string callbackName, float delaySeconds = 0f)
    {
        return new EventListener() { Target = target, Function = callbackName, Delay = delaySeconds };
    }
}

[Serializable]
public class EventSender
{
    public EventListener[] listeners;
    public bool onlyOnce = false;
    private bool hasFired = false;

    public void Reset() 
    {
        hasFired = false;
    }

    public void Call(MonoBehaviour sender)
    {
        if(onlyOnce && hasFired)
            {
                return;
            }
        if (listeners == null || listeners.Length == 0)
        {
            return;
        }
        foreach (EventListener listener in listeners)
        {
            // The coroutines run on the sender's MonoBehaviour, so delayed sends stop if that
            // component's object is disabled or destroyed before they fire.
            sender.StartCoroutine(listener.SendWithDelay());
        }
        // Only set after at least one listener was started, so a once-only sender with an empty
        // list can still fire later.
        hasFired = true;
    }

    public static void AddListener(EventSender sender, EventListener listener)
    {
        EventListener[] listeners = sender.listeners;
        // Array.Resize makes a new array, which is then stored back on the sender; listeners must
        // already be non-null.
        Array.Resize<EventListener>(ref listeners, listeners.Length + 1);
        listeners[listeners.Length - 1] = listener;
        sender.listeners = listeners;
    }
}

[AddComponentMenu("Scripts/EventSystem/ItemEnabler")]
public class ItemEnabler : MonoBehaviour
{
    public PickUp item;
    public bool setEnable;

    public Transform optionalTarget;

    public void OnSignal()
    {
        item.Enable(setEnable);

        // The item keeps its own height and takes only x and z from the target.
        if (optionalTarget)
        {
            //Move the weapon/pickup to an optionaltarget
            item.gameObject.transform.position = new Vector3(optionalTarget.position.x, item.gameObject.transform.position.y, optionalTarget.position.z);
        }
    }
}
