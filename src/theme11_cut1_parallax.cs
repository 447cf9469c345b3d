/*
 * Plays an opening cut in which a walking character crosses a side-scrolling background with the
 * camera following it, then a comics sequence plays. Start fits the camera to the background's
 * width, lays the road along the background's bottom edge and starts the parallaxers. Update runs
 * a "walk" state and then a "comics" state. When both are done, it hides the walk scene, enables
 * theme11_activity22_snowballs and disables itself.
 */
using UnityEngine;

public class theme11_cut1_parallax : MonoBehaviour
{
	private state_processor states;
	
	public GameObject backgroundObject;
	public GameObject chedderWalking;
	public GameObject roadParent;
	public GameObject roadBlockOne;
	public GameObject roadBlockTwo;
	public GameObject walkScene;
	public float moveSpeedInMeters;
	public float walkDuration;
	public GameObject comics;
	comics_player player;
	
	// Use this for initialization
	void Start()
	{
		walkScene.SetActive(true);
		chedderWalking.SetActive(true);
		
		// Sets the orthographic size so that the camera's view is exactly as wide as the
		// background.
		Camera.main.orthographicSize = camera_utils.getCameraOrthographicSizeByWidth(backgroundObject.renderer.bounds.size.x);
		// Starts the camera at the left edge of the background, with the bottom of the view at the
		// bottom of the background, where the road runs.
		Camera.main.transform.position = new Vector3(-backgroundObject.renderer.bounds.size.x * 0.5f + camera_utils.getCameraWidth() * 0.5f,
			Camera.main.transform.position.y + Camera.main.orthographicSize - backgroundObject.renderer.bounds.size.y * 0.5f,
			Camera.main.transform.position.z);
		
		road_creator.createRoad(-backgroundObject.renderer.bounds.size.x * 0.5f, roadParent, roadBlockOne, roadBlockTwo);
		// Moves the road right by half a block, and down toward the background's bottom so that
		// the blocks rest on it.
		roadParent.transform.Translate(roadBlockOne.renderer.bounds.size.x * 0.5f, -backgroundObject.renderer.bounds.size.y * 0.5f + roadBlockOne.renderer.bounds.size.y * 0.5f, 0, Space.World);
		
		// Centres the character on the camera and stands it on top of the road, with a 0.1 gap.
		chedderWalking.transform.position = new Vector3(Camera.main.transform.position.x,
			-backgroundObject.renderer.bounds.size.y * 0.5f + roadBlockOne.renderer.bounds.size.y + chedderWalking.GetRendererBounds().size.y * 0.5f + 0.1f,
			chedderWalking.transform.position.z);
		
		states = new state_processor();
		
		parallaxer.StartParallaxers(gameObject, moveSpeedInMeters);
		
		states.addState("walk");
		states.addState("comics");
	}

	// Update is called once per frame
	void Update()
	{
		states.updateTime(Time.deltaTime);
		
		if (states.noStates())
		{
			walkScene.SetActive(false);
			chedderWalking.SetActive(false);
			
			GetComponent<theme11_activity22_snowballs>().enabled = true;
			// Disabling this component stops Update from running again after the handover.
			this.enabled = false;
			return;
		}
		
		if (states.stateName() == "comics")
		{
			if (states.firstPass())
			{
				player = new comics_player(comics, GetComponent<visual_manager>());
				player.play();
			}
			// Stays in comics until the player reports that it has finished.
			states.nextState(player.finished());
		}
		else
		{
			// The character and the camera move by the same vector, so the character keeps its
			// place on screen. Example: a speed of 2 with a 0.5 s frame moves both by 1 unit.
			Vector3 moveVector = new Vector3(Time.deltaTime * moveSpeedInMeters, 0, 0);
			if (states.stateName() == "walk")
			{
				chedderWalking.transform.position += moveVector;
				Camera.main.transform.position += moveVector;
				if (states.stateTime() > walkDuration)
				{
					// The parallaxers are stopped before leaving walk so that the background stops
					// scrolling during the comics.
					parallaxer.StopParallaxers(gameObject);
					states.nextState(true);
				}
			}
		}
	}
}
