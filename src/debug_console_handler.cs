/*
 * Draws an immediate-mode debug console with OnGUI. A top button toggles a pause that freezes
 * time, pauses playing audio and fades the screen. While paused, the console shows saved progress
 * and offers buttons that load scenes, wipe rewards or overwrite the saved part and theme. Every
 * action ends in resetState, which owns the pause and restores the saved time settings and audio
 * on the way out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class debug_console_handler : scene_event_handler {

	[SerializeField] private GUISkin skinToActivate;
	
	/// <summary>
	/// Mirrors the console toggle, and can be true even when resetState skipped freezing because
	/// time was already stopped.
	/// </summary>
	private bool gamePaused = false;
	
	/// <summary>
	/// Time settings captured by the pause that froze the game, and put back by the matching
	/// resume.
	/// </summary>
	private float previousTimeScale;
	private float previousFixedDeltaTime;

	private bool makeAudioPaused = false;
	private bool makeAudioResumed = false;

	/// <summary>
	/// The sources doPauseAudio paused, each with its playback position at that moment; the list is
	/// rebuilt on every pause.
	/// </summary>
	private List<KeyValuePair<AudioSource, float>> sourceTimePairs = new List<KeyValuePair<AudioSource, float>>();

	private bool showSlider = false;

	/// <summary>
	/// Defers to the base handler, which reports ready at once, so this console never holds up a
	/// scene change.
	/// </summary>
	public override bool OnLeaveSceneIsReady(string nextSceneName) {
		return base.OnLeaveSceneIsReady(nextSceneName);
	}

	/// <summary>
	/// Acts only on a real transition: pausing needs a running time scale and resuming needs it at
	/// exactly zero, so repeated calls leave the saved values and audio untouched. Example:
	/// timeScale 1 and fixedDeltaTime 0.02 are saved, both are set to 0, and on resume they return
	/// to 1 and 0.02.
	/// </summary>
	private void resetState(bool pause)		{
		gamePaused = pause;
		if (gamePaused) {
			if (Time.timeScale > 0) {
				previousTimeScale = Time.timeScale;
				previousFixedDeltaTime = Time.fixedDeltaTime;
				Time.timeScale = 0f;
				Time.fixedDeltaTime = 0f;
				pauseAudio ();
				fade_screen.EnableNormal (this);
			}
		} else {
			if (Time.timeScale == 0f) {
				Time.timeScale = previousTimeScale;
				Time.fixedDeltaTime = previousFixedDeltaTime;
				resumeAudio();
				fade_screen.Disable (this);
			}
		}	
	}
	
	/// <summary>
	/// OnGUI can run several times a frame and rebuilds the whole console on each call; GUI.Button
	/// returns true on the call that handles the click.
	/// </summary>
	void OnGUI() {
		if (skinToActivate)
			GUI.skin = skinToActivate;
		
		if (GUI.Button (new Rect (Screen.width / 2 - 200, 0, 400, 50), gamePaused ? "Console is ON: game pause" : "Console is OFF: playing")) {
			// Returning right after the toggle skips drawing the rest of the console for this
			// event.
			resetState(!gamePaused);
			return;
		}

		if (!gamePaused)
			return;

		GUI.Label (new Rect (Screen.width / 2 - 100, Screen.height / 2 - 50, 200, 100), 
		           "PAUSE", 
		           new GUIStyle {
			fontSize = 50, 
			alignment = TextAnchor.MiddleCenter
		});

		GUI.Label(new Rect(250, 10, 200, 20), "current part: " + GamePreferences.GetInt("GF_CURRENT_PART", 0));
		GUI.Label(new Rect(250, 40, 500, 20), "current scene: " + GamePreferences.GetString("GF_CURRENT_THEME", string.Empty));

		// Each load button is hidden in its own target scene. After a load the method returns,
		// since loadScene has already closed the console.
		if (Application.loadedLevelName != scenes_enum.MainMenu.AsString() &&
		    GUI.Button(new Rect(0, 40, 200, 20), "Open main menu")) {
			openMainMenu();
			return;
		}

		if (Application.loadedLevelName != scenes_enum.MapPart1.AsString() && 
		    GUI.Button(new Rect(0, 60, 200, 20), "Open first map")) {
			openFirstMap();
			return;
		}

		if (map_episode.checkPartTwoAvailable() && 
		    Application.loadedLevelName != scenes_enum.MapPart2.AsString() && 
		    GUI.Button(new Rect(200, 60, 200, 20), "Open second map")) {
			openSecondMap();
			return;
		}

		if (GUI.Button (new Rect (0, 80, 200, 20), "Reset rewards")) {
			resetRewards();
			resetState(false);
		}


		if (GUI.Button (new Rect (200, 80, 200, 20), "Complete all")) {
			completeAllScenes();
			resetState(false);
		}

		if (GUI.Button (new Rect (200, 100, 200, 20), "Reset progress")) {
			resetProgress();
			resetState(false);
		}

		showSlider = GUI.Toggle (new Rect (0, 120, 400, 20), showSlider, "Change current theme");
		if (showSlider) {
			// The list is the theme scenes minus the part-two map, with intro_scene put first.
			List<string> themes = map_episode.themeScenes.ToList ();
			themes.Remove (scenes_enum.MapPart2.AsString ());
			themes.Insert (0, "intro_scene");

			for (int i=0; i < themes.Count; i++) {
				string theme = themes [i];
				// Two columns 220 apart, with rows 21 apart from y 150: i = 3 lands at (220, 171).
				if (GUI.Button (new Rect ((i % 2) * 220, (i / 2) * 21 + 150, 200, 20), theme)) {
					// The part comes from the list index: 0 for intro_scene, 1 for indexes 1 to
					// 14, and 2 from 15 on.
					int part = i <= 14 ? 1 : 2;
					if (i == 0)
						part = 0;
					GamePreferences.SetInt ("GF_CURRENT_PART", part);
					GamePreferences.SetString ("GF_CURRENT_THEME", theme);
					GamePreferences.Save ();
					resetState (false);
				}
			}
		}
	}

	/// <summary>
	/// Sets up the next scene with no delay and without forcing, requests the change, then closes
	/// the console.
	/// </summary>
	private void loadScene(scenes_enum sceneName) {
		scene_event_dispatcher.SetupNextSceneLoad (sceneName.AsString (), 0f, false);
		scene_event_dispatcher.RequestSceneChange ();
		resetState (false);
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
	
	/// <summary>
	/// Deletes one preference key for each reward_enum name, then saves.
	/// </summary>
	private void resetRewards() {
		foreach (string rewardName in System.Enum.GetNames(typeof(reward_enum))) {
			GamePreferences.DeleteKey(rewardName);
		}
		GamePreferences.Save ();
	}

	private void completeAllScenes() {
		changeProgress (2, map_episode.themeScenes.Last ());
	}

	private void resetProgress() {
		changeProgress (0, null);
	}

	/// <summary>
	/// Writes the same scene to both the current and the last played theme keys, then saves.
	/// </summary>
	private void changeProgress(int part, string scene) {
		GamePreferences.SetInt ("GF_CURRENT_PART", part);
		GamePreferences.SetString ("GF_CURRENT_THEME", scene);
		GamePreferences.SetString ("GF_LAST_PLAYED_THEME", scene);
		GamePreferences.Save ();
	}
	
	private void pauseAudio() {
		makeAudioPaused = true;
		StartCoroutine(makeAudioPauseCoroutine());
	}
	
	private void resumeAudio() {
		makeAudioResumed = true;
		StartCoroutine(makeAudioResumeCoroutine());
	}
	
	/// <summary>
	/// StartCoroutine runs this body up to its first yield right away, so the pause happens within
	/// the calling frame; the wait only ends the coroutine.
	/// </summary>
	private IEnumerator makeAudioPauseCoroutine() {
		if (makeAudioPaused) {
			doPauseAudio();
			visual_manager.PauseGameMessage();
			makeAudioPaused = false;
		}
		yield return new WaitForEndOfFrame();
	}

	private IEnumerator makeAudioResumeCoroutine() {
		if (makeAudioResumed) {
			doResumeAudio();
			visual_manager.UnpauseGameMessage();
			makeAudioResumed = false;
		}
		yield return new WaitForEndOfFrame();
	}
	
	private void doPauseAudio() {
		sourceTimePairs.Clear ();
		foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>()) {
			// Only sources playing at this moment are recorded, so stopped ones stay silent on
			// resume.
			if (!source.isPlaying)
				continue;
			sourceTimePairs.Add(new KeyValuePair<AudioSource, float>(source, source.time));
			source.Pause();
		}
	}
	
	private void doResumeAudio() {
		foreach (KeyValuePair<AudioSource, float> pair in sourceTimePairs) {
			// Each source goes on at once from its saved playback time.
			pair.Key.time = pair.Value;
			pair.Key.Play();
		}	
	}
}
