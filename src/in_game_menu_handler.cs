/*
 * Runs the pause menu. A menu button, hidden for scenes listed in scenesWithoutMenuButton, pauses
 * the game through GameService and shows the menu container behind a fade. Clicks on the continue,
 * map and restart colliders are detected in OnSceneUpdate, which scene_event_dispatcher calls each
 * frame. The main menu button is wired through its button event instead. Each exit path unpauses
 * before setting up a forced scene load.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class in_game_menu_handler : scene_event_handler {
    
	public GameObject menuButton;
	
	[SerializeField] private GameObject menuContainer;
    [SerializeField] private Collider2D continueButton;
    [SerializeField] private Collider2D mainMenuButton;
    [SerializeField] private Collider2D mapButton;
    [SerializeField] private Collider2D restartButton;
    [SerializeField] private List<scenes_enum> scenesWithoutMenuButton;

    /// <summary>
    /// Visibility is checked again after every level load, as well as on Awake.
    /// </summary>
    private void OnLevelWasLoaded(int level) {
		menuButton.SetActive (ShouldMenuButtonBeVisibleForCurrentScene ());
	}

    private void Awake()
    {
        menuButton.SetActive(ShouldMenuButtonBeVisibleForCurrentScene());
    }

    private void Start()
    {
        button inGameMenuButton = menuButton.GetComponent<button>();
        inGameMenuButton.ButtonPressed += (sender, e) =>
        {
            pause();
        };

        // This local hides the collider field of the same name; GetMainMenuButton reads the field.
        button mainMenuButton = GetMainMenuButton().GetComponent<button>();
        mainMenuButton.ButtonPressed += (sender, e) =>
        {
            unpause();
            // Forcing the switch keeps the dispatcher from redirecting to a map.
            scene_event_dispatcher.SetupNextSceneLoad (scenes_enum.MainMenu, 0, true);
			scene_event_dispatcher.RequestSceneChange ();
        };		
	}

	//
	// SceneEventHandler
	//
	
	public override void OnSceneFirstUpdate()
    {
	}
	
	public override void OnSceneUpdate()
    {      
        // On mouse release, the screen point is turned into world space and the 2D collider under
        // it is matched against the menu colliders; any other hit is ignored.
        if (Input.GetMouseButtonUp(0))
        {
            Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Collider2D collider = Physics2D.OverlapPoint(pos);

            if (collider == null)
            {
                return;
            }

            if (collider == continueButton)
            {
                unpause();
                return;
            }
            else if(collider == mapButton)
            {
                unpause();
                // The part-two map opens only when part two is available and the intro flag is 0;
                // the flag's default of 1 picks the first map.
                if (map_episode.checkPartTwoAvailable() && GamePreferences.GetInt("GF_WE_CAN_PLAY_PART_TWO_INTRO", 1) == 0)
                {
						scene_event_dispatcher.SetupNextSceneLoad ("map_part_two_scene", 0, true);
                } else {
                        scene_event_dispatcher.SetupNextSceneLoad ("map_part_one_scene", 0, true);
                }
                        scene_event_dispatcher.RequestSceneChange ();
                    
                return;
            }
            else if(collider == restartButton)
            {
                unpause();
                // Restarts from the first scene of the theme being played, or from the current
                // scene when none was saved.
                scene_event_dispatcher.SetupNextSceneLoad(GamePreferences.GetString("GF_PLAYING_THEME_FIRST_SCENE", Application.loadedLevelName), 0, true);
                scene_event_dispatcher.RequestSceneChange();
                
                return;
            }
        }
    }

    public override bool OnLeaveSceneIsReady (string nextSceneName)
    {
        return base.OnLeaveSceneIsReady (nextSceneName);
    }

    private void pause()
    {
        // Passes itself and the dispatcher on the same object to PauseGame; that dispatcher is
        // what calls OnSceneUpdate to detect menu clicks.
        GameService.PauseGame(new List<MonoBehaviour>() { this, GetComponent<scene_event_dispatcher>() });
        ShowMenuContainer();
    }
	public void unpause() 
	{
		HideMenuContainer ();
        GameService.UnpauseGame();
	}

	private void ShowMenuContainer() {
		fade_screen.EnableForMenu(this);
		menuContainer.SetActive(true);
	}

	private void HideMenuContainer() {
		fade_screen.Disable(this);
		menuContainer.SetActive(false);
	}

	public GameObject GetMenuButton()
	{
		return menuButton;
	}

	public GameObject GetMainMenuButton() {
        return mainMenuButton.gameObject;
	}
	
	private bool ShouldMenuButtonBeVisibleForCurrentScene()
    {
        // True when no listed scene matches the loaded scene's name, so an empty list shows the
        // button everywhere.
        return scenesWithoutMenuButton.Where(x => x.AsString() == Application.loadedLevelName).ToList().Count == 0;
	}

    public bool IsVisible()
    {
        // debug_console_handler_new polls this to decide whether to show its console button.
        return menuContainer.activeInHierarchy;
    }
}
