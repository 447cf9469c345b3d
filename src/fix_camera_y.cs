/*
 * Start moves this camera vertically so the bottom of its view lines up with the bottom of
 * backgroundObject's renderer, keeping x and z.
 */
using UnityEngine;

public class fix_camera_y : MonoBehaviour
{
    public GameObject backgroundObject;

    // Use this for initialization
    void Start ()
    {
        // The background's transform y is taken as its centre, minus half the renderer height.
        // Adding orthographicSize puts the camera's lower edge there.
        float yCoordinateOfCenterOfMainCamera = backgroundObject.transform.position.y - backgroundObject.renderer.bounds.size.y * 0.5f + camera.orthographicSize;
        transform.position = new Vector3(transform.position.x, yCoordinateOfCenterOfMainCamera, transform.position.z);
    }
}
