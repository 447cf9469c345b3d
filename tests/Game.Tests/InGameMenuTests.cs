/*
 * Builds a scene with the in-game menu wired through the scene-flow dispatcher. The tests check
 * that the menu freezes the scene while unpausable parts keep running, and that Continue restores
 * everything where it stood. They also check that Map loads the map of the part reached.
 * DebugConsoleTests reuses these helpers and positions.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class InGameMenuTests : SceneTest
{
	/// <summary>
	/// World positions of the menu button and of the menu's Continue and Map buttons, shared with
	/// other tests.
	/// </summary>
	internal static readonly Vector3 MenuButtonAt = new Vector3(5, 4), ContinueAt = new Vector3(0, 1), MapAt = new Vector3(0, 0);

	internal static GameObject Tappable(string name, Vector3 at, Transform parent = null)
	{
		var go = new GameObject(name);
		// The parent is set before the position, so at is a world position even under a parent.
		go.transform.parent = parent;
		go.transform.position = at;
		go.AddComponent<BoxCollider2D>();
		return go;
	}

	internal static AudioSource Sound(string name)
	{
		var source = new GameObject(name).AddComponent<AudioSource>();
		// A 10-second clip gives the source room to play through a test and to resume mid-clip.
		source.clip = new AudioClip { name = name, length = 10 };
		return source;
	}

	// What a scene with the in-game menu holds: the camera, the fader, and the scene-flow object with
	// the dispatcher, its loader and the menu handler; then what the test adds.
	internal static in_game_menu_handler BuildScene(Action more = null)
	{
		in_game_menu_handler menu = null;
		Host.Build(() =>
		{
			new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
			var fader = new GameObject("fader");
			fader.AddComponent<camera_follower_for_fader>();
			var screen = new GameObject("fade_screen").AddComponent<fade_screen>();
			// One fader object serves as both the menu and the reward fader prefab.
			screen.With("menuFaderPrefab", fader);
			screen.With("rewardFaderPrefab", fader);

			var flow = new GameObject("scene_flow");
			menu = flow.AddComponent<in_game_menu_handler>();
			var loader = flow.AddComponent<async_scene_loader>();
			var dispatcher = flow.AddComponent<scene_event_dispatcher>();
			dispatcher.With("useAsyncLoad", true);
			dispatcher.With("asyncLoader", loader);
			// The menu handler is the only handler the dispatcher gets.
			dispatcher.With("handlers", new scene_event_handler[] { menu });

			menu.menuButton = Tappable("menu_button", MenuButtonAt, flow.transform);
			menu.menuButton.AddComponent<button>();
			var container = new GameObject("menu");
			container.transform.parent = flow.transform;
			menu.With("menuContainer", container);
			menu.With("continueButton", Tappable("continue", ContinueAt, container.transform).GetComponent<Collider2D>());
			menu.With("mapButton", Tappable("map", MapAt, container.transform).GetComponent<Collider2D>());
			menu.With("restartButton", Tappable("restart", new Vector3(0, -1), container.transform).GetComponent<Collider2D>());
			var mainMenu = Tappable("main_menu", new Vector3(0, -2), container.transform);
			mainMenu.AddComponent<button>();
			menu.With("mainMenuButton", mainMenu.GetComponent<Collider2D>());
			menu.With("scenesWithoutMenuButton", new List<scenes_enum>());
			// The menu container is hidden only after its buttons are made, and the test's extra
			// objects come last.
			container.SetActive(false);
			if (more != null) more();
		});
		// One frame runs before the helper returns, so the scene has started before the test's
		// first input.
		Host.Frame();
		return menu;
	}

	[Fact]
	public void TheMenuButtonPausesTheSceneAndContinueResumesItWhereItWas()
	{
		rotation_script windmill = null;
		AudioSource voice = null, music = null;
		Animator turning = null, waving = null;
		var menu = BuildScene(() =>
		{
			windmill = new GameObject("windmill").AddComponent<rotation_script>();
			windmill.With("rotationPerSecond", new Vector3(0, 0, 10));
			turning = windmill.gameObject.AddComponent<Animator>();
			waving = new GameObject("guide").AddComponent<Animator>();
			// NotPausable keeps the guide's Animator enabled through the pause, unlike the
			// windmill's.
			waving.gameObject.AddComponent<NotPausable>();
			voice = Sound("voice");
			music = Sound("music");
			music.gameObject.AddComponent<BackgroundMusicController>();
		});
		voice.Play();
		BackgroundMusicController.GetInstance().Play();
		Host.RunSeconds(1);

		Host.Click(MenuButtonAt);
		// Angle and playback time are taken right after the pause. Two seconds of frames and a
		// stray tap must then leave both untouched.
		float angle = windmill.transform.eulerAngles.z, heard = voice.time;
		Host.RunSeconds(2);
		Host.Click(new Vector3(3, 0));    // the child taps beside the menu's buttons

		Assert.True(menu.IsVisible());
		Assert.NotNull(GameObject.Find("fader(Clone)"));
		Assert.Equal(angle, windmill.transform.eulerAngles.z);
		Assert.False(turning.enabled);
		Assert.True(waving.enabled);
		Assert.Equal(0, Time.timeScale);
		Assert.False(voice.isPlaying);
		Assert.Equal(heard, voice.time);
		Assert.True(music.isPlaying);
		Assert.True(menu.GetComponent<async_scene_loader>().enabled);    // INotPausable, so not paused

		Host.Click(ContinueAt);
		Assert.False(menu.IsVisible());
		Assert.Null(GameObject.Find("fader(Clone)"));
		Assert.NotEqual(angle, windmill.transform.eulerAngles.z);
		Assert.True(turning.enabled);
		Assert.Equal(1, Time.timeScale);
		Assert.True(voice.isPlaying);
		// The voice resumes within 0.1 s of where it paused, and the music, which never stopped,
		// keeps playing.
		Assert.InRange(voice.time, heard, heard + 0.1f);
		Assert.True(music.isPlaying);
	}

	[Fact]
	public void MapOpensTheMapOfThePartReached()
	{
		BuildScene();
		GamePreferences.SetInt("GF_CURRENT_PART", 2);
		// With part 2 reached and the part-two intro flag at 0, Map should open the part-two map.
		GamePreferences.SetInt("GF_WE_CAN_PLAY_PART_TWO_INTRO", 0);

		Host.Click(MenuButtonAt);
		Host.Click(MapAt);

		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "map_part_two_scene", 5));
		// Leaving through Map restores normal time.
		Assert.Equal(1, Time.timeScale);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Error"));
	}
}
