/*
 * Plays the opening cutscene: after waitBeforeComics seconds it runs the comics, then chains
 * dialog clips 2 through 9, and once waitDuration has passed with nothing playing it hides
 * sceneContainer, disables itself and enables the maze component on the main camera.
 */
using UnityEngine;

public class theme6_cut1_parallax: MonoBehaviour 
{
	public GameObject chedderObject;
	public GameObject lightObject;
	public GameObject background;
	public GameObject moleObject;
	public GameObject sceneContainer;
	public GameObject comicsPrefab;
	
	public float waitBeforeComics;
	public float moveSpeedInMeters;
	public float walkDuration;
	public float waitDuration;
	
	private enum States
	{
		WAIT_BEFORE,
		COMICS,
		WALK_CHEDDER,
		MOLE_APPEAR,
		WAIT
	}
	
	private States state;
	private float currentStateTime;
	private comics_player player;
	
	void Start()
	{		
		Camera.main.orthographicSize = camera_utils.getCameraOrthographicSizeByWidth(background.renderer.bounds.size.x);
		state = States.WAIT_BEFORE;
		currentStateTime = 0.0f;
		sceneContainer.SetActive(true);
	}
	
	/// <summary>
	/// Number of the dialog clip now playing; clips are named dialog_2 up to dialog_9.
	/// </summary>
	private int dialogCurrent = 2;
	
	void Update() 
	{
		if (state == States.WAIT_BEFORE)
		{
			currentStateTime += Time.deltaTime;
			if (currentStateTime > waitBeforeComics)
			{
				currentStateTime = 0.0f;
				state = States.COMICS;
			}
			return;
		}
		else if (state == States.COMICS)
		{
			// The comics player is created and started once, on the first COMICS frame.
			if (player == null)
			{
				player = new comics_player(comicsPrefab, GetComponent<visual_manager>());
				player.play();
			}
			
			if (player.finished())
			{
				state = States.MOLE_APPEAR;
				
				GetComponent<visual_manager>().play("dialog_" + dialogCurrent.ToString(), 0, float.MaxValue);
			}
			
			return;
		}
		else if(state != States.WAIT)
		{
			// Moves chedderObject and lightObject right by moveSpeedInMeters per second in every
			// state that reaches here except WAIT.
			Vector3 movement = new Vector3(Time.deltaTime * moveSpeedInMeters, 0, 0);
			chedderObject.transform.position += movement;
			lightObject.transform.position += movement;
		}
		
		currentStateTime += Time.deltaTime;
		if (state == States.WALK_CHEDDER && currentStateTime > walkDuration)
		{
			state = States.MOLE_APPEAR;
			currentStateTime = 0.0f;
			return;
		}
		
		// MOLE_APPEAR lasts a single frame and resets the timer for WAIT.
		if (state == States.MOLE_APPEAR)
		{
			state = States.WAIT;
			currentStateTime = 0.0f;
			return;
		}
		
		if (state == States.WAIT)
		{
			// Each time the current dialog stops, the next starts, up to dialog_9; the timer keeps
			// running meanwhile.
			if (!GetComponent<visual_manager>().isPlaying("dialog_" + dialogCurrent.ToString())
			    &&	dialogCurrent < 9)
			{
				dialogCurrent++;
				GetComponent<visual_manager>().play("dialog_" + dialogCurrent.ToString(), 0, float.MaxValue);
			} 
			else if (currentStateTime > waitDuration && !GetComponent<visual_manager>().isPlaying())
			{
            	sceneContainer.SetActive(false);
				
				this.enabled = false;
				Camera.main.GetComponent<theme6_activity16_maze>().enabled = true;
			}
			
			return;
		}
	}	
}
