/*
 * Plays an intro cut scene: Start fits the camera to the background, builds two road copies and
 * stands the character on the road, then Update steps a three-state sequence. WALKING moves the
 * character while visual_manager is playing, starting with lets_go; GOTO_PYRAMIDE lasts one frame,
 * saving the camera and passing start values to theme5_cut2_walking_further; ZOOM narrows and pans
 * the camera toward zoomPyramide over zoomDuration. At the end it triggers the fade-out and
 * enables theme5_activity13_collecting.
 */
using UnityEngine;

public class theme5_cut1_parallax : MonoBehaviour
{
    private enum States
    {
        WALKING,
        GOTO_PYRAMIDE,
        ZOOM
    }
    public GameObject containerToFinalFade;
    public GameObject backgroundObject;
    public GameObject roadParent;
    public GameObject roadBrickOne;
    public GameObject roadBrickTwo;
    public GameObject chedderObject;
    public float moveSpeedInMeters;
    public float walkDuration;
    public float finalZoom;
    public float zoomDuration;

    private float currentStateTime;
    private States state;
    public GameObject zoomPyramide;
    
    private float cameraStartSize;
    private Vector3 cameraStartPosition;
    private Vector3 cameraFinalPosition;

    private bool startedSpeech;
    
    void Start()
    {
        containerToFinalFade.SetActive(true);
        // Bottom edge of the background; the road and character are stacked up from here.
        float startPlatformPosY = backgroundObject.transform.position.y - backgroundObject.renderer.bounds.size.y * 0.5f;

        float startPlatformPosX = -backgroundObject.renderer.bounds.size.x * 0.5f;
        Camera.main.orthographicSize = camera_utils.getCameraOrthographicSizeByWidth(backgroundObject.renderer.bounds.size.x);
        // Camera y is the bottom plus the orthographic half-height, so the view's lower edge sits
        // on the background's bottom.
        Camera.main.transform.position = new Vector3(0f, startPlatformPosY + Camera.main.orthographicSize, Camera.main.transform.position.z);
	    
        road_creator.createRoad(startPlatformPosX,roadParent,roadBrickOne,roadBrickTwo);
	    roadParent.transform.Translate(new Vector3(roadBrickOne.renderer.bounds.size.x*0.5f,startPlatformPosY+roadBrickOne.renderer.bounds.size.y * 0.5f ,0));

	    // A second road copy one background width to the right, under the same parent.
	    GameObject roadParentClone = Instantiate(roadParent,new Vector3(roadParent.transform.position.x + backgroundObject.renderer.bounds.size.x,roadParent.transform.position.y,roadParent.transform.position.z),roadParent.transform.rotation) as GameObject;
	    roadParentClone.transform.parent = roadParent.transform.parent;
	    // Translate is relative, so this raises the character by the platform height, a brick's
	    // height and its own half height.
	    chedderObject.transform.Translate(new Vector3(0,startPlatformPosY+roadBrickOne.renderer.bounds.size.y + chedderObject.GetRendererBounds().extents.y,0));

        state = States.WALKING;

	}
	
	void Update () {

    	if (!startedSpeech) {GetComponent<visual_manager>().play("lets_go", 0, float.MaxValue);startedSpeech = true;}
		
    	currentStateTime += Time.deltaTime;

        Vector3 deltaPosition = new Vector3(Time.deltaTime * moveSpeedInMeters, 0, 0);

        if (state == States.WALKING)
    	{ 
            if (GetComponent<visual_manager>().isPlaying())
            {
                chedderObject.transform.Translate(deltaPosition);
            }
            else
            {
                currentStateTime = 0;
                state = States.GOTO_PYRAMIDE;
                return;
            }
    	}
    	else if (state == States.GOTO_PYRAMIDE)
    	{
            chedderObject.transform.Translate(deltaPosition);
            currentStateTime = 0.0f;
            state = States.ZOOM;
            
            cameraStartSize = Camera.main.orthographicSize;
            cameraStartPosition = Camera.main.transform.position;

            // The zoom target centres on the pyramid horizontally and at half its height
            // vertically.
            cameraFinalPosition = new Vector3(
                zoomPyramide.transform.position.x,
                zoomPyramide.renderer.bounds.size.y * 0.5f,
                cameraStartPosition.z);

            // Tells the next walking segment to start with the camera x at the background's right
            // edge and the size from before the zoom.
            GetComponent<theme5_cut2_walking_further>().cameraInitialPosition = new Vector3(
                backgroundObject.renderer.bounds.size.x + backgroundObject.transform.position.x,
                Camera.main.transform.position.y,
                Camera.main.transform.position.z);
            GetComponent<theme5_cut2_walking_further>().cameraInitialSize = Camera.main.orthographicSize;
    	}
        else if (state == States.ZOOM)
        {
            // The end test comes before the zoom step, so the size formula only sees times up to
            // zoomDuration and never overshoots finalZoom.
            if (currentStateTime > zoomDuration)
            {
                    chedderObject.GetComponent<Animator>().enabled = false;

                    this.enabled = false;
                    containerToFinalFade.GetComponent<disappear_object>().enabled = true;

                    GetComponent<theme5_activity13_collecting>().enabled = true;
                    GetComponent<theme5_activity13_collecting>().initialCameraSize = cameraStartSize;

            }
            else
            {
                if (chedderObject.activeSelf)
                {
                    chedderObject.transform.Translate(deltaPosition);
                    // Hides the character once its bounds leave the camera's view.
                    if (!chedderObject.renderer.bounds.Intersects(camera_utils.getCameraBounds()))
                    {
                        chedderObject.SetActive(false);
                    }
                }
                // Linear zoom: e.g. size 10, finalZoom 4 and duration 2 give, at 1 s, 10 - 6 * 0.5
                // = 7.
                Camera.main.orthographicSize = cameraStartSize - (cameraStartSize - finalZoom) * currentStateTime / (zoomDuration);
                // Translating by the difference places an unrotated camera on the interpolated
                // point between the saved start and the pyramid target.
                Camera.main.transform.Translate(Vector3.Lerp(cameraStartPosition, cameraFinalPosition, currentStateTime / (zoomDuration)) - Camera.main.transform.position);
            }
        }
	}
}
