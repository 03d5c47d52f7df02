/*
 * Starts play in a level once it is shown: StartGame either activates the Story object, whose
 * onFinished event later calls HandleOnStart, or calls HandleOnStart at once with the scene's
 * Player, which sets the player up and attaches a recorder. Start calls StartGame itself only when
 * no Loader exists; otherwise the Loader calls it after activating the hierarchy.
 */
using Dead;
using UnityEngine;

public class Root : MonoBehaviour
{
	public GameObject Story;
	
	GuiStory guiStory;

	void Start()
	{
		guiStory = Story.GetComponent<GuiStory>();
		if (guiStory)
		{
			// Removing before adding keeps a single subscription if Start runs again.
			guiStory.onFinished -= HandleOnStart;
			guiStory.onFinished += HandleOnStart;
		}

		if (FindObjectOfType (typeof (Loader)) == null)
		{
			UnityHelper.SetActiveRecursively (gameObject, true);
			StartGame ();
		}
	}

	public void StartGame(bool playStory = true)
	{
        GraphicsQualityController controller = FindObjectOfType (typeof (GraphicsQualityController)) as GraphicsQualityController;
        if (controller != null)
        {
            controller.Run();
        }
        if (ConnectionController.IsConnected)
        {
            Network.isMessageQueueRunning = true;
        }


        // The story plays only offline.
        if (Story && playStory && !ConnectionController.IsConnected)
		{
			UnityHelper.SetActiveSelf (Story,true);
			UnityHelper.SetActiveRecursively (Story, true);
		}
		else
		{
			Player player = FindObjectOfType (typeof (Player)) as Player;
			HandleOnStart(player);
		}		
	}
	
	private void HandleOnStart(Dead.Player p)
	{
        if (p != null)
        {
            p.enabled = true;
            p.SetDifficulty(GlobalGameSettings.difficulty);

            p.ApplyBuffs(SessionData.buffs ?? new GlobalBuffs());
            p.StartGame(true);

            GameObject recording = new GameObject("Recording");
            GameObject source = p.gameObject;

            PlayerRecorder recorder = recording.AddComponent<PlayerRecorder>();

            recorder.player = p;
            recording.transform.parent = source.transform;
        }

		HZInterstitialAd.fetch ("default");
	}
}
