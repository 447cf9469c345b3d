using UnityEngine;

/// <summary>
/// Put on Cheddar's turning figure; the scene scripts enable it when he turns round. The turn
/// itself is the object's animation.
/// </summary>
public class cheddar_turn_backwards : MonoBehaviour
{
}
