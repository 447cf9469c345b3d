/*
 * Once at start, moves the object to the bottom edge of the main orthographic camera's view,
 * keeping its x and z.
 */
using UnityEngine;

public class attach_to_camera_bottom: MonoBehaviour {
    // Use this for initialization
    void Start () {
        transform.position = new Vector3(transform.position.x, Camera.main.transform.position.y - Camera.main.orthographicSize, transform.position.z);
    }
}
