/*
 * Central playback service built from a fixed pool of ten AudioSource objects, a lookup of named
 * clip packages, and a lazily found singleton. Callers either play a clip directly with PlayClip
 * or play a named package with PlayPackage. Package names are searched first in the global
 * Packages and then in the packages of the character in the current loadout. Pooled sources keep
 * whatever settings were last applied, so PlayClip resets or copies distance, rolloff, volume and
 * pitch before playing, while package playback sets only the volume.
 */
using System;
using UnityEngine;

/// <summary>
/// One named group of alternative clips; one is chosen at random on each play, at the given volume.
/// </summary>
[Serializable]
public class AudioPackage
{
    public String Name;

    public AudioClip[] Clips;
    public float volume = 1.0f;
}

/// <summary>
/// These packages are searched only when the loadout's character hash matches Character.
/// </summary>
[Serializable]
public class CharacterPackage
{
    public CharacterOptionAsset Character;
    public AudioPackage[] Packages;
}

[AddComponentMenu("Scripts/Managers/AudioManager")]
public class CAudioManager : MonoBehaviour
{
    const float RemoveTime = 0.5f;

    const int maxAudioSources = 10;
    public AudioPackage[] Packages;
    public CharacterPackage[] CharacterPackages;
    public GameObject[] audioSources;
    private int counter;
    private static CAudioManager instance;

    private void Awake()
    {
        // The pool objects are created once here, and GetFreeAudioSource relies on every slot
        // being filled.
        audioSources = new GameObject[maxAudioSources];
        for (int i = 0; i < audioSources.Length; i++)
        {
            audioSources[i] = new GameObject("ManagedSound", new System.Type[] { typeof(AudioSource) });
        }

        if (audio == null)
        {
            defaultSource = gameObject.AddComponent<AudioSource>();
        }
        else
        {
            defaultSource = audio;
        }
    }

    /// <summary>
    /// Static source of the baseline values that Reset copies onto pooled sources.
    /// </summary>
    private static AudioSource defaultSource;
    /// <summary>
    /// Scans at most all ten slots, starting from counter and wrapping around. Counter is not
    /// advanced past the source it returns, so a caller must start playback before the next request
    /// or it gets the same source again. Returns null when every source is playing.
    /// </summary>
    public AudioSource GetFreeAudioSource()
    {
        for (int i = 0; i < maxAudioSources; i++)
        {
            if (!audioSources[counter].audio.isPlaying)
            {
                return audioSources[counter].audio;
            }
            counter = (counter + 1) % maxAudioSources;
        }
        return null;
    }
    private void Destroy()
    {
        instance = null;
    }

    public static void PlayClip(AudioClip clip, Vector3 position)
    {
        CAudioManager manager = Instance;
        if (!manager)
        {
            Debug.LogWarning("instance is null");
            return;
        }
        if (clip == null)
        {
            Debug.LogWarning("clip is null");
            return;
        }

        AudioSource audioSource = manager.GetFreeAudioSource();
        if (audioSource != null)
        {
            // Restores the baseline settings in case an earlier call left different values on this
            // pooled source.
            audioSource = Reset(audioSource);
            audioSource.clip = clip;
            audioSource.transform.position = position;
            audioSource.Play();
        }
    }

    public static void PlayClip(AudioClip clip, Vector3 position, AudioSource source)
    {
        CAudioManager manager = Instance;
        if (!manager)
        {
            Debug.LogWarning("instance is null");
            return;
        }
        if (clip == null)
        {
            Debug.LogWarning("clip is null");
            return;
        }

        AudioSource audioSource = Instance.GetFreeAudioSource();
        // Nothing is played when no settings source is given or no pooled source is free.
        if (source != null && audioSource != null)
        {
            
            audioSource = CloneValues(audioSource, source);
            audioSource.clip = clip;
            audioSource.transform.position = position;
            audioSource.Play();
        }

    }

    public void PlayPackage(string name, AudioSource source)
    {
        PlayPackage(name, Vector3.zero, source);
    }
    private static AudioSource CloneValues(AudioSource target, AudioSource source) 
    {
        target.minDistance = source.minDistance;
        target.maxDistance = source.maxDistance;
        target.rolloffMode = source.rolloffMode;
        target.volume = source.volume;
        target.pitch = source.pitch;
        return target;
    }

    private static AudioSource Reset(AudioSource target) 
    {
        return CloneValues(target, defaultSource);
    }

    public void PlayPackage(string name, Vector3 position)
    {
        PlayPackage(name, position, null);
    }

    /// <summary>
    /// Global packages win over character packages with the same name. Among character entries, the
    /// first matching one that contains the name stops the search.
    /// </summary>
    private void PlayPackage(string name, Vector3 position, AudioSource source)
    {       

        if (PlayPackage(name, position, source, Packages))
        {
            return;
        }

        int characterHash = PlayerProgress.Loadout.Character.Value;

        for (int i = 0; i < CharacterPackages.Length; ++i) 
        {
            if (CharacterPackages[i].Character.Hash != characterHash) {
                continue;
            }
            if (PlayPackage(name, position, source, CharacterPackages[i].Packages))
            {
                return;
            }
        }
    }

    /// <summary>
    /// Returns true as soon as the name is found, even when nothing played because of an empty clip
    /// list, a null clip or no free source, and that ends the caller's search. Returns false only
    /// when no entry has the name.
    /// </summary>
    private bool PlayPackage(string name, Vector3 position, AudioSource source, AudioPackage[] soundTable)
    {

        for (int i = 0; i < soundTable.Length; ++i)
        {
            if (soundTable[i].Name != name)
                continue;
            if (soundTable[i].Clips == null || soundTable[i].Clips.Length == 0)
            {
                Debug.LogWarning("Sound table is empty for " + name);
                return true;
            }
            //Selecting sound effect
            int sampleIndex = UnityEngine.Random.Range(0, soundTable[i].Clips.Length);

            AudioClip clip = soundTable[i].Clips[sampleIndex];

            if (clip != null)
            {
                if (source == null)
                {
                    source = GetFreeAudioSource();
                    if (source != null)
                    {
                        source.transform.position = position;
                        source.clip = clip;
                        source.volume = soundTable[i].volume;
                        source.Play();
                    }
                }
                else
                {
                    // With a caller's source the position argument is not used; the clip plays
                    // wherever that source is.
                    source.clip = clip;
                    source.volume = soundTable[i].volume;
                    source.Play();
                }
            }

            return true;
        }
        
        return false;
    }

    public static CAudioManager Instance
    {
        get
        {
            // Unity's null check also treats a destroyed manager as missing, so a later access
            // finds the object named AudioManager again; the property returns null if there is
            // none.
            if (!instance)
            {
                GameObject ob = GameObject.Find("AudioManager");
                if (!ob)
                {
                    return null;
                }

                instance = ob.GetComponent<CAudioManager>();
            }

            return instance;
        }
    }
}
