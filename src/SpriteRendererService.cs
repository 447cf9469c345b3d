/*
 * Tints a sprite renderer to an equal grey level, throwing before any change when the level lies
 * outside 0 to 1.
 */
using UnityEngine;

public class SpriteRendererService : MonoBehaviour {
	public static void changeBrightnessOfStandardSprite(SpriteRenderer spriteRenderer, float percentOfBrightness) { //From 0.0f to 1.0f
		if (percentOfBrightness < 0.0f || percentOfBrightness > 1.0f) {
			throw new System.Exception("Illegal value of parameter 'percentOfBrightness': '" + percentOfBrightness 
			                           + "'!" + "Value of this parameter must be at [0, 1].");
		}
		
		// Alpha becomes 1 here, so 0.5 gives an opaque mid-grey tint.
		spriteRenderer.color = new Color(percentOfBrightness, percentOfBrightness, percentOfBrightness);
	}
}
