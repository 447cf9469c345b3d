using System.Collections.Generic;
using Xunit;
using UnityEngine;

// What a part-1 story scene holds beside its own scripts: the camera, the rewards system and the
// scene flow (as RewardsTests builds them), the hint button, and the narrator "scene_processor".
public abstract class StoryScene : SceneTest
{
	protected visual_manager narrator;

	protected GameObject BuildStory(string theme, System.Action<GameObject> scene)
	{
		GameObject processor = null;
		Host.Build(() =>
		{
			TextMesh counter;
			List<GameObject> coins;
			RewardsTests.BuildRewardScene(reward_enum.None, out counter, out coins);
			// A third coin, for the games that pay three.
			coins.Add((GameObject)Object.Instantiate(coins[0]));
			coins[2].transform.parent = coins[0].transform.parent;
			var hint = new GameObject("hint_button");
			hint.transform.position = new Vector3(100, 100, 0);
			hint.AddComponent<BoxCollider2D>();
			hint.AddComponent<hint_system>().With("hintButton", hint.AddComponent<button>());
			processor = new GameObject("scene_processor");
			narrator = processor.AddComponent<visual_manager>();
			narrator.themeNumber = theme;
			scene(processor);
		});
		return processor;
	}

	protected static GameObject Put(string name, float x, float y, GameObject parent = null)
	{
		var go = new GameObject(name);
		go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(name);
		go.transform.position = new Vector3(x, y, 0);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	protected static GameObject Hidden(string name, float x, float y, GameObject parent = null)
	{
		var go = Put(name, x, y, parent);
		go.SetActive(false);
		return go;
	}

	protected static GameObject Tappable(string name, float x, float y, GameObject parent = null)
	{
		var go = Put(name, x, y, parent);
		go.AddComponent<BoxCollider2D>();
		return go;
	}

	// A sound hint, off until the hint system turns it on.
	protected sound_hint Hint(GameObject processor, string sound)
	{
		var hint = processor.AddComponent<sound_hint>().With("visualManager", narrator).With("sound", sound);
		hint.enabled = false;
		return hint;
	}

	// Runs the scene until it asks for the narration id.
	protected static void Ask(string id) { Assert.True(Host.RunUntil(() => AudioSource.requests.Contains(id), 30), id); }

	// A comic with no pages: it ends as soon as it is played.
	protected static GameObject Comic()
	{
		var comic = new GameObject("comic");
		comic.SetActive(false);
		comic.AddComponent<comics>();
		return comic;
	}

	// The scene that the story asked for, once its request has loaded the next scene (or its map).
	protected static string NextScene()
	{
		return Application.loadedLevelName == "" ? null : StorySceneParts.NextScene();
	}
}
