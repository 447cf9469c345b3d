using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class WorldMapTests : SceneTest
{
	// Sets a serialized field as the scene would hold it.
	internal static void Set(object script, string field, object value)
	{
		script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(script, value);
	}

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

	// Map one as its scene holds it: 15 theme points, locked points under them, trails of two dots.
	static map_episode BuildMapOne()
	{
		map_episode map = null;
		Host.Build(() =>
		{
			new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
			var go = new GameObject("map");
			var sounds = go.AddComponent<visual_manager>();
			sounds.themeNumber = "map";
			map = go.AddComponent<map_episode>();
			Set(map, "activeThemePointsContainer", Row("point", 15, true));
			Set(map, "inactiveThemePointsContainer", Row("locked", 15, true));
			Set(map, "tracesContainer", Row("dot", 28, false));
			Set(map, "tracesNumberBetweenThemes", new int[14] { 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 });
			Set(map, "unlockingAnimated", new GameObject("unlocking"));
			Set(map, "currentThemeMarker", Marker("theme_marker"));
			Set(map, "currentMouseMarker", Marker("mouse"));
			Set(map, "gotoOtherMapButton", new GameObject("to_map_two"));
			Set(map, "firstThemeArrow", new GameObject("arrow"));
			Set(map, "visualManager", sounds);
			Set(map, "greetingsResources", new List<string> { "map_hello" });
			Set(map, "themesForResourcesKeys", new List<string> { "gf_theme3" });
			Set(map, "themesForResourcesValues", new List<string> { "map_theme3" });
			Set(map, "themesDoNotGreet", new List<string>());
		});
		return map;
	}

	[Fact]
	public void AfterThemeTwoTheMouseWalksToThemeThreeWhichOpensWhileALockedPointOpensNothing()
	{
		GamePreferences.SetInt(map_episode.PART_SETTING_STRING, 1);
		GamePreferences.SetString(map_episode.THEME_SETTING_STRING, "gf_theme3");
		GamePreferences.SetString(map_episode.LAST_PLAYED_THEME, "gf_theme2");
		GamePreferences.SetInt(map_episode.SHOW_PROGRESS_ANIMATION, 1);
		BuildMapOne();
		var points = GameObject.Find("point").transform;
		var mouse = GameObject.Find("mouse").transform;
		Host.Frame();

		Assert.Equal(0, GamePreferences.GetInt(map_episode.SHOW_PROGRESS_ANIMATION, 1));
		Assert.Equal(points.GetChild(1).position.x, mouse.position.x, 3);
		Host.RunSeconds(3);
		Assert.Equal(points.GetChild(2).position.x, mouse.position.x, 3);
		Assert.Equal(4, GameObject.Find("dot").transform.Cast<Transform>().Count(dot => dot.gameObject.activeSelf));
		Assert.Equal(new[] { true, true, true, false }, new[] { 0, 1, 2, 3 }.Select(i => points.GetChild(i).gameObject.activeSelf));
		Assert.Equal(new[] { "map_hello", "map_theme3" }, AudioSource.requests);

		Host.Click(points.GetChild(3).position);
		Host.RunFrames(2);
		Assert.Equal("", Application.loadedLevelName);
		Host.Click(points.GetChild(2).position);
		Host.RunFrames(2);
		Assert.Equal("gf_theme3", Application.loadedLevelName);
	}
}
