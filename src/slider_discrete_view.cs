/*
 * Lays marks along the slider from its left end, spaced by each mark's width plus padding. Each
 * mark gets a highlighter with a rising threshold.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(slider))]
public class slider_discrete_view : MonoBehaviour {

	[SerializeField] GameObject markPrefab;
	private slider slider;
	[SerializeField] float padding;

	void Start () {
		slider = this.GetComponent<slider>();

		float min = slider.transform.position.x - slider.Width / 2;
		float max = slider.transform.position.x + slider.Width / 2;

		float x = min;

		List <slider_highlighter> highlighters = new List<slider_highlighter> ();

		while ( x < max ) {

			GameObject mark = Instantiate ( markPrefab ) as GameObject;

			mark.SetParentSavingLocalTransform ( gameObject );
			mark.SetX ( x );

			slider_highlighter highlighter = mark.AddComponent<slider_highlighter>();
			highlighter.slider = slider;


			highlighters.Add ( highlighter );

			x += mark.GetRendererBounds().size.x + padding;
		}

		for ( int i = 0; i < highlighters.Count; ++i ) {
			// Thresholds are spread over 0..1 and lowered by 0.01. With 5 marks they are -0.01,
			// 0.24, 0.49, 0.74 and 0.99.
			highlighters[i].highlightThreshold =  i / (float)( highlighters.Count - 1 ) - 0.01f;
		}
	}
}
