/*
 * Plays a short cutscene as a three-state machine run from Update. Start resets the camera, fades
 * the scene container in and starts the character's walk animation. The character first walks
 * right for walkDuration seconds, then keeps walking until it nears the pyramid. At that point the
 * character and scene container fade out while the drag-and-drop scene fades in, all over
 * zoomDuration. During that time the camera zooms and pans toward the pyramid, then hands control
 * to the drag-and-drop component on this object and disables itself.
 */
using UnityEngine;

public class theme5_cut2_walking_further : MonoBehaviour {

    private enum States
    {
        WALK,
        GOTO_ENTRANCE,
        ZOOM
    }

    public GameObject sceneContainer;

    public GameObject chedderObject;
    public GameObject finalPyramide;
    public GameObject dragNDropScene;
    public Vector3 cameraInitialPosition;
    public float moveSpeedInMeters;
    public float cameraInitialSize;
    public float walkDuration;
    public float finalZoom;
    public float zoomDuration;
    public float zoomYOffset;

    States state;
    float currentStateTime;
    Vector3 cameraStartPos;

    // Use this for initialization
    void Start ()
    {
        sceneContainer.GetComponent<disappear_object>().enabled = false;
        sceneContainer.GetComponent<appear_object>().enabled = true;
        sceneContainer.SetActive(true);

        Camera.main.transform.position = this.cameraInitialPosition;
        Camera.main.orthographicSize = this.cameraInitialSize;
        this.chedderObject.SetActive(true);
        this.chedderObject.GetComponent<Animator>().enabled = true;
        this.chedderObject.GetComponent<Animator>().SetTrigger("walk_tunic");

        state = States.WALK;
        currentStateTime = 0.0f;
    }
	
	// Update is called once per frame
	void Update ()
    {
        Vector3 moveSpeed = new Vector3(Time.deltaTime * this.moveSpeedInMeters, 0.0f, 0.0f);

        // The character keeps moving in WALK and GOTO_ENTRANCE and stands still only once the zoom
        // begins.
        if (state != States.ZOOM)
        {
            this.chedderObject.transform.position += moveSpeed;
        }

        currentStateTime += Time.deltaTime;

        // The else-if chain means the GOTO_ENTRANCE distance check first runs on the frame after
        // the switch.
        if (currentStateTime > this.walkDuration && state == States.WALK)
        {
            currentStateTime = 0.0f;
            state = States.GOTO_ENTRANCE;
        }
        else if (state == States.GOTO_ENTRANCE)
        {
            // The stop point is one full pyramid width left of the pyramid's position. With the
            // pyramid at x=10 and 4 wide, the character stops once past x=6.
            if (chedderObject.transform.position.x > this.finalPyramide.transform.position.x - this.finalPyramide.renderer.bounds.size.x)
            {
                this.chedderObject.GetComponent<Animator>().SetTrigger("stop_tunic");
                this.chedderObject.GetComponent<disappear_object>().enabled = true;
                var disappear = this.sceneContainer.AddComponent<disappear_object>();
                disappear.doDestroy = true;
                disappear.duration = zoomDuration;
                disappear.shaderColorToFade = "_Color";
                disappear.enabled = true;
                currentStateTime = 0.0f;

                state = States.ZOOM;

                this.dragNDropScene.GetComponent<appear_object>().duration = zoomDuration;
                this.dragNDropScene.GetComponent<appear_object>().enabled = true;

                // The pan speed below is fixed from this start position, so it stays constant over
                // the zoom.
                this.cameraStartPos = Camera.main.transform.position;
            }
        }
        else if (state == States.ZOOM)
        {
            // This shrinks the size linearly from cameraInitialSize to finalZoom. With 5 to 3 over
            // 2 seconds, the size is 4 at t=1. The last frame can overshoot slightly before the
            // state ends.
            Camera.main.orthographicSize = cameraInitialSize - (cameraInitialSize - finalZoom) * currentStateTime / zoomDuration;
            // The pan stops once the camera's right edge reaches 45% of the pyramid width past its
            // position.
            if (Camera.main.transform.position.x + camera_utils.getCameraWidth() * 0.5f < this.finalPyramide.transform.position.x + this.finalPyramide.renderer.bounds.size.x * 0.45f)
            {
                // At this rate the camera covers the start-to-pyramid x distance in exactly
                // zoomDuration.
                Camera.main.transform.position += new Vector3(Time.deltaTime * (this.finalPyramide.transform.position.x - this.cameraStartPos.x) / zoomDuration, 0.0f);
            }
            if (currentStateTime > zoomDuration)
            {
                // Control passes to the drag-and-drop activity once the zoom time has run out.
                GetComponent<theme5_activity14_dragndrop_coroutines>().enabled = true;

                this.enabled = false;
            }
        }
    }
}
