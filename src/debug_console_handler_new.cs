/*
 * Builds the debug console from a prefab button at Start rather than with OnGUI. There is one
 * console button pinned by camera_follower, plus a hidden panel of scene-load, reward, progress
 * and per-theme buttons. Update shows the console button only while the in-game menu is open, and
 * hides any load button aimed at the current scene. Every button ends in resetState, which flips a
 * full GameService pause together with the panel and the screen fade.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class debug_console_handler_new : scene_event_handler {

    [SerializeField] private GameObject debugPanel;
	[SerializeField] private GameObject buttonPrefab;
    [SerializeField] private in_game_menu_handler ingameMenuHandler;

	[SerializeField] private int ButtonWidth = 450;
	[SerializeField] private int ButtonHeight = 70;
	[SerializeField] private int VerticalPadding = 15;
	[SerializeField] private int HorizontalPadding = 20;

    private GameObject debugBtn;
	private GameObject mainMenuBtn;
	private GameObject firstMapBtn;
	private GameObject secondMapBtn;

	private void Start(){
        // The panel is active while its buttons are created and is switched off at the end, so the
        // console starts closed.
        debugPanel.SetActive(true);

        // Parented to this object rather than to the panel, so it stays available while the panel
        // is hidden; it closes the in-game menu before toggling the console.
        debugBtn = CreateButton(0, 0, ButtonWidth, ButtonHeight, "console", gameObject, () =>
        {
            ingameMenuHandler.unpause();
            resetState();
        });
        camera_follower.AddToGameObject(debugBtn, new Vector2(0.1f,0.98f));

		mainMenuBtn = CreateButton(0, ButtonHeight + VerticalPadding, ButtonWidth, ButtonHeight, "Open main menu", debugPanel, openMainMenu);
		firstMapBtn = CreateButton(0, (ButtonHeight + VerticalPadding) * 2, ButtonWidth, ButtonHeight, "Open first map", debugPanel, openFirstMap);
		secondMapBtn = CreateButton(ButtonWidth + 20, (ButtonHeight + VerticalPadding) * 2, ButtonWidth, ButtonHeight, "Open second map", debugPanel, openSecondMap);

        CreateButton(0, (ButtonHeight + VerticalPadding) * 3, ButtonWidth, ButtonHeight, "Reset rewards", debugPanel, () =>
        {
            resetRewards();
            resetState();
        });

		CreateButton(ButtonWidth + HorizontalPadding, (ButtonHeight + VerticalPadding) * 3, ButtonWidth, ButtonHeight, "Complete all", debugPanel, () =>
        {
            completeAllScenes();
            resetState();
        });

        CreateButton(ButtonWidth + HorizontalPadding, (ButtonHeight + VerticalPadding) * 4, ButtonWidth, ButtonHeight, "Reset progress", debugPanel, () =>
        {
            GameService.ResetProgress();
            resetState();
        });

        // The theme scenes minus the part-two map, with the intro scene first.
        List<string> themes = map_episode.themeScenes.ToList();
        themes.Remove(scenes_enum.MapPart2.AsString());
        themes.Insert(0, scenes_enum.P1_0_intro.AsString());

        for (int i = 0; i < themes.Count; i++)
        {
            // scene and part are declared inside the loop body, so each button's closure keeps its
            // own values rather than the last iteration's.
            string scene = themes[i];
            // Index 0 is part 0, indexes 1 to 14 are part 1, and 15 onward are part 2.
            int part = i <= 14 ? 1 : 2;
            if (i == 0) part = 0;

            // Four columns 470 apart, with rows 85 apart starting at y 510 under default sizes: i
            // = 5 sits at (470, 595).
            CreateButton((i%4) * (ButtonWidth + HorizontalPadding), (i/4) * (ButtonHeight + VerticalPadding) + (ButtonHeight + VerticalPadding)*6, ButtonWidth, ButtonHeight,
                scene, debugPanel, () =>
                                      {
                                          GameService.ChangeProgress(part, scene);
                                          resetState();
                                      });
        }
				
		debugPanel.SetActive(false);
	}

    private void Update()
    {
		// Visibility is recomputed every frame rather than once per scene.
		debugBtn.SetActive(ingameMenuHandler.IsVisible());
		mainMenuBtn.SetActive(Application.loadedLevelName != scenes_enum.MainMenu.AsString());
		firstMapBtn.SetActive(Application.loadedLevelName != scenes_enum.MapPart1.AsString());
		secondMapBtn.SetActive(map_episode.checkPartTwoAvailable () && Application.loadedLevelName != scenes_enum.MapPart2.AsString());
    }

	private void loadScene(scenes_enum sceneName) {
		scene_event_dispatcher.SetupNextSceneLoad (sceneName.AsString (), 0f, false);
		scene_event_dispatcher.RequestSceneChange ();
		resetState ();
	}

	private void openMainMenu() {
		loadScene (scenes_enum.MainMenu);
	}

	private void openFirstMap() {
		loadScene (scenes_enum.MapPart1);
	}

	private void openSecondMap() {
		loadScene (scenes_enum.MapPart2);
	}
	
	private void resetRewards() {
        GameService.ResetRewards();
	}

	/// <summary>
	/// Besides moving progress to the last theme in part 2, sets the game-completed flag to 1.
	/// </summary>
	private void completeAllScenes() {
        GameService.ChangeProgress(2, map_episode.themeScenes.Last());

        GamePreferences.SetInt(map_episode.GF_GAME_COMPLETED_SETTING, 1);
	}

    /// <summary>
    /// The pause state lives in GameService, so this toggles whatever pause is current. A full
    /// pause is lifted and the panel and fade are hidden; otherwise the game is paused with no list
    /// passed, and both are shown.
    /// </summary>
    private void resetState() {
        if (GameService.IsGameFullPaused())
        {
            GameService.UnpauseGame();

            debugPanel.SetActive(false);
            fade_screen.Disable(this);
        }
        else
        {
            GameService.PauseGame(null);

            debugPanel.SetActive(true);
            fade_screen.EnableNormal(this);
        }
    }

    /// <summary>
    /// y grows downward in these units; the overload below converts them to local space.
    /// </summary>
    public GameObject CreateButton(float x, float y, float width, float height, string text, GameObject parent, Action handler)
    {
        return CreateButton(new Vector2(x, y), new Vector2(width, height), text, parent, handler);
    }

    public GameObject CreateButton(Vector2 localPosition, Vector2 size, string text, GameObject parent, Action handler)
    {
        GameObject go = Instantiate(buttonPrefab) as GameObject;
        // Setting transform.parent keeps the world position, which the localPosition below then
        // overwrites.
        go.transform.parent = parent.transform;

        // The mesh child is scaled to size / 100 and the root is kept at unit scale. The position
        // moves to the button's centre with y negated: (0, 85, 450, 70) becomes local (2.25,
        // -1.2).
        go.GetComponentInChildren<MeshRenderer>().transform.localScale = new Vector3(size.x / 100.0f, size.y / 100.0f, 1);
        go.transform.localScale = Vector3.one;

        Vector2 posOffset = new Vector2(localPosition.x + size.x / 2.0f, -localPosition.y - size.y / 2.0f);
        go.transform.localPosition = posOffset / 100.0f;

        go.GetComponentInChildren<TextMesh>().text = text;

        // Adapts the prefab's debug_button event to the plain Action handler.
        go.GetComponentInChildren<debug_button>().OnPressed += (object sender, System.EventArgs e) => 
        {
            handler();
        };

        return go;
    }
	
}
