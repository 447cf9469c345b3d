/*
 * Highlights a sprite by instantiating a separate highlight prefab centred on it, optionally moved
 * under a chosen parent, and removes the highlight by destroying that copy.
 */
using UnityEngine;

public class highlight_object_via_other_object : MonoBehaviour, IGameObjectHighlight {
	[SerializeField]
	private GameObject highlightPrefab;

	[SerializeField]
	GameObject parentGameObjectForCreatedHighlight;

	[SerializeField]
	bool onlyOffsetZShouldBeConsidered;

	/// <summary>
	/// Holds the created copy; after DestroyImmediate, Unity's overloaded null comparison makes it
	/// equal null, which IsGameObjectHighlighted relies on.
	/// </summary>
	private GameObject highlight;

	public bool IsGameObjectHighlighted() {
		return highlight != null;
	}

	public void Highlight() {
		if (IsGameObjectHighlighted()) {
			return;
		}

		highlight = CreateAndConfigureHighlightObject();
	}

	public void RemoveHighlight() {
		if (!IsGameObjectHighlighted()) {
			return;
		}

		DestroyImmediate(highlight);
	}

	private GameObject CreateAndConfigureHighlightObject() {
		if (highlightPrefab == null) {
			throw new UnityException("Отсутствует ссылка на prefab игрового объекта подсветки!");
		}

		if (GetComponent<SpriteRenderer>() == null) {
			throw new UnityException("У подсвечиваемого игрового объекта отсутствует компонент SpriteRenderer!");
		}

		GameObject highlight = Instantiate(highlightPrefab) as GameObject;

		if (highlight.GetComponent<SpriteRenderer>() == null) {
			throw new UnityException("У игрового объекта подсветки отсутствует компонент SpriteRenderer!");
		}

		// The offset is taken between renderer bounds centres rather than transform positions, so
		// a prefab with an off-centre pivot still lines up; Z keeps the prefab's own value.
		Vector2 offset = GetComponent<Renderer>().bounds.center - highlight.GetComponent<Renderer>().bounds.center;
		highlight.transform.position += new Vector3(offset.x, offset.y, 0f);

		if (parentGameObjectForCreatedHighlight != null) {
			TransformService.MoveGameObjectIntoAnotherAsChildPlusParentOffset(highlight, parentGameObjectForCreatedHighlight, onlyOffsetZShouldBeConsidered);
		}

		return highlight;
	}
}
