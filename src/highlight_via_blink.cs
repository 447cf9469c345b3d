/*
 * Highlights by blinking: while the component is enabled, Update flips a renderer's visibility and
 * a target object's active state every interval seconds. RemoveHighlight disables the component
 * and restores the states saved when the highlight began.
 */
using UnityEngine;

public class highlight_via_blink : MonoBehaviour, IGameObjectHighlight {
	[SerializeField]
	GameObject targetObject;

	[SerializeField]
	Renderer targetRenderer;

	[SerializeField]
	float interval;

	float elapsedTime;

	bool initialRendererState;

	bool initialObjectState;

	public static highlight_via_blink AddToGameObject(GameObject gameObject, float interval) {
		highlight_via_blink instance = gameObject.AddComponent<highlight_via_blink>();
		instance.interval = interval;
		instance.targetRenderer = gameObject.GetComponent<Renderer>();
		if (instance.targetRenderer) {
			instance.initialRendererState = instance.targetRenderer.enabled;
		}
		// Starts disabled so Update does not run and nothing blinks until Highlight enables it.
		instance.enabled = false;

		return instance;
	}

	private void Update() {
		elapsedTime += Time.deltaTime;
		// With interval 0.5 each target toggles about every half second, a full on-off cycle of
		// one second; resetting to zero drops the last frame's overshoot.
		if (elapsedTime >= interval) {
			elapsedTime = 0;
			if (targetRenderer) {
				targetRenderer.enabled = !targetRenderer.enabled;
			}
			if (targetObject) {
				targetObject.SetActive(!targetObject.activeInHierarchy);
			}
		}
	}

	public bool IsGameObjectHighlighted() {
		return enabled;
	}

	public void Highlight() {
		enabled = true;
		if (targetObject) {
			initialObjectState = targetObject.activeSelf;
		}
		if (targetRenderer) {
			initialRendererState = targetRenderer.enabled;
		}

		elapsedTime = 0;
	}

	public void RemoveHighlight() {
		enabled = false;
		if (targetObject) {
			targetObject.SetActive(initialObjectState);
		}
		if (targetRenderer) {
			targetRenderer.enabled = initialRendererState;
		}
	}
}
