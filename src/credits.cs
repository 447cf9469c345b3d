/*
 * Awake pushes the object upward with a single Rigidbody2D force. Update destroys the object once
 * it has been inside the camera bounds and then leaves them.
 */
using UnityEngine;

public class credits : MonoBehaviour {

    [SerializeField]
    private float force;
    private bool gameObjectInsideCameraViewport;

	// Use this for initialization
	void Awake () {
        rigidbody2D.AddForce(new Vector2(0, force));
	}
	
	// Update is called once per frame
	void Update () {
	    Bounds cameraBounds = camera_utils.getCameraBounds();
	    if (!cameraBounds.Intersects(gameObject.GetRendererBounds()))
	    {
	        // An object that starts off screen is kept until it has entered the view at least
	        // once.
	        if (gameObjectInsideCameraViewport)
	        {
                gameObjectInsideCameraViewport = false;
	            Destroy(gameObject);
	        }
	    }
	    else
	    {
	        gameObjectInsideCameraViewport = true;
	    }
	}
}
