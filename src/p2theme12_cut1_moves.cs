/*
 * Each frame slides an object and the main camera right at their own speeds. The episode finishes
 * once the camera's right edge, projected one frame ahead, would pass the right edge of the right
 * background's renderer bounds.
 */
using UnityEngine;

public class p2theme12_cut1_moves : AbstractEpisode {
    [SerializeField]
    private GameObject rightBackground;
    [SerializeField]
    private GameObject chedderToMove;
    [SerializeField]
    private float chedderSpeed;
    [SerializeField]
    private float cameraSpeed;

	void Update () {
        //chedder moving right
        chedderToMove.transform.position += new Vector3(Time.deltaTime * chedderSpeed, 0f);
        Camera.main.transform.position += new Vector3(Time.deltaTime * cameraSpeed, 0f);

        //clean up
        if (Camera.main.transform.position.x + camera_utils.getCameraWidth() * 0.5f + Time.deltaTime * cameraSpeed
                > rightBackground.transform.position.x + rightBackground.renderer.bounds.size.x * 0.5f) {
            FinishEpisode();
        }
	}
}
