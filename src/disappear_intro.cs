/*
 * Fades the material colour named by shaderColorToFade from its starting colour to the same colour
 * at zero alpha over duration seconds, then destroys the GameObject.
 */
using UnityEngine;

public class disappear_intro : MonoBehaviour {
    public float duration;
    private float currentTime;
    private Color startColor;
    private Color endColor;
    public string shaderColorToFade;

    // Use this for initialization
    void Start() {
        startColor = renderer.material.GetColor(shaderColorToFade);
        endColor = startColor;
        endColor.a = 0.0f;
        currentTime = 0.0f;
    }

    // Update is called once per frame
    void Update() {
        currentTime += Time.deltaTime;
        if (currentTime < duration) {
            // Example: with duration 2, at 0.5 s t is 0.25, so alpha is three quarters of its
            // start value.
            renderer.material.SetColor(shaderColorToFade, Color.Lerp(startColor, endColor, currentTime / duration));
        } else {
            Destroy(gameObject);
        }
    }
}
