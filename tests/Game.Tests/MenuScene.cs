using System.Reflection;
using UnityEngine;

// What the menu and intro scenes hold: a camera, sprites that can be tapped, inspector fields.
public static class MenuScene
{
	public static Camera Camera()
	{
		var cam = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		cam.transform.position = new Vector3(0, 0, -10);
		return cam;
	}

	// A one-unit sprite at (x, y) with a box collider that fits it.
	public static GameObject Sprite(string name, float x, float y, GameObject parent = null)
	{
		var go = parent != null ? Child(name, parent) : new GameObject(name);
		go.transform.position = new Vector3(x, y, 0);
		go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("sprites/" + name);
		go.AddComponent<BoxCollider2D>();
		return go;
	}

	public static GameObject Child(string name, GameObject parent)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	public static TextMesh Text(string name, GameObject parent)
	{
		return Child(name, parent).AddComponent<TextMesh>();
	}

	// A hint button with its hint_system, as every scene with hints holds.
	public static hint_system Hints()
	{
		var hintButton = Sprite("hint_button", 7, 4).AddComponent<button>();
		return new GameObject("hint_system").AddComponent<hint_system>().With("hintButton", hintButton);
	}

	// The main menu: Play enables main_menu_play, which picks the scene to open.
	public static GameObject MainMenu()
	{
		GameObject menu = null;
		Host.Build(() =>
		{
			Camera();
			menu = new GameObject("main_menu");
			menu.AddComponent<never_sleep>();
			var play = Sprite("play_button", 0, 0, menu);
			var opener = play.AddComponent<main_menu_play>().With("openIntroIfNoPartsOpen", true).With("openPartTwoIfAvailable", true);
			opener.enabled = false;
			play.AddComponent<button>().onReleasedScript = opener;
		});
		return menu;
	}
}
