using UnityEngine;

/// <summary>
/// Read-only data for a reward dialog: caption, message, an optional exit callback and a preview
/// image name. DialogButton groups a texture, a label and a response code.
/// </summary>
public class RewardDialogContent {
    public struct DialogButton {
        public UITexture texture;
        public string name;
        public int response;
    }

    public delegate void Callback();

    public readonly Callback exitCallback;
    public readonly string caption;
    public readonly string message;
    public readonly string streamingImage;

    public RewardDialogContent(string caption, string message, Callback callback = null, string previewImage = "") {
        exitCallback = callback;
        this.caption = caption;
        this.message = message;
        streamingImage = previewImage;
    }
}
