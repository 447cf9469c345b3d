/*
 * Tints a sprite with highlightColor while a given sound's play time is inside a window starting
 * at startHighlightTime, then restores the color read in Start and disables itself, so it acts
 * once.
 */
using UnityEngine;

public class change_color_sprite_by_playing_sound_time : MonoBehaviour
{
	[SerializeField]
	private visual_manager visualManager;
	[SerializeField]
	private string soundIdToControl;
	[SerializeField]
	private float startHighlightTime;
	[SerializeField]
	private float highlightDuration;
	[SerializeField]
	private GameObject spriteToChangeColor;
	[SerializeField]
	private Color highlightColor;

	private Color originalSpriteColor;
	private bool colored;

	void Start ()
	{
		originalSpriteColor = spriteToChangeColor.GetComponent<SpriteRenderer> ().color;
	}

	void Update ()
	{
		if (visualManager.isPlaying (soundIdToControl)) {
			// colored keeps the tint from being set again each frame.
			if (!colored && visualManager.playTime () > startHighlightTime) {
				spriteToChangeColor.GetComponent<SpriteRenderer> ().color = highlightColor;
				colored = true;
			}
			// With start 2 and duration 1.5 the tint appears after 2 s and is removed after 3.5 s.
			if (colored && visualManager.playTime () > startHighlightTime + highlightDuration) {
				spriteToChangeColor.GetComponent<SpriteRenderer> ().color = originalSpriteColor;
				enabled = false;
			}
		}
	}
}
