/*
 * Highlights its object while the slider's value is above highlightThreshold, and checks only when
 * the value changes.
 */
using UnityEngine;

public class slider_highlighter : MonoBehaviour {

	public slider slider;
	public float highlightThreshold;

	private float value;

	void Update () {
		if ( value != slider.CurrentValue ) {

			value = slider.CurrentValue;

			IGameObjectHighlight highlight = gameObject.GetInterface<IGameObjectHighlight>();

			if ( value > highlightThreshold ) {
				highlight.Highlight ();
			} else {
				highlight.RemoveHighlight ();
			}
		}
	}
}
