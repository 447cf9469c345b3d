/*
 * Places the object once at the bottom-left or bottom-right corner of the main camera view, then
 * disables itself so the placement never repeats.
 */
using UnityEngine;

public class attach_to_edge_of_camera : MonoBehaviour
{
    [SerializeField]
    private bool fromLeft = false;
    [SerializeField]
    private GameObject skipObject;

    // Update is called once per frame
    void Update()
    {
        float xAdditional = 0.0f;
        if (skipObject)
            xAdditional = skipObject.renderer.bounds.size.x;
        // On both sides the vertical position is the bottom of the view plus the object's own
        // height.
        if (fromLeft)
        {
            transform.position = new Vector3(Camera.main.transform.position.x - camera_utils.getCameraWidth() * 0.5f + xAdditional,
                Camera.main.transform.position.y - Camera.main.orthographicSize + renderer.bounds.size.y,
                transform.position.z);
        }
        else
        {
            transform.position = new Vector3(Camera.main.transform.position.x + camera_utils.getCameraWidth() * 0.5f - renderer.bounds.size.x - xAdditional,
                Camera.main.transform.position.y - Camera.main.orthographicSize + renderer.bounds.size.y,
                transform.position.z);
        }
        enabled = false;
    }
}
