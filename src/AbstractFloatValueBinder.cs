using UnityEngine;

/// <summary>
/// Binds a slider to a setting: the slider reads and writes Value, from 0 at its left end to 1 at
/// its right end.
/// </summary>
public abstract class AbstractFloatValueBinder : MonoBehaviour
{
    public abstract float Value { get; set; }
}
