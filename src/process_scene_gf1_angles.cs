/*
 * Runs an angles lesson as a state machine driven from Update. It shows an acute, an obtuse and a
 * right angle in turn, each until its narration ends and a minimum time passes, then asks the
 * player to touch the square with a right angle. A correct touch plays praise and grants a reward,
 * while the wrong squares only trigger feedback clips. After the reward, the scene either changes
 * to the one set up in Start or, on the first completion, records the tutorial as done and starts
 * a coroutine that guides the player through the pause and main menu buttons.
 */
using System.Collections;
using CoroutinesExtension;
using UnityEngine;

public class process_scene_gf1_angles : MonoBehaviour, ScriptsPause.INotPausable
{
    public GameObject acuteAnglePrefab;
    public GameObject obtuseAnglePrefab;
    public GameObject rightAnglePrefab;

    private GameObject acuteAngleObject;
    private GameObject obtuseAngleObject;
    private GameObject rightAngleObject;

    private enum States {
        SHOW_ACUTE,
        SHOW_OBTUSE,
        SHOW_RIGHT,
        PLAY_GAME,
        PLAY_PERFECT,
        REWARD,
		Tutorial
    }

    public GameObject backgroundObject;

    /// <summary>
    /// Moves only forward, from SHOW_ACUTE through Tutorial; Tutorial has no branch in Update, so
    /// once it is reached the coroutine decides what happens next.
    /// </summary>
    private States state = States.SHOW_ACUTE;

    /// <summary>
    /// Minimum seconds each introductory angle stays up; the step also waits for the current clip,
    /// so whichever is longer wins.
    /// </summary>
    public float betweenAnglesDuration;

    public GameObject squareAcutePrefab;

    public GameObject square45Prefab;

    public GameObject squareObtusePrefab;

    public GameObject squareRightPrefab;

    private GameObject squareRightObject;

    private GameObject acuteAngleOne;

    private GameObject acuteAngleTwo;

    private GameObject obtuseAngle;

    /// <summary>
    /// Seconds since the last step in the intro states; it is reset to 0 whenever a step fires and
    /// when the right square is touched.
    /// </summary>
    private float currentTime;

    public AbstractHint hint;

	public GameObject tutorialArrowForPause;
	public GameObject tutorialArrowForMainMenu;

    private visual_manager visualManager;

    private void Start()
    {
        visualManager = GetComponent<visual_manager>();
        // Sets P1_2 as the next scene, which the REWARD state later requests through
        // RequestSceneChange.
        scene_event_dispatcher.SetupNextSceneLoad(scenes_enum.P1_2, -1, false);
        currentTime = 0;
        state = States.SHOW_ACUTE;
        // Sizes the orthographic camera from the background's world-space height.
        Camera.main.orthographicSize = camera_utils.getCameraOrthographicSizeByHeight(backgroundObject.GetComponent<MeshRenderer>().bounds.size.y);
        acuteAngleObject = Instantiate(acuteAnglePrefab) as GameObject;
    }

    private bool started;
    private void Update()
    {
        // Plays the first narration on the first Update rather than in Start; the flag keeps it to
        // a single play.
        if (!started) { 
            started = true; visualManager.play("acute_angle"); }
        // Every state except PLAY_GAME accumulates time, but only the three SHOW states change
        // anything here. Example: with betweenAnglesDuration 2 and a 3-second clip, the next angle
        // appears at about 3 seconds, when both conditions first hold.
        if (state != States.PLAY_GAME) {
            currentTime += Time.deltaTime;
            if (currentTime > betweenAnglesDuration && !visualManager.isPlaying()) { 
                    if (state == States.SHOW_ACUTE) { // show obtuse
                        state = States.SHOW_OBTUSE;
                        Destroy(acuteAngleObject);
                        obtuseAngleObject = Instantiate(obtuseAnglePrefab) as GameObject;
                        visualManager.play("obtuse_angle");
                    } else if (state == States.SHOW_OBTUSE) {
                        state = States.SHOW_RIGHT;
                        Destroy(obtuseAngleObject);
                        rightAngleObject = Instantiate(rightAnglePrefab) as GameObject;
                        visualManager.play("right_angle");
                    } else if (state == States.SHOW_RIGHT) {
                        // Entering the game registers the hint, removes the last demo angle and
                        // spawns the four candidate squares; their instance roots are kept so
                        // clicks can be compared against them.
                        state = States.PLAY_GAME;
                        hint_system.SetHints(new AbstractHint[]{hint});
                        Destroy(rightAngleObject);
                        acuteAngleOne = Instantiate(square45Prefab) as GameObject; 
                        acuteAngleTwo = Instantiate(squareAcutePrefab) as GameObject; 
                        obtuseAngle = Instantiate(squareObtusePrefab) as GameObject; 
                        squareRightObject = Instantiate(squareRightPrefab) as GameObject; 
                        visualManager.setDefaultText("Touch the right angle");
                    }
                    currentTime = 0;
                }
            }
        if (state == States.PLAY_GAME) {
            if (Input.GetMouseButtonDown(0)) {

                Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // OverlapPoint returns a single collider, which must sit on the root of a spawned
                // square because it is compared by GameObject identity below; clicks on nothing or
                // on any other collider are ignored.
                Collider2D collider = Physics2D.OverlapPoint(new Vector2(mousePosition.x, mousePosition.y));
                if (collider == null) {
                    return;
                }
                if (collider.gameObject == squareRightObject) {
                    visualManager.play("perfect_angles");
                    state = States.PLAY_PERFECT;
                    // Hints are cleared and the timer is reset before PLAY_PERFECT waits for the
                    // praise clip to finish.
                    hint_system.ClearHints();
                    currentTime = 0;
                    return;
                } else if (collider.gameObject == acuteAngleOne || collider.gameObject == acuteAngleTwo)
                {
                    // Both acute squares share one clip, and the state stays PLAY_GAME so the
                    // player can try again.
                    visualManager.play("too_pointy");
                    return;
                } else if (collider.gameObject == obtuseAngle)
                {
                    visualManager.play("too_flat");
                    return;
                }
            }

        }
        if (state == States.PLAY_PERFECT)
        {
            // The reward starts only after the praise clip stops, so the two do not overlap.
            if (!visualManager.isPlaying())
            { 
                    rewards_system.GetInstance().Reward(reward_enum.Game_04);
                    state = States.REWARD;
            }
        }

        if (state == States.REWARD)
        {
            if (!rewards_system.GetInstance().IsPlayerRewardingNow())
			{
				// Repeat visits go straight to the next scene. The first completion instead saves
				// the next theme and a progress-animation flag, then enters Tutorial, whose Update
				// path is empty.
				if (TutorialService.IsCompletedIn(scenes_enum.P1_1_angles))
				{
					scene_event_dispatcher.RequestSceneChange();
				}
				else
				{
					TutorialService.SetCompletedIn(scenes_enum.P1_1_angles);
					GamePreferences.SetString("GF_CURRENT_THEME", scenes_enum.P1_2.AsString());
					GamePreferences.SetInt("GF_SHOW_PROGRESS_ANIMATION", 1);
					GamePreferences.Save();
					
					StartCoroutine(Tutorial());
					state = States.Tutorial;
				}
            }
        }
    }

	/// <summary>
	/// Disables colliders, then guides the player to press the menu button and afterwards the main
	/// menu button, each after a narration clip. The waits are sequential, so the second arrow
	/// appears only after the first press and the clip in between.
	/// </summary>
	private IEnumerator Tutorial()
	{
		GameService.DisableColliders();
		
		in_game_menu_handler ingameMenuHandler = FindObjectOfType<in_game_menu_handler>();
		// The menu handler may not exist yet in the frame this starts, so it waits one frame and
		// searches once more.
		if (ingameMenuHandler == null)
		{ 
			yield return true; // to ensure in game menu handler appeared
			ingameMenuHandler = FindObjectOfType<in_game_menu_handler>();
		}
		
		yield return this.PlaySound("extra_first_build_castle1", visualManager);
		
		yield return StartCoroutine(FlickerButtonUntilPressed(ingameMenuHandler.GetMenuButton(), tutorialArrowForPause));
		
		// Runs after the menu button press: the game is unpaused and colliders are disabled again
		// before the next prompt.
		GameService.UnpauseGame();
		GameService.RedisableColliders();

		yield return this.PlaySound("extra_first_build_castle2", visualManager);
		
		yield return StartCoroutine(FlickerButtonUntilPressed(ingameMenuHandler.GetMainMenuButton(), tutorialArrowForMainMenu));
	}
	
	/// <summary>
	/// Parents the arrow to the button, keeping its local offset, and shows it. It then passes only
	/// the button's collider to RedisableColliders, waits for the button script to report a press
	/// and hides the arrow.
	/// </summary>
	private IEnumerator FlickerButtonUntilPressed(GameObject button, GameObject tutorialArrow)
	{	
		tutorialArrow.SetParentSavingLocalTransform(button);
		tutorialArrow.SetActive(true);
		
		GameService.RedisableColliders(new Collider2D[]{ button.collider2D });
		global::button buttonScript = button.GetComponent<global::button>();
		yield return StartCoroutine(Coroutines.WaitButtonPressed(buttonScript));
		tutorialArrow.SetActive(false);
	}
}
