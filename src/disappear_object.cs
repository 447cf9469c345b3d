/*
 * Fades an object and all its descendants to transparent over duration seconds by lerping the
 * shader color's alpha toward zero each frame. When the time is up, it either destroys the object
 * or applies the final color once.
 */
using UnityEngine;

public class disappear_object : MonoBehaviour {
	
	public float duration = 0f;
	public bool doDestroy = false;
	
	float currentTime;
	Color startColor, endColor;

	public string shaderColorToFade = "_Color";

	bool finalize = true;
	
	public void Start () {
		if( renderer != null && renderer.material != null){
			startColor = renderer.material.GetColor(shaderColorToFade);
		}
		else{
			startColor = Color.white;
		}
		endColor = startColor;
		endColor.a = 0f;
		currentTime = 0f;
	}
	
	void walkChild( Transform parentTransform, Color color ){
		if( parentTransform.gameObject.renderer != null && parentTransform.gameObject.renderer.material != null){
				parentTransform.gameObject.renderer.material.SetColor(shaderColorToFade, color);
		}
		for (int i=0; i < parentTransform.childCount; i++) {
			walkChild(parentTransform.GetChild(i), color);
		}
	}
	
	void Update () {
		currentTime += Time.deltaTime;
		// Example: duration 2 with 0.5 s elapsed gives t 0.25, so a start alpha of 1 becomes 0.75;
		// with duration 0 the fade is skipped entirely.
		if(currentTime < duration){
			Color interpolatedColor = Color.Lerp(startColor, endColor, currentTime / duration);
			walkChild(transform, interpolatedColor);
		}else{ 
			if(doDestroy){
				Destroy(gameObject);
			}else{
				if( finalize){
					walkChild(transform, endColor);
					finalize = false;
				}
			}
		}
	}
}
