/*
 * Scene-configurable wrapper around the static darkening overlay with no extra pixel margin; since
 * that state is static, every instance reports highlighted while any overlay exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class highlight_via_darkening : MonoBehaviour, IGameObjectHighlight {
	[SerializeField]
	private List<GameObject> cutoutObjects;

	[SerializeField]
	GameObject darkeningPrefab;

	[SerializeField]
	bool darkeningByBounds;

	public bool IsGameObjectHighlighted() {
		return HighlightGameObjectsViaDarkening.AreGameObjectsHighlighted();
	}

	public void Highlight() {
		HighlightGameObjectsViaDarkening.Highlight(cutoutObjects, darkeningPrefab, darkeningByBounds);
	}

	public void RemoveHighlight() {
		HighlightGameObjectsViaDarkening.RemoveHighlight();
	}
}
