using UnityEngine;

/// <summary>
/// Put on Cheddar's walking figure; the scene scripts enable each of them when his walk starts.
/// The walk itself is the object's animation.
/// </summary>
public class chedder_start_trigger : MonoBehaviour
{
}
