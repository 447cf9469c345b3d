/*
 * Builds the world map in code and checks what map_episode does under given stored preferences. It
 * checks where the mouse marker starts and walks, which points and trail dots are shown, what is
 * spoken, and which clicks load a level. It also covers how part two's intro and the two maps lead
 * to each other. Preferences are set before Build or a scene load and decide the map's first
 * frame. BuildMap is registered as the builder of both map scenes, so every load of either scene
 * rebuilds a fresh map.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class WorldMapTests : SceneTest
{
	/// <summary>
	/// Children are named name plus index and spaced 0.8 apart from x -6, so child 14 is at x 5.2;
	/// clickable rows get a 0.5 collider so clicks can hit a point.
	/// </summary>
	static GameObject Row(string name, int count, bool clickable)
	{
		var row = new GameObject(name);
		for (int i = 0; i < count; i++)
		{
			var point = new GameObject(name + i);
			point.transform.SetParent(row.transform, false);
			point.transform.position = new Vector3(-6 + 0.8f * i, 0, 0);
			if (clickable) point.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
		}
		return row;
	}

	static GameObject Marker(string name)
	{
		var marker = new GameObject(name);
		marker.AddComponent<SpriteRenderer>();
		return marker;
	}

	// A map as its scene holds it: its theme points (15 on map one, 23 on map two), locked points
	// under them, trails of two dots, and the button to the other map.
	static void BuildMap(bool second)
	{
		int count = second ? 23 : 15;
		// The MainCamera tag lets Camera.main find it; only map two gets the adjuster whose y
		// offset the part-two test checks.
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		if (second) camera.AddComponent<map_two_camera_adjust>();
		var go = new GameObject("map");
		var sounds = go.AddComponent<visual_manager>();
		sounds.themeNumber = "map";
		sounds.partNumber = second ? 2 : 1;
		var map = go.AddComponent<map_episode>();
		var toOtherMap = new GameObject("to_other_map");
		toOtherMap.transform.position = new Vector3(5, 3, 0);
		toOtherMap.AddComponent<BoxCollider2D>();
		// goto_other_map stays disabled and is reached through the button's onReleasedScript.
		var other = toOtherMap.AddComponent<goto_other_map>();
		other.enabled = false;
		toOtherMap.AddComponent<button>().onReleasedScript = other;
		map.With("weWorkWithSecondMap", second);
		// Active and locked points share positions, so a click on a point's position can hit both
		// colliders.
		map.With("activeThemePointsContainer", Row("point", count, true));
		map.With("inactiveThemePointsContainer", Row("locked", count, true));
		// Two dots per gap and count - 1 gaps give 2 * count - 2 dots, which is 28 on map one.
		map.With("tracesContainer", Row("dot", 2 * count - 2, false));
		map.With("tracesNumberBetweenThemes", Enumerable.Repeat(2, count - 1).ToArray());
		map.With("unlockingAnimated", new GameObject("unlocking"));
		map.With("currentThemeMarker", Marker("theme_marker"));
		map.With("currentMouseMarker", Marker("mouse"));
		map.With("gotoOtherMapButton", toOtherMap);
		map.With("firstThemeArrow", new GameObject("arrow"));
		map.With("visualManager", sounds);
		map.With("greetingsResources", new List<string> { "map_hello" });
		// Only gf_theme3 has a spoken theme resource, and this is what the first test expects
		// after "map_hello".
		map.With("themesForResourcesKeys", new List<string> { "gf_theme3" });
		map.With("themesForResourcesValues", new List<string> { "map_theme3" });
		map.With("themesDoNotGreet", new List<string>());
	}

	[Fact]
	public void AfterThemeTwoTheMouseWalksToThemeThreeWhichOpensWhileALockedPointOpensNothing()
	{
		// With theme three current, theme two last played and the animation flag set, the mouse is
		// expected to walk from point 1 to point 2.
		GamePreferences.SetInt(map_episode.PART_SETTING_STRING, 1);
		GamePreferences.SetString(map_episode.THEME_SETTING_STRING, "gf_theme3");
		GamePreferences.SetString(map_episode.LAST_PLAYED_THEME, "gf_theme2");
		GamePreferences.SetInt(map_episode.SHOW_PROGRESS_ANIMATION, 1);
		Host.Build(() => BuildMap(false));
		var points = GameObject.Find("point").transform;
		var mouse = GameObject.Find("mouse").transform;
		Host.Frame();

		// The animation flag should be consumed on the first frame, so it reads 0.
		Assert.Equal(0, GamePreferences.GetInt(map_episode.SHOW_PROGRESS_ANIMATION, 1));
		Assert.Equal(points.GetChild(1).position.x, mouse.position.x, 3);
		Host.RunSeconds(3);
		Assert.Equal(points.GetChild(2).position.x, mouse.position.x, 3);
		// Four active dots are the two-dot trails between points 0–1 and 1–2.
		Assert.Equal(4, GameObject.Find("dot").transform.Cast<Transform>().Count(dot => dot.gameObject.activeSelf));
		Assert.Equal(new[] { true, true, true, false }, new[] { 0, 1, 2, 3 }.Select(i => points.GetChild(i).gameObject.activeSelf));
		Assert.Equal(new[] { "map_hello", "map_theme3" }, AudioSource.requests);

		// Point 3 is hidden, so clicking there should load nothing, while point 2 loads gf_theme3.
		Host.Click(points.GetChild(3).position);
		Host.RunFrames(2);
		Assert.Equal("", Application.loadedLevelName);
		Host.Click(points.GetChild(2).position);
		Host.RunFrames(2);
		Assert.Equal("gf_theme3", Application.loadedLevelName);
	}

	[Fact]
	public void PartTwosIntroOpensFromMapOneOnceThenTheMapsLeadToEachOther()
	{
		GamePreferences.SetInt(map_episode.PART_SETTING_STRING, 2);
		GamePreferences.SetString(map_episode.THEME_SETTING_STRING, "gf_p2_theme0");
		// Loading either map name runs BuildMap, so each switch below gets a fresh map.
		Host.RegisterScene("map_part_one_scene", () => BuildMap(false));
		Host.RegisterScene("map_part_two_scene", () => BuildMap(true));
		Host.Build(() =>
		{
			var flow = new GameObject("scene_flow");
			flow.AddComponent<check_part_two_intro_played>();
			flow.AddComponent<update_game_progress_handler>();
			var dispatcher = flow.AddComponent<scene_event_dispatcher>();
			dispatcher.With("useAsyncLoad", true);
			dispatcher.With("asyncLoader", flow.AddComponent<async_scene_loader>());
			dispatcher.With("handlers", flow.GetComponents<scene_event_handler>());
		});
		Application.LoadLevel("map_part_one_scene");
		Host.RunSeconds(2);

		// GameObject.Find returns only active objects, so in part two map one is expected to hide
		// or lack the other-map button.
		Assert.False(GameObject.Find("to_other_map"));
		Host.Click(GameObject.Find("point14").transform.position);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "gf_p2_theme0", 5));
		Host.RunSeconds(1);
		// A request for part two's first cut is expected to lead to map two instead, with the
		// intro flag cleared.
		scene_event_dispatcher.SetupNextSceneLoad("gf_p2_theme1a_cut1");
		scene_event_dispatcher.RequestSceneChange();
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "map_part_two_scene", 5));
		Assert.Equal(0, GamePreferences.GetInt(map_episode.WE_CAN_PLAY_PART_TWO_INTRO, 1));

		var points = GameObject.Find("point").transform;
		var mouse = GameObject.Find("mouse").transform;
		Host.Frame();
		// On map two the mouse starts on hidden point 0 and walks to point 1.
		Assert.Equal(points.GetChild(0).position.x, mouse.position.x, 3);
		Assert.False(points.GetChild(0).gameObject.activeSelf);
		Assert.Equal(-0.208f, Camera.main.transform.position.y, 2);
		Host.RunSeconds(3);
		Assert.Equal(points.GetChild(1).position.x, mouse.position.x, 3);

		Host.Click(GameObject.Find("to_other_map").transform.position);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "map_part_one_scene", 5));
		Host.RunSeconds(2);
		// Back on map one, point 14 is hidden now that the intro has played, and the other-map
		// button is active.
		Assert.False(GameObject.Find("point14"));
		Assert.True(GameObject.Find("to_other_map"));
	}

	[Fact]
	public void OnTheFirstVisitTheMapFillsTheProgressAndPointsTheChildAtThemeOne()
	{
		// The signal object marks a first run, and the map is expected to remove it.
		Host.Build(() =>
		{
			BuildMap(false);
			new GameObject("signal_first_map_run");
		});
		Host.RunSeconds(2);

		Assert.False(GameObject.Find("signal_first_map_run"));
		Assert.True(GameObject.Find("arrow"));
		// A first run should store part 1 and gf_theme1 as both the current theme and its first
		// scene, speak only "hint_p1map1", and leave point 1 hidden.
		Assert.Equal(new[] { "hint_p1map1" }, AudioSource.requests);
		Assert.Equal(1, GamePreferences.GetInt(map_episode.PART_SETTING_STRING, 0));
		Assert.Equal("gf_theme1", GamePreferences.GetString(map_episode.THEME_SETTING_STRING, ""));
		Assert.Equal("gf_theme1", GamePreferences.GetString(map_episode.PLAYING_THEME_FIRST_SCENE, ""));
		Assert.False(GameObject.Find("point1"));
		Host.Click(GameObject.Find("point0").transform.position);
		Host.RunFrames(2);
		Assert.Equal("gf_theme1", Application.loadedLevelName);
	}
}
