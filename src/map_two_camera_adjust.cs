/*
 * Shifts the main camera vertically by the screen's w/h. For example, w/h at 1.7777778 gives a
 * shift of -1.32, and w/h at 1.25 gives zero.
 */
using UnityEngine;

public class map_two_camera_adjust : MonoBehaviour {
    void Start() {
        float w = Screen.width;
        float h = Screen.height;
        float referenceConstant = 0.5277778f;
        float ratio = (1.7777778f - w / h) / referenceConstant;
        float transformedShift = -1.32f * (1f - ratio);
        Camera.main.transform.position += new Vector3(0f, transformedShift);
    }
}
