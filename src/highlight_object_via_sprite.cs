/*
 * Highlights a game object by swapping its SpriteRenderer's sprite for a configured one and
 * restoring the saved original on removal; the flag makes repeated calls of either method do
 * nothing.
 */
using UnityEngine;

public class highlight_object_via_sprite : MonoBehaviour, IGameObjectHighlight {
	[SerializeField]
	private Sprite sprite;
	
	private Sprite originSprite;

	private bool highlighted;

	public bool IsGameObjectHighlighted() {
		return highlighted;
	}

	public void Highlight() {
		if (highlighted) {
			return;
		}

		ValidateScriptSettings();
		ValidateGameObjectSettings();

		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		// The original is saved before replacement so RemoveHighlight can put it back; it is
		// cleared again after the restore.
		originSprite = sr.sprite;
		sr.sprite = sprite;

		highlighted = true;
	}

	public void RemoveHighlight() {
		if (!highlighted) {
			return;
		}

		ValidateGameObjectSettings();

		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		sr.sprite = originSprite;
		originSprite = null;

		highlighted = false;
	}

	private void ValidateScriptSettings() {
		if (sprite == null) {
			throw new UnityException("Отсутствует ссылка на спрайт для подсветки игрового объекта!");
		}
	}

	private void ValidateGameObjectSettings() {
		if (GetComponent<SpriteRenderer>() == null) {
			throw new UnityException("У игрового объекта, к которому прикреплен скрипт, отсутствует компонент SpriteRenderer!");
		}
	}
}
