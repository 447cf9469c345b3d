using UnityEngine;

/// <summary>
/// The background music: one AudioSource beside this script, kept across scene loads. A controller
/// from a later scene gives way to the one already kept. Disabling the controller pauses the music.
/// AudioPause leaves this source playing when the game pauses, and ScriptsPause leaves this script on.
/// </summary>
public class BackgroundMusicController : MonoBehaviour, ScriptsPause.INotPausable
{
    private static BackgroundMusicController instance;

    private AudioSource audioSource;

    public static BackgroundMusicController GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// Null while there is no controller.
    /// </summary>
    public static AudioSource AudioSource
    {
        get
        {
            return instance != null ? instance.audioSource : null;
        }
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        audioSource = GetComponent<AudioSource>();
        DontDestroyOnLoad(gameObject);
    }

    void OnDisable()
    {
        if (instance == this)
        {
            audioSource.Pause();
        }
    }

    /// <summary>
    /// Paused music goes on from where it was paused; music already playing is left as it is.
    /// </summary>
    public void Play()
    {
        if (!audioSource.isPlaying)
        {
            audioSource.Play();
        }
    }
}
