using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// What every story scene holds beside its own scripts: the main camera, the hint system with its
// button, the rewards system with three coins, an inactive holder of prefabs and the scene object
// with its narrator; and what a test reads back from the scene flow.
public static class StorySceneParts
{
	public static GameObject HintButton;

	public static visual_manager AddCommonParts(string theme, out GameObject prefabs)
	{
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().orthographicSize = 5;
		// The hint button stands apart from the scene and shows once a scene sets its hints.
		HintButton = Sprite("hint_button", new Vector3(-100, 100, 0), 1);
		new GameObject("hints").AddComponent<hint_system>().With("hintButton", HintButton.AddComponent<button>());
		HintButton.SetActive(false);
		var system = new GameObject("rewards_system");
		var coins = new List<GameObject>();
		for (int i = 0; i < 3; i++)
		{
			var coin = new GameObject("coin" + i);
			coin.transform.parent = system.transform;
			var mover = coin.AddComponent<object_movement_script>();
			mover.moveDuration = 0.2f;
			coin.AddComponent<appearance_of_game_object_on_scene_by_shot>().movementScript = mover;
			coin.AddComponent<disappearance_of_game_object_from_scene_by_shot>().movementScript = mover;
			coin.AddComponent<Animator>();
			var fireworks = new GameObject("fireworks");
			fireworks.transform.parent = coin.transform;
			fireworks.AddComponent<fireworks_via_animation>().With("animator", fireworks.AddComponent<Animator>());
			coin.AddComponent<reward_object>().With("fireworks", fireworks);
			coin.SetActive(false);
			coins.Add(coin);
		}
		system.AddComponent<rewards_system>().With("panelRewards", new GameObject("panel_rewards")).With("panelRewardsIconStar", new GameObject("star"))
			.With("panelRewardsPositionsRelativelyToScreen", new List<PositionRelativelyToScreen>()).With("rewardObjects", coins)
			.With("targetScaleOfRewardObjectsAfterTheyHaveAppeared", Vector2.one).With("targetScaleOfRewardObjectsAfterTheyHaveDisappeared", Vector2.one)
			.With("gameObjectsWhichShouldBeDisabledDuringRewarding", new List<GameObject>());
		prefabs = new GameObject("prefabs");
		prefabs.SetActive(false);
		var narrator = new GameObject("scene_processor").AddComponent<visual_manager>();
		narrator.themeNumber = theme;
		return narrator;
	}

	// The scene name that the scene asked to go to next, before a theme start is turned to its map.
	public static string NextScene()
	{
		return (string)typeof(scene_event_dispatcher).GetField("nextSceneRequestedOriginalName", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
	}

	// A plain object with a sprite of the given size, a tag and, unless told not to, a box collider to touch.
	public static GameObject Sprite(string name, Vector3 position, float size, string tag = "Untagged", bool touchable = true)
	{
		var go = new GameObject(name) { tag = tag };
		go.transform.position = position;
		go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("square");
		go.transform.localScale = new Vector3(size, size, 1);
		if (touchable) go.AddComponent<BoxCollider2D>();
		return go;
	}

	// A prefab kept under the inactive holder: a sprite, touchable unless told not to, that an animator highlights.
	public static GameObject Prefab(GameObject prefabs, string name, string tag = "Untagged", bool touchable = true)
	{
		var go = Sprite(name, Vector3.zero, 1, tag, touchable);
		go.transform.parent = prefabs.transform;
		go.AddComponent<highlight_via_animator>();
		go.AddComponent<Animator>();
		return go;
	}

	// A comic prefab with no pages: it is over as soon as it starts.
	public static GameObject Comic(GameObject prefabs)
	{
		var comic = new GameObject("comic");
		comic.transform.parent = prefabs.transform;
		comic.AddComponent<comics>().enabled = false;
		return comic;
	}

	// Whether the highlight of a touchable object is on.
	public static bool Highlighted(GameObject go) { return go.GetComponent<highlight_via_animator>().IsGameObjectHighlighted(); }
}
