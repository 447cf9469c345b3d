/*
 * Tints a sprite for good once a given sound passes 90% of its length, then disables itself.
 */
using UnityEngine;

public class change_sprite_color_after_sound_played : MonoBehaviour
{
	[SerializeField]
	private visual_manager visualManager;
	[SerializeField]
	private string soundIdToControl;
	[SerializeField]
	private GameObject spriteToChangeColor;
	[SerializeField]
	private Color highlightColor;

	void Update ()
	{
		// For a 10 s clip this fires once play time exceeds 9 s.
		if (visualManager.isPlaying (soundIdToControl) && visualManager.playTime () / visualManager.length (soundIdToControl) > 0.9f) {
			spriteToChangeColor.GetComponent<SpriteRenderer> ().color = highlightColor;
			enabled = false;
		}
	}
}
