/*
 * Loads a texture on demand from the assets folder inside the application package, with an
 * optional fallback path. The Load methods only queue a path, and Update must be polled to start
 * the WWW request, take its result or switch to the fallback after an error. A finished load
 * starts an alpha fade-in that GetFadeAlpha applies, and Acquire hands the texture to the caller,
 * who then owns it.
 */
using UnityEngine;
using System;
using System.IO;

public class StreamingTexture
{
    public Texture2D Texture { get; private set; }

    private WWW fileRequest;                // Local file request (on-demand) texture update
    private string pendingFileRequest;      // primary request during false-positive
    private string pendingFileFallback;     // fallback request during false-positive

    /// <summary>
    /// Stays 0 while nothing is loaded. A finished load sets it to 0.1, and Update raises it by 10
    /// per second up to 1.
    /// </summary>
    private float fadeIn;

    public StreamingTexture()
    {
    }

    /// <summary>
    /// Clears the field so that a later Destroy does not destroy the texture handed out.
    /// </summary>
    public Texture2D Acquire()
    {
        Texture2D ret = Texture;
        Texture = null;
        return ret;
    }

    public bool IsPending()
    {
        return fileRequest != null || pendingFileRequest != null;
    }

    /// <summary>
    /// Scales an alpha by the fade; fadeIn 0.5 with a draw value of 200 gives 100.
    /// </summary>
    public byte GetFadeAlpha(byte draw)
    {
        return (byte)(fadeIn * draw);
    }

    // Returns true if updated
    public bool Update()
    {
        // Do fade-in
        if (fadeIn > 0f && fadeIn != 1f)
        {
            // From 0.1, the fade reaches 1 after about 0.09 seconds of unscaled time.
            fadeIn += Time.unscaledDeltaTime * 10f;
            if (fadeIn > 1f)
                fadeIn = 1f;
        }

        if (fileRequest != null)
        {
            if (pendingFileRequest != null)
            {
                // A newer load was queued after this request started; its result is discarded.
                fileRequest = null;
            }
            else if (fileRequest.isDone)
            {
                // On error the fallback becomes the next pending path. When there is no fallback,
                // that path is null and loading stops.
                if (fileRequest.error == null)
                {
                    fadeIn = 0.1f;
                    Texture = UIManager.PlatformProcessTexture(fileRequest.texture);
                    fileRequest = null;
                    return true;
                }
                // Fallback
                pendingFileRequest = pendingFileFallback;
                pendingFileFallback = null;
                fileRequest = null;
            }
        }

        // Starting a queued request first destroys any texture still held.
        if (fileRequest == null && pendingFileRequest != null)
        {
            Destroy();
            RequestFile(pendingFileRequest);
            pendingFileRequest = null;
        }

        return false;
    }

    public void Load(string path)
    {
        Destroy();
        pendingFileRequest = path;
        fadeIn = 0f;
    }
	
	public void Load_Localized(string filePath, string fileName, string fileEnding, string Language)
	{
        Destroy();
		// For example, "UI/", "intro", ".png" and "de" request "UI/intro_de.png" and fall back to
		// "UI/intro.png".
		pendingFileRequest = filePath + fileName + "_" + Language + fileEnding;
		pendingFileFallback = filePath + fileName + fileEnding;
        fadeIn = 0f;
	}
	
    // NOTE: This is a false-positive request. Requires polling from update.
    public void Load_Fallback(string path, string fallback)
    {
        Destroy();
        pendingFileRequest = path;
        pendingFileFallback = fallback;
        fadeIn = 0f;
    }

    /// <summary>
    /// Drops the reference without destroying the texture, unlike Destroy.
    /// </summary>
    public void ReleaseTexture()
    {
        Texture = null;
        fadeIn = 0f;
    }

    /// <summary>
    /// Pending and in-flight requests are left as they are.
    /// </summary>
    public void Destroy()
    {
        if(Texture)
        {
			UnityEngine.Object.Destroy(Texture);
        	Texture = null;
        }
    }

    // path -> relative to the assets folder inside the application package
    private void RequestFile(string path)
    {
        // Builds a jar:file URL into the package path that Application.dataPath gives.
        string dataPath = Path.Combine(Application.dataPath + "!/assets/", path);
        fileRequest = new WWW("jar:file://" + dataPath);
    }
}
