using System;
using UnityEngine;

/// <summary>
/// Where an object stands on the screen in one scene: x and y are fractions of the screen size,
/// from 0 to 1, counted from the bottom left corner.
/// </summary>
[Serializable]
public class PositionRelativelyToScreen
{
    public scenes_enum sceneName;
    public Vector2 position;
}
