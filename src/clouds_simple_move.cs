/*
 * Each frame this slides the object along x at moveSpeedInMeters per second. When its renderer
 * bounds stop intersecting the checked region, it is wrapped to the opposite side of that region.
 * The region is the camera bounds, or the object's own bounds captured at Start. stopAll and
 * startAll toggle every instance found in the scene.
 */
using UnityEngine;

public class clouds_simple_move : MonoBehaviour
{
    public float moveSpeedInMeters;
    /// <summary>
    /// These are captured once in Start and used as the wrap region only when useCameraBounds is
    /// false.
    /// </summary>
    private Bounds initialCloudBounds;
    public bool useCameraBounds = true;

    /// <summary>
	/// Use this for initialization
    /// </summary>
	void Start ()
	{
        initialCloudBounds = parallaxer.getObjectBounds(gameObject, true);
    }
	
	/// <summary>
	/// Update is called once per frame
    /// </summary>
	void Update ()
	{
	    transform.position += new Vector3(Time.deltaTime * moveSpeedInMeters, 0);
	    // Bounds is a struct, so this copy can be replaced by the camera bounds without changing
	    // the stored start bounds.
	    Bounds checkedBounds = initialCloudBounds;
        if (useCameraBounds)
        {
            checkedBounds = camera_utils.getCameraBounds();
        }
        if (!checkedBounds.Intersects(parallaxer.getObjectBounds(gameObject, true)))
	    {
	        // Example: moving right (sign +1) with region centre x 0, region width 20 and object
	        // width 4 gives x = 0 - (20 + 4) * 0.5 = -12. That is the transform position, not the
	        // bounds centre, placed left of the region.
	        transform.position = new Vector3(checkedBounds.center.x, transform.position.y, transform.position.z)
	            - Mathf.Sign(moveSpeedInMeters)*new Vector3(checkedBounds.size.x + parallaxer.getObjectBounds(gameObject, true).size.x, 0)*0.5f;
	    }
	}

    public static void stopAll()
    {
        clouds_simple_move[] cloudses = FindObjectsOfType<clouds_simple_move>();
        foreach (clouds_simple_move clouds in cloudses)
        {
            clouds.enabled = false;
        }
    }

    public static void startAll()
    {
        clouds_simple_move[] cloudses = FindObjectsOfType<clouds_simple_move>();
        foreach (clouds_simple_move clouds in cloudses)
        {
            clouds.enabled = true;
        }
    }
}
