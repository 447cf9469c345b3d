/*
 * Plays a scared comics strip, then a going_deeper clip with Chedder placed at the left screen
 * edge, and finally hands over to theme3_activity9_shot. The state field moves forward once per
 * condition: the first frame starts the comics and stops the visual manager, and the comics' end
 * sets up the canyon and background. The clip's end enables the shooting round.
 */
using UnityEngine;

public class theme3_cut1_walking_right : MonoBehaviour
{
    private enum States
    {
        PLAY_SOUND,
        PLAY_COMICS,
        STAY_CHEDDER,
    }
    [SerializeField] private GameObject lifeElements;
    public GameObject chedderStaying;
    public GameObject canyonPrefab;
    public GameObject scaredComicsPrefab;
    
    private comics_player player;
    private States state;
	// Use this for initialization
	void Start ()
    {
        state = States.PLAY_SOUND;
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (state == States.PLAY_SOUND)
        {
            state = States.PLAY_COMICS;
            player = new comics_player(scaredComicsPrefab, GetComponent<visual_manager>());
            player.play();
            GetComponent<visual_manager>().stop();
        }
        else if (state == States.PLAY_COMICS)
        {
            if (player.finished())
            {
                state = States.STAY_CHEDDER;
                GetComponent<visual_manager>().play("going_deeper");
                // x is the camera's left edge plus Chedder's half width, so its left edge touches
                // the screen edge; for example, camera x 0, width 10 and half width 1 give -4.
                chedderStaying.transform.position = new Vector3(Camera.main.transform.position.x - camera_utils.getCameraWidth() * 0.5f + chedderStaying.renderer.bounds.extents.x,
                                                                chedderStaying.transform.position.y, chedderStaying.transform.position.z);
                Instantiate(canyonPrefab);
                // Objects tagged western_bird_cactus are deactivated, not destroyed.
                GameObject[] bg = GameObject.FindGameObjectsWithTag("western_bird_cactus");
                foreach (var j in bg)
                {
                    j.SetActive(false);
                }
                if (lifeElements != null)
                {
                    lifeElements.SetActive(true);
                }
            }
        }
        else if (state == States.STAY_CHEDDER)
        {
            if (!GetComponent<visual_manager>().isPlaying())
            {
                enabled = false;
                
                // The shooting round is enabled before prepareNextScene, which creates its canyon
                // and gives it to theme3_cut2_walk_further.
                GetComponent<theme3_activity9_shot>().enabled = true;
                GetComponent<theme3_activity9_shot>().prepareNextScene();
            }
        }

    }
}
