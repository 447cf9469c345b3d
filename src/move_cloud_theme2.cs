/*
 * Drifts a cloud along world x at cloudSpeedInMeters times sign per second. After
 * timeToFallPrimitive seconds it destroys each child's own children and detaches the children, so
 * they stop moving with the cloud. The cloud destroys itself once its left edge passes the right
 * edge of the camera view.
 */
using UnityEngine;

public class move_cloud_theme2 : MonoBehaviour
{
	public float cloudSpeedInMeters;
	public float sign;
    public float timeToFallPrimitive;
    private float currentTime;

	void Start ()
    {
        currentTime = 0.0f;
	}

    void Update()
    {
        transform.Translate(new Vector3(Time.deltaTime * cloudSpeedInMeters * sign, 0.0f, 0.0f), Space.World);

        currentTime += Time.deltaTime;
        if (currentTime > timeToFallPrimitive)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                for (int j = 0; j < transform.GetChild(i).childCount; j++)
                {
                    Destroy(transform.GetChild(i).GetChild(j).gameObject);
                }
                transform.GetChild(i).parent = null;
            }
        }

        if (transform.position.x - renderer.bounds.size.x * 0.5f > Camera.main.transform.position.x + camera_utils.getCameraWidth() * 0.5f)
        {
            Destroy(gameObject);
        }
    }
}
