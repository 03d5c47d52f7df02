/*
 * Drives Everyplay recording for one player. Recording starts on Start when it is ready and
 * enabled in settings, and stops on destroy. While recording, each frame feeds an FpsCounter and
 * mirrors game pauses into recording pauses. A long run of low frame rate turns the recording
 * setting off and stops recording.
 */
using UnityEngine;
using Dead;

public class PlayerRecorder : MonoBehaviour {

    public Player player;

    FpsCounter counter = new FpsCounter(24f);

	public void Start () {
        if(CCEveryplay.readyToRecord && UserGameSettings.recordGameplay) {
            Everyplay.StartRecording();
        }
    }

    bool lastFramePaused;
    void OnApplicationPause(bool pause) {
        HandlePause(pause);
    }

    void OnDestroy () {
        Everyplay.StopRecording();
    }

    bool shouldStart() {
        // With no player assigned, the player's state does not block recording.
        bool out_ = player ? player.CharacterState == CharacterState.Playing : true;
        out_ = out_ && CCEveryplay.IsRecordingSupported() && UserGameSettings.recordGameplay;
        return out_;
    }

    void HandlePause(bool pause) {
        if(!pause && CCEveryplay.IsRecordingSupported()) {
            bool recordingOrPaused = Everyplay.IsRecording() || Everyplay.IsPaused();
            bool shouldStart = this.shouldStart();
            if(recordingOrPaused && !shouldStart) {
                Everyplay.StopRecording();
            }
            else 
            if(!recordingOrPaused && shouldStart) {
                Everyplay.StartRecording();
            }
        }

        // Runs after the start/stop decision, so a recording started just above is immediately
        // resumed or paused to match.
        if(Everyplay.IsRecording() || Everyplay.IsPaused()) {
            if(pause) {
                Everyplay.PauseRecording();
            } else {
                Everyplay.ResumeRecording();
            }
	    }
    }
    
	void Update () {
        // Pause tracking sits inside this check, so pause changes are only noticed while Everyplay
        // reports recording.
        if(Everyplay.IsRecording()){
        counter.Update();
        // The count rises once per half-second sample at or below 24, so 201 such samples in a row
        // (about 100 seconds) reach this.
        if(counter.framesBelowThreshold > 200) {
            // A fresh counter means a later recording starts counting from zero.
            counter = new FpsCounter(24f);
            CGuiMessageHandler.PostMessage(HUDMessage.Notification, MenuLocalized.Instance._RecordingStoppedWarning_Upper);
            UserGameSettings.recordGameplay = false;
            Everyplay.StopRecording();
        }

        // A near-zero time scale or the game's own pause both count as paused. HandlePause runs
        // only on the frame the state flips.
        bool pause = Time.timeScale < float.Epsilon;
        pause |= GameTime.IsPaused();
        bool pauseChanged = pause != lastFramePaused;
        lastFramePaused = pause;
        if(pauseChanged)
            HandlePause(pause);
        }
	}
}
