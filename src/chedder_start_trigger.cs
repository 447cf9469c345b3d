using UnityEngine;

/// <summary>
/// Put on Cheddar's walking figure; the scene scripts enable each of them when his walk starts.
/// The walk itself is the object's animation, started by this script's trigger.
/// </summary>
public class chedder_start_trigger : MonoBehaviour
{
	// The Animator trigger that starts the walk; set in the scene.
	[SerializeField]
	private string trigger;

	// The scene holds the script switched off; switching it on starts the animation.
	void OnEnable()
	{
		GetComponent<Animator>().SetTrigger(trigger);
	}
}
