using UnityEngine;

/// <summary>
/// Marks an object whose animators keep running while the game is paused (see AnimatorsPause).
/// </summary>
public class NotPausable : MonoBehaviour
{
}
