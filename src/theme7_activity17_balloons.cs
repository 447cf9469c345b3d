/*
 * Drives the balloon activity as a named sequence in state_processor. The camera and Cheddar
 * scroll right with the parallax layers until the balloon scene passes the camera centre, then
 * Cheddar walks toward the tent and the player must tap the central balloon. After the reward and
 * a comic, the states run out and the next scene is requested. Each state block checks stateName()
 * again, so a state entered by nextState can run its block in the same frame.
 */
using UnityEngine;

public class theme7_activity17_balloons : MonoBehaviour 
{
	public GameObject chedderWalking;
	public GameObject balloonsScene;
	public GameObject balloonsTent;
	public GameObject textObject;
	public GameObject centralBallon;
	public GameObject balloonTaped;
	public GameObject chedderBallons;
	public GameObject chedderFlying;
	public GameObject starsContainer;
	
	private float moveSpeedInMeters;
	public float walkDuration;
	public float waitDuration;
	
	public string stringWhatToDo;
	public AbstractHint hint;
	
    public GameObject otherBalloonsContainer;
	
	public GameObject comicsPrefab;
	private comics_player player;

    [SerializeField] private float cheddarWalkingToBallonsTentDuration;
    [SerializeField] private float cheddarWalkingToBallonsTentSpeed;
    private float cheddarWalkingToBallonsTentInitPositionX;

    private state_processor states;
	
	void Start()
	{
        scene_event_dispatcher.SetupNextSceneLoad("gf_theme8", -1.0f, false);
		chedderWalking.SetActive(true);
		chedderWalking.GetComponent<Animator>().enabled = true;
		
		chedderWalking.GetComponent<Animator>().SetTrigger("walk_park_hat");
		// Starting from float.MinValue lets the first parallaxer's speed always win Max, so the
		// scroll speed ends up as the fastest layer's; layers at 0.5 and 2 give 2.
		moveSpeedInMeters = float.MinValue;
		
		foreach (parallaxer p in GetComponents<parallaxer>())
		{
			p.enabled = true;
			moveSpeedInMeters = Mathf.Max(p.moveSpeedInMeters, moveSpeedInMeters);
		}
		
        // The order of the addState calls sets the sequence the states advance through.
        states = new state_processor();
        states.addState("WALK_FREE");
        states.addState("GOTO_TENT");
        states.addState("CHEDDAR_WALKING");
        states.addState("TAP_BALLOON");
        states.addState("REWARD");
        states.addState("COMICS");
	}
	
	void Update()
	{
        states.updateTime(Time.deltaTime);

        // Once state_processor reports no states left, this component stops and requests the scene
        // set up in Start.
        if (states.noStates())
        {
            this.enabled = false;
            scene_event_dispatcher.RequestSceneChange();
            return;
		}

        // Going by the addState order, stateNumber() below 2 covers WALK_FREE and GOTO_TENT, the
        // states that move camera and Cheddar together.
        if (states.stateNumber() < 2)
        {
		    Vector3 movement = new Vector3(Time.deltaTime * moveSpeedInMeters, 0, 0);
		    Camera.main.transform.position += movement;
		    chedderWalking.transform.position += movement;
		}
        
        if (states.stateName() == "WALK_FREE")
        {
            if (states.stateTime() > walkDuration)
		    {
				// Places the balloon scene camera_utils.getCameraWidth() to the right of the
				// camera's x; GOTO_TENT then waits until the scrolling camera passes it.
				balloonsScene.transform.position = new Vector3(Camera.main.transform.position.x + camera_utils.getCameraWidth(), balloonsScene.transform.position.y, balloonsScene.transform.position.z);
		        balloonsScene.SetActive(true);
                states.nextState(true);
		    }
		}

        if (states.stateName() == "GOTO_TENT")
        {
            if (balloonsScene.transform.position.x < Camera.main.transform.position.x)
            {
                states.nextState(true);
			    
			    // The parallax layers stop once the scene reaches the centre, since the camera no
			    // longer moves.
			    foreach (parallaxer p in GetComponents<parallaxer>())
			    {
				    p.enabled = false;
			    }

            }
		}

        if (states.stateName() == "CHEDDAR_WALKING")
        {
            // The first CHEDDAR_WALKING frame only records the start x; later frames set x from
            // elapsed state time rather than per-frame steps, so a speed of 1.5 after 2 s puts
            // Cheddar 3 units past that start.
            if (states.firstPass())
            {
                cheddarWalkingToBallonsTentInitPositionX = chedderWalking.transform.position.x;
            }
            else
            {
                chedderWalking.transform.position = new Vector3(cheddarWalkingToBallonsTentInitPositionX + cheddarWalkingToBallonsTentSpeed * states.stateTime(),
                                                                chedderWalking.transform.position.y,
                                                                chedderWalking.transform.position.z);
                if (states.stateTime() >= cheddarWalkingToBallonsTentDuration)
                {
                    chedderWalking.GetComponent<Animator>().SetTrigger("stop_walk");
                    states.nextState(true);
                }
            }
        }

        if (states.stateName() == "TAP_BALLOON")
        {
            if (states.firstPass())
            {
                hint_system.SetHints(new AbstractHint[] {hint});
                GetComponent<visual_manager>().play("balloon_task", 0, float.MaxValue);
            }

            if (Input.GetMouseButtonDown(0))
            {
                Vector3 touchPt = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Collider2D hitCollider = Physics2D.OverlapPoint(new Vector2(touchPt.x, touchPt.y));
                if (hitCollider != null && hitCollider.gameObject == centralBallon)
                {
                    centralBallon.SetActive(false);
                    balloonTaped.SetActive(true);
                    hint_system.ClearHints();

                    GetComponent<visual_manager>().playSoundEffect("theme_park_bubble_popping", 0.25f);
                    // The reward starts here; REWARD only waits for it to finish.
                    rewards_system.GetInstance().Reward(reward_enum.Game_17_5);
                    states.nextState(true);
                }
                else
                {
                    // Each child of otherBalloonsContainer holds its collider on its own first
                    // child; a tap on any of those plays the wrong-balloon clip and ends this
                    // frame's Update.
                    for (int i = 0; i < otherBalloonsContainer.transform.childCount; ++i)
                    {
                        if (otherBalloonsContainer.transform.GetChild(i).GetChild(0).collider2D == hitCollider)
                        {
                            GetComponent<visual_manager>().play("incorrect_balloon", 0, float.MaxValue);
                            return;
                        }
                    }
                }
            }
        }

        if (states.stateName() == "REWARD")
        {
            if(!rewards_system.GetInstance().IsPlayerRewardingNow())
            {
                states.nextState(true);
            }
		}
		if (states.stateName() == "COMICS")
        {
            if (states.firstPass())
            {
                chedderWalking.SetActive(false);
                chedderBallons.SetActive(false);
                centralBallon.SetActive(false);
                balloonTaped.SetActive(false);

        		player = new comics_player(comicsPrefab, GetComponent<visual_manager>());
        		player.play();
            }
            // Advances only once the comic reports finished; the return keeps later blocks from
            // running this frame.
            states.nextState(player.finished());
            return;
        }
        if (states.stateName() == "WAIT_MOVE")
        {
            if (states.stateTime() > waitDuration)
            {
                chedderWalking.SetActive(false);
                chedderBallons.SetActive(false);
                chedderFlying.SetActive(true);
                starsContainer.SetActive(true);
                starsContainer.transform.position = balloonsScene.transform.position;
                states.nextState(true);
            }
		}
		
        if (states.stateName() == "FLY_CHEDDER")
        {
            if (states.firstPass())
            {
                GetComponent<visual_manager>().play("woah", 0, float.MaxValue);
            }

            // Flying moves the camera up at the same speed as the horizontal scroll.
            Vector3 flyMovement = new Vector3(0, Time.deltaTime * moveSpeedInMeters, 0);
            Camera.main.transform.position += flyMovement;
            // Advances once the camera's lower edge, its y minus orthographicSize, rises above the
            // top of the tent's first child's bounds.
            if(Camera.main.transform.position.y - Camera.main.orthographicSize > balloonsTent.transform.position.y + balloonsTent.transform.GetChild(0).renderer.bounds.size.y/2)
            {
                states.nextState(true);
            }
        }
	}
	
}
