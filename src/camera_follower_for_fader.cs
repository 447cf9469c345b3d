/*
 * Pins an object to the main camera like camera_follower does, but scales it by the camera's
 * visible width against expectedCameraWidth. Awake records the starting scale, and Awake and every
 * LateUpdate rescale it and reposition it.
 */
using UnityEngine;

public class camera_follower_for_fader : MonoBehaviour {

    /// <summary>
    /// Set only in the inspector, since this class exposes no setter or factory for it.
    /// </summary>
    [SerializeField] private Vector2 positionAtScreen;

    private Vector3 originalScale;
    [SerializeField] private float expectedCameraWidth = 19.2f;
    [SerializeField] private float offsetZ = 0.5f;
    
    void Awake() {
        originalScale = transform.localScale;
        ModifyScale();
        ModifyPlace();
    }

    private void LateUpdate() {
        ModifyScale();
        ModifyPlace();
    }

    void ModifyScale() {
        float currentCameraVisibleWidth = camera_utils.getCameraWidth();
        if (currentCameraVisibleWidth != expectedCameraWidth) {
            // A visible width of 9.6 against the expected 19.2 halves the original scale.
            var newScale = originalScale * (currentCameraVisibleWidth / expectedCameraWidth);
            if (transform.localScale != newScale) {
                transform.localScale = newScale;
            }
        }
        else {
            if (transform.localScale != originalScale) {
                transform.localScale = originalScale;
            }
        }
    }

    private void ModifyPlace() {
        transform.position = camera_utils.GetCameraPositionWithOffsetZ(offsetZ);
        GameObjectService.placeRelativelyToScreen(gameObject, positionAtScreen);
    }
}
