/*
 * Pins an object to the main camera. Awake records its starting scale, then Awake and every
 * LateUpdate rescale it by the camera's orthographic size against expectedCameraSize and move it
 * to the camera with a z offset and to positionAtScreen. Running in LateUpdate lets it pick up
 * camera moves made during Update.
 */
using UnityEngine;

public class camera_follower : MonoBehaviour {

    [SerializeField] private Vector2 positionAtScreen;

    private const float OFFSET_Z = 0.5f;
    private Vector3 originalScale;
    [SerializeField] private float expectedCameraSize = 7.676626f;
    [SerializeField] private float offsetZ = OFFSET_Z;

    public Vector2 ScreenPosition {
        get {
            return positionAtScreen;
        }
        set {
            this.positionAtScreen = value;
        }
    }

    /// <summary>
    /// AddComponent runs Awake at once on an active object, so the first placement uses a zero
    /// screen position until the next LateUpdate.
    /// </summary>
    public static camera_follower AddToGameObject(GameObject gameObject, Vector2 position) {
        var follower = gameObject.AddComponent<camera_follower>();
        follower.positionAtScreen = position;
        return follower;
    }

    private void Awake() {
        originalScale = transform.localScale;
        ModifyScale();
        ModifyPlace();
    }

    void LateUpdate() {
        ModifyScale();
        ModifyPlace();
    }

    private void ModifyScale() {
        float currentCameraSize = Camera.main.orthographicSize;
        if (currentCameraSize != expectedCameraSize) {
            // Scale tracks zoom linearly: at orthographic size 15.353252, twice the expected
            // 7.676626, the object is drawn at double its original scale.
            var newScale = originalScale * (currentCameraSize / expectedCameraSize);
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
