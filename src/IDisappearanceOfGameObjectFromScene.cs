using UnityEngine;

/// <summary>
/// Takes a game object off the scene, moving it to targetPosition and scaling it to targetScale.
/// </summary>
public interface IDisappearanceOfGameObjectFromScene
{
    void Disappear();

    /// <summary>
    /// True from Disappear until the object has reached its target.
    /// </summary>
    bool IsDisappearing { get; }

    Vector2 targetPosition { get; set; }

    Vector2 targetScale { get; set; }
}
