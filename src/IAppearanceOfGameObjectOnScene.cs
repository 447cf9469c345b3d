using UnityEngine;

/// <summary>
/// Brings a game object onto the scene, moving it to targetPosition and scaling it to targetScale.
/// </summary>
public interface IAppearanceOfGameObjectOnScene
{
    void Appear();

    /// <summary>
    /// True from Appear until the object has reached its target.
    /// </summary>
    bool IsAppearing { get; }

    Vector2 targetPosition { get; set; }

    Vector2 targetScale { get; set; }
}
