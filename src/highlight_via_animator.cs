/*
 * Highlights by setting a bool parameter on an Animator, the assigned one or else the one on this
 * object, leaving the visible change to the animator's transitions.
 */
using UnityEngine;

public class highlight_via_animator : MonoBehaviour, IGameObjectHighlight {
	[SerializeField]
	Animator targetAnimator;

	bool isHighlighted;

	[SerializeField]
	string boolParameterName = "isHighlighted";

	public bool IsGameObjectHighlighted() {
		return isHighlighted;
	}

	public void Highlight() {
		SwitchHighlight(true);
	}

	public void RemoveHighlight() {
		SwitchHighlight(false);
	}

	/// <summary>
	/// No guard against repeats: every call sets the parameter again.
	/// </summary>
	private void SwitchHighlight(bool highlight) {
		isHighlighted = highlight;

		GetAnimator().SetBool(boolParameterName, isHighlighted);
	}

	private Animator GetAnimator() {
		if (targetAnimator) {
			return targetAnimator;
		}

		return GetComponent<Animator>();
	}
}
