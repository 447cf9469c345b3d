/*
 * Pans the main camera and the king container right together at moveSpeed per second. The episode
 * finishes once the next step would push the camera's right view edge past the background's right
 * edge.
 */
using UnityEngine;

public class p2theme17_move_camera : AbstractEpisode 
{
    [SerializeField] private GameObject background;
    [SerializeField] private GameObject kingAndCheddarContainer;
    [SerializeField] private float moveSpeed;
    
	// Update is called once per frame
	void Update () 
	{
        Vector3 movement = new Vector3(Time.deltaTime * moveSpeed, 0);
        kingAndCheddarContainer.transform.position += movement;
        Camera.main.transform.position += movement;
        
        Bounds bounds = background.GetRendererBounds();
        if (Camera.main.transform.position.x + Time.deltaTime * moveSpeed + camera_utils.getCameraWidth() * 0.5f > background.transform.position.x + bounds.size.x * 0.5f)
            FinishEpisode();
	}
}
