/*
 * Runs a tunnel cutscene timed by speech clips played through visual_manager. Start fits the
 * camera to a 19.2-unit width, centres it, switches to vertex-lit rendering and places the light
 * beside the character. On the first Update the "ancient_pharaoh" clip starts. In WALK the camera,
 * light and character move right until no clip is playing. In STOP they keep moving until the
 * character's right edge passes the background's edge, and then "dead_end" plays. NEXT waits for
 * that clip to end, hides the tunnel objects and enables the next cutscene component on the
 * camera.
 */
using UnityEngine;

public class theme5_cut3_tunnel : MonoBehaviour {

    private enum States
    {
        WALK,
        STOP,
        NEXT
    }

    public GameObject lightObject;
    public GameObject chedderObject;
    public GameObject tunnelObjects;
    public GameObject backgroundPlane;
    public float moveSpeedInMeters;
    public float walkDuration;

    States state;
    float currentStateTime;
    float distanceToStopBeforeWall;
    bool startedSpeech;

	// Use this for initialization
	void Start ()
    {
        Camera.main.orthographicSize = camera_utils.getCameraOrthographicSizeByWidth(19.2f);
        this.tunnelObjects.SetActive(true);
        Camera.main.transform.position = Vector3.zero + new Vector3(0.0f, 0.0f, -10.0f);
        Camera.main.renderingPath = RenderingPath.VertexLit;
        Vector3 lightPos = this.lightObject.transform.position;
        // The light sits a quarter of the character's width right of its position and a fifth of
        // its height up, so it moves in step with the character later.
        lightPos.x = this.chedderObject.transform.position.x + this.chedderObject.GetRendererBounds().size.x * 0.25f;
        lightPos.y = this.chedderObject.transform.position.y + this.chedderObject.GetRendererBounds().size.y * 0.2f;
        this.lightObject.transform.position = lightPos;

        state = States.WALK;
        currentStateTime = 0.0f;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // The first frame only starts the speech and returns, so no movement happens before
        // playback starts.
        if (!startedSpeech)
        {
            this.GetComponent<visual_manager>().play("ancient_pharaoh", 0.0f, float.MaxValue);
            startedSpeech = true;
            return;
        }
        else
        {
            // The talk flag is cleared once neither clip is playing, which ends the talking
            // animation between or after the clips.
            if (!this.GetComponent<visual_manager>().isPlaying("ancient_pharaoh") && !this.GetComponent<visual_manager>().isPlaying("dead_end"))
            {
                this.chedderObject.GetComponent<Animator>().SetBool("talk", false);
            }
        }

        Vector3 moveSpeed = new Vector3(Time.deltaTime * this.moveSpeedInMeters, 0.0f, 0.0f);

        currentStateTime += Time.deltaTime;

        if (state == States.WALK)
        {
            // This treats the background's position as its centre. The camera stops following once
            // its right edge would pass the background's right edge.
            bool cameraOutside = Camera.main.transform.position.x + camera_utils.getCameraWidth() * 0.5f > this.backgroundPlane.transform.position.x + this.backgroundPlane.renderer.bounds.size.x * 0.5f;
            if (!cameraOutside)
            {
                Camera.main.transform.position += moveSpeed;
            }
            lightObject.transform.position += moveSpeed;
            chedderObject.transform.position += moveSpeed;

            // The walk phase lasts exactly as long as the opening speech.
            if (!GetComponent<visual_manager>().isPlaying())
            {
                state = States.STOP;
                currentStateTime = 0.0f;
            }
        }
        else if (state == States.STOP)
        {
            bool cameraOutside = Camera.main.transform.position.x + camera_utils.getCameraWidth() * 0.5f > this.backgroundPlane.transform.position.x + this.backgroundPlane.renderer.bounds.size.x * 0.5f;
            if (!cameraOutside)
            {
                Camera.main.transform.position += moveSpeed;
            }
            // This uses the character's full width from its position. With the background at 0 and
            // 40 wide, the edge is at 20, so a 2-wide character stops past x=18.
            bool chedderOutside = chedderObject.transform.position.x + this.chedderObject.GetRendererBounds().size.x > this.backgroundPlane.transform.position.x + this.backgroundPlane.renderer.bounds.size.x * 0.5f;
            if (!chedderOutside)
            {
                chedderObject.transform.position += moveSpeed;
                // The light moves only together with the character, so it stays at its Start
                // offset.
                lightObject.transform.position += moveSpeed;
            }

            if (chedderOutside)
            {
                state = States.NEXT;
                this.chedderObject.GetComponent<Animator>().SetBool("talk", true);
                this.chedderObject.GetComponent<Animator>().SetTrigger("stop_p1theme5_tunnel");
                this.GetComponent<visual_manager>().play("dead_end", 0.0f, float.MaxValue);
            }
        }
        else if (state == States.NEXT)
        {
            // Advancing waits for the "dead_end" clip to finish.
            if (!this.GetComponent<visual_manager>().isPlaying())
            {
                this.tunnelObjects.SetActive(false);
                Camera.main.GetComponent<theme5_cut4_squares>().enabled = true;

                this.enabled = false;
            }
        }
	}
}
