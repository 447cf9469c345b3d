/*
 * Fades this object and all its descendants in, from transparent to a target color, over duration
 * seconds. It does this by writing the shaderColorToFade property on each renderer's material.
 */
using UnityEngine;

public class appear_object : MonoBehaviour
{

		public float duration;
		public bool resetAlpha;
	
		private float currentTime;
		private Color startColor;
		private Color endColor;
	
		public string shaderColorToFade = "_Color";


	public appear_object()
	{
	}
	// Use this for initialization
		public void Start ()
		{
		// If the root has no renderer or material, white becomes the target color.
		if( renderer != null && renderer.material != null )
		{
			this.startColor = renderer.material.GetColor(this.shaderColorToFade);
		}
		else
		{
			this.startColor = Color.white;
		}

			// resetAlpha makes the target fully opaque. Otherwise the target keeps the alpha the
			// material started with.
			if (this.resetAlpha) {
					this.startColor.a = 1;
			}
			this.endColor = this.startColor;
			this.startColor.a = 0;
			this.currentTime = 0;
			walkChild (transform, this.startColor);
		}

		private void walkChild (Transform parentTransform, Color color)
		{
		if( parentTransform.gameObject.renderer != null && parentTransform.gameObject.renderer.material != null )
		{
			parentTransform.gameObject.renderer.material.SetColor( this.shaderColorToFade, color);
		}

			for (int i = 0; i < parentTransform.childCount; i++) {
					walkChild (parentTransform.GetChild (i), color);
			}
		}

	
		private void Update ()
		{
		this.currentTime += Time.deltaTime;

		// Progress is elapsed time divided by duration, so with duration 2 the color is a quarter
		// of the way there after 0.5 s. Once time reaches duration (on the first frame if duration
		// is 0), the target color is applied and the component disables itself.
		if (this.currentTime < this.duration) {
			Color currentColor = Color.Lerp (this.startColor, this.endColor, this.currentTime / this.duration);
			walkChild (transform, currentColor);
		} else {
			walkChild (transform, this.endColor);
			this.enabled = false;
		}
		}

}
