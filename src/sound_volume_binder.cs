using UnityEngine;

/// <summary>
/// Binds the volume slider to the sound volume that visual_manager plays at and keeps.
/// </summary>
public class sound_volume_binder : AbstractFloatValueBinder
{
    public override float Value
    {
        get { return visual_manager.GetCurrentVolume(); }
        set { visual_manager.SetCurrentVolume(value); }
    }
}
