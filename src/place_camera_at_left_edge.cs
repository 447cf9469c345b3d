/*
 * Start shifts the camera in x so the left edge of its view meets the left edge of
 * backgroundObject's renderer.
 */
using UnityEngine;

public class place_camera_at_left_edge : MonoBehaviour
{
    [SerializeField]
    private GameObject backgroundObject;

	// Use this for initialization
	void Start ()
	{
        // Half the pixel width is divided by 100 pixels per unit. For example, 1920 pixels gives
        // 9.6 units from the left edge.
        float desiredCameraX = backgroundObject.transform.position.x - backgroundObject.renderer.bounds.size.x*0.5f +
                               camera.pixelWidth/2f/100f;
        transform.position = new Vector3(desiredCameraX, transform.position.y, transform.position.z);
    }
}
