using UnityEngine;

/// <summary>
/// Put on Cheddar's turning figure; the scene scripts enable it when he turns round. The turn
/// itself is the object's animation, started by this script's trigger.
/// </summary>
public class cheddar_turn_backwards : MonoBehaviour
{
	// The Animator trigger that starts the turn; set in the scene.
	[SerializeField]
	private string trigger;

	// The scene holds the script switched off; switching it on starts the animation.
	void OnEnable()
	{
		GetComponent<Animator>().SetTrigger(trigger);
	}
}
