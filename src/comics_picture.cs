using UnityEngine;

/// <summary>
/// One picture of a comics page (a child of a comics_page, itself a child of comics). When the
/// page shows it, its narration plays through the comics' visual_manager, and the picture has been
/// shown once the narration has ended.
/// </summary>
public class comics_picture : MonoBehaviour
{
    // Id of the picture's narration in the visual resources; empty for a silent picture.
    public string soundId = string.Empty;

    private visual_manager visualManager;
    private bool started;

    void Start()
    {
        comics owner = transform.parent.parent.GetComponent<comics>();
        visualManager = owner != null ? owner.visualManager : null;
        if (visualManager != null && soundId != string.Empty)
        {
            visualManager.play(soundId);
        }
        started = true;
    }

    public bool IsPictureShowingFinished()
    {
        return started && (visualManager == null || soundId == string.Empty || !visualManager.isPlaying(soundId));
    }
}
