using System.Linq;
using System.Reflection;
using UnityEngine;

// Builds what the scenes of the scene-flow and episode tests hold.
static class SceneFlowScene
{
	// The scene-flow object every scene holds: dispatcher, its async loader and its handlers.
	public static GameObject Dispatcher(bool async, params System.Type[] handlers)
	{
		var go = new GameObject("scene_flow");
		var loader = go.AddComponent<async_scene_loader>();
		var list = handlers.Select(h => (scene_event_handler)go.AddComponent(h)).ToArray();
		foreach (var h in list.OfType<next_scene_load_animation_handler>())
		{
			// The loading animation prefab: two squares, one after another.
			var prefab = new GameObject("loading_animation");
			prefab.SetActive(false);
			prefab.AddComponent<scene_loading_animation>().With("prefabs", new[] { new GameObject("square") }).With("horizontalSquares", 2).With("verticalSquares", 1);
			h.With("animationPrefab", prefab);
		}
		go.AddComponent<scene_event_dispatcher>().With("useAsyncLoad", async).With("asyncLoader", loader).With("handlers", list);
		return go;
	}

	public static Camera MainCamera()
	{
		var cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.transform.position = new Vector3(0, 0, -10);
		return cam.AddComponent<Camera>();
	}

	// A tappable button at a point of the world.
	public static button Button(string name, Vector3 at, Transform parent = null)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = at;
		go.AddComponent<BoxCollider2D>();
		return go.AddComponent<button>();
	}
}
