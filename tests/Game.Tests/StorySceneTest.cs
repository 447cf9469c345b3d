using System.Collections.Generic;
using UnityEngine;

// Helpers for the part 1 story scenes: objects with a sprite of a given size, the main camera,
// and a comic prefab as the scenes hold them.
public abstract class StorySceneTest : SceneTest
{
	protected static GameObject Sprite(string name, GameObject parent, float x, float y, float width = 1, float height = 1, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.position = new Vector3(x, y, 0);
		go.transform.localScale = new Vector3(width, height, 1);
		go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(name);
		go.SetActive(active);
		return go;
	}

	// A sprite the child can tap.
	protected static GameObject Tappable(string name, GameObject parent, float x, float y, bool active = true)
	{
		var go = Sprite(name, parent, x, y, 1, 1, active);
		go.AddComponent<BoxCollider2D>();
		return go;
	}

	protected static Camera MainCamera()
	{
		var cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.transform.position = new Vector3(0, 0, -10);
		return cam.AddComponent<Camera>();
	}

	protected static visual_manager Narrator(GameObject go, string theme)
	{
		var narrator = go.AddComponent<visual_manager>();
		narrator.themeNumber = theme;
		return narrator;
	}

	// The reward system of RewardsTests (its camera and scene flow with it); gives the star counter.
	protected static TextMesh RewardSystem()
	{
		TextMesh counter;
		RewardsTests.BuildRewardScene(reward_enum.None, out counter, out _);
		return counter;
	}

	// The hint system with its button (hidden until hints are set) and one hint that the scene's lists hold.
	protected static List<AbstractHint> HintSystem(out GameObject hintButton)
	{
		var hints = new GameObject("hints");
		hintButton = Tappable("hint_button", hints, 8, 4, false);
		hintButton.AddComponent<Animator>();
		hints.AddComponent<hint_system>().With("hintButton", hintButton.AddComponent<button>());
		var hint = hints.AddComponent<hint_empty>();
		hint.enabled = false;
		return new List<AbstractHint> { hint };
	}

	// The scene's script beside its narrator, the hint system, and an inactive holder whose children are prefabs.
	protected static T SceneScript<T>(string theme, out List<AbstractHint> hints, out GameObject prefabs) where T : Component
	{
		hints = HintSystem(out _);
		prefabs = new GameObject("prefabs");
		prefabs.SetActive(false);
		var go = new GameObject("scene_processor");
		Narrator(go, theme);
		return go.AddComponent<T>();
	}

	// An inactive comic prefab; each page shows one picture that plays the given narration.
	protected static GameObject Comic(string name, params string[] pageSounds)
	{
		var comic = new GameObject(name);
		comic.SetActive(false);
		comic.AddComponent<comics>().enabled = false;
		foreach (var sound in pageSounds)
		{
			var page = new GameObject("page");
			page.transform.parent = comic.transform;
			page.AddComponent<comics_page>();
			Sprite("picture", page, 0, 0, 1, 1, false).AddComponent<comics_picture>().soundId = sound;
			page.SetActive(false);
		}
		return comic;
	}
}
