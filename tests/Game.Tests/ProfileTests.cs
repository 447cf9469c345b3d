/*
 * Drives children's profiles through the game's menus. The first test takes Play from the main
 * menu to the intro scene when no child exists yet and fills in the intro. The other tests open
 * the profiles menu, built on top of the main menu, to add, choose and delete children. Input is
 * given as clicks at object positions and as text typed into native_keyboard, finished by setting
 * its Done flag. Results are read back from GamePreferences, from the name texts of the five rows
 * and from the level that Play loads.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static MenuScene;

public class ProfileTests : SceneTest
{
	// The main menu with its profiles button, the profiles menu and the form that adds a child.
	static void BuildMenuWithProfiles()
	{
		// MainMenu builds in its own Host.Build and returns its root, which this second build then
		// extends.
		var menu = MainMenu();
		Host.Build(() =>
		{
			var profiles = new GameObject("profiles");
			var form = new GameObject("add_user");
			var confirm = new GameObject("confirm");
			// Five tappable rows run from y = 3 down to y = -1; they are the first children of
			// profiles, so row i is GetChild(i), which Listed relies on.
			var rows = Enumerable.Range(0, 5).Select(i => Sprite("row" + i, -2, 3 - i, profiles)).ToArray();
			// Makes one child of the given name per row, in row order, so index i of every array
			// belongs to row i.
			GameObject[] Part(string name) { return rows.Select(row => Child(name, row)).ToArray(); }
			var names = Part("name");
			var ages = Part("age");
			var icons = Part("icon");
			foreach (var g in names.Concat(ages)) g.AddComponent<TextMesh>();
			foreach (var g in icons) g.AddComponent<SpriteRenderer>();
			var closer = new GameObject("close_profiles").AddComponent<close_profiles>().With("targetToDeactivate", profiles).With("whatToActivateAlso", new[] { menu });
			closer.enabled = false;
			profiles.AddComponent<profile_choice_menu>().With("nameTexts", names).With("ageTexts", ages).With("iconObjects", icons)
				.With("highInput", Part("highlight")).With("createNewMeshes", Part("create_new").Select(g => g.AddComponent<TextMesh>()).ToArray())
				.With("inputColliders", rows.Select(row => row.GetComponent<Collider2D>()).ToArray())
				.With("deleteButton", Sprite("delete", 4, -3, profiles).GetComponent<Collider2D>()).With("changeButton", Sprite("change", 6, -3, profiles).GetComponent<Collider2D>())
				.With("closeScriptObject", closer.gameObject).With("boySprite", Resources.Load<Sprite>("sprites/boy")).With("girlSprite", Resources.Load<Sprite>("sprites/girl"))
				.With("confirmationMenu", confirm).With("createUserMenu", form).With("menusForIgnoreEvents", new[] { confirm, form })
				.With("yesConfirm", Sprite("yes", -1, -4, confirm).AddComponent<button>()).With("noConfirm", Sprite("no", 1, -4, confirm).AddComponent<button>());
			var open = Sprite("profiles_button", -6, 4, menu);
			open.AddComponent<button>();
			// The profiles button carries two handlers: one shows the profiles menu and the other
			// hides the main menu.
			open.AddComponent<set_active_button_handler>().With("target", profiles).With("active", true);
			open.AddComponent<set_active_button_handler>().With("target", menu).With("active", false);

			var letters = Child("letters", form).AddComponent<native_keyboard>();
			letters.capitalizeFirst = true;
			form.AddComponent<add_user_menu>().With("boy", new GameObject("boy_on")).With("girl", new GameObject("girl_on"))
				.With("activeName", new GameObject("name_on")).With("activeAge", new GameObject("age_on")).With("previousMenu", profiles)
				.With("saveButton", Sprite("save", 4, -4, form).GetComponent<Collider2D>()).With("closeButton", Sprite("close", 6, 4, form).GetComponent<Collider2D>())
				.With("nameField", Sprite("name_field", 0, 2, form).GetComponent<Collider2D>()).With("ageField", Sprite("age_field", 0, 0, form).GetComponent<Collider2D>())
				.With("boyInactive", Sprite("boy", -3, -2, form).GetComponent<Collider2D>()).With("girlInactive", Sprite("girl", 3, -2, form).GetComponent<Collider2D>())
				.With("nameText", Text("name_text", form)).With("ageText", Text("age_text", form))
				.With("nameInput", letters).With("ageInput", Child("digits", form).AddComponent<native_keyboard>())
				.With("menusForIgnoreEvents", new GameObject[0]);
			// The three menus are hidden only after they are wired; the profiles button brings the
			// list up.
			foreach (var g in new[] { profiles, form, confirm }) g.SetActive(false);
		});
	}

	static string[] Listed()
	{
		// GameObject.Find returns only active objects, so this works only while the profiles menu
		// is showing; unused rows, with empty names, are left out.
		return Enumerable.Range(0, 5).Select(i => GameObject.Find("profiles").transform.GetChild(i).Find("name").GetComponent<TextMesh>().text).Where(name => name != "").ToArray();
	}

	// The intro scene as it asks a first child who they are.
	static intro_girl_boy BuildIntro()
	{
		intro_girl_boy intro = null;
		Host.Build(() =>
		{
			Camera();
			Hints();
			var scene = new GameObject("scene");
			scene.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("sprites/intro");
			scene.transform.localScale = new Vector3(16, 9, 1);
			var go = new GameObject("intro");
			go.AddComponent<native_keyboard>().capitalizeFirst = true;
			var voice = go.AddComponent<visual_manager>();
			voice.themeNumber = "0";
			intro = go.AddComponent<intro_girl_boy>();
			intro.sceneObject = scene;
			intro.doorScene = new GameObject("door");
			intro.skyScene = new GameObject("sky");
			intro.queryObject = new GameObject("query");
			intro.boyObject = Sprite("boy", -3, 0);
			intro.girlObject = Sprite("girl", 3, 0);
			intro.boyCrown = new GameObject("boy_crown");
			intro.girlCrown = new GameObject("girl_crown");
			intro.boyActivated = new GameObject("boy_on");
			intro.girlActivated = new GameObject("girl_on");
			intro.nameBox = Sprite("name_box", 0, 2);
			intro.ageBox = Sprite("age_box", 0, -2);
			intro.girlBoyArrow = new GameObject("girl_boy_arrow");
			intro.nameArrow = new GameObject("name_arrow");
			intro.ageArrow = new GameObject("age_arrow");
			intro.continueArrow = Sprite("continue_arrow", 5, -4);
			intro.nameText = Text("name", go);
			intro.ageText = Text("age", go);
			intro.lastnameText = Text("lastname", go);
			var hint = new GameObject("hint").AddComponent<hint_empty>();
			hint.enabled = false;
			var hints = new System.Collections.Generic.List<AbstractHint> { hint };
			// One disabled hint_empty serves as the sex, name and age hint list.
			intro.With("sexInputHints", hints).With("nameInputHints", hints).With("ageInputHints", hints);
			intro.With("restartSceneButton", Sprite("restart", 0, 0));
		});
		return intro;
	}

	// Taps the box, types into the phone's keyboard that opens, and presses its Done key.
	static void Answer(native_keyboard keyboard, GameObject box, string text)
	{
		Host.Click(box.transform.position);
		Host.Type(text);
		Host.Frame();
		keyboard.activeKeyboard().done = true;
		Host.RunFrames(2);
	}

	static Vector3 At(string name) { return GameObject.Find(name).transform.position; }

	[Fact]
	public void PlayTakesAFirstChildToTheIntroWhichRefusesAnEmptyNameAndSavesTheProfile()
	{
		MainMenu();
		Host.RegisterScene("intro_scene", () => BuildIntro());
		// Play sits at the origin; with no child yet, the opener loads the intro scene within 1 s.
		Host.Click(Vector3.zero);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "intro_scene", 1));

		var intro = Object.FindObjectOfType<intro_girl_boy>();
		var keyboard = intro.GetComponent<native_keyboard>();
		Host.RunSeconds(2);
		Host.Click(intro.girlObject.transform.position);
		Assert.True(intro.girlActivated.activeSelf);

		Host.RunSeconds(2);
		// An empty name is refused, and the your_name clip is heard a second time.
		Answer(keyboard, intro.nameBox, "");
		Host.RunSeconds(2);
		Assert.Equal(2, AudioSource.requests.Count(clip => clip == "your_name"));
		Answer(keyboard, intro.nameBox, "anna");
		// The typed "anna" shows as "Anna", because the keyboard capitalizes the first letter.
		Assert.Equal("Anna", intro.nameText.text);

		Host.RunSeconds(2);
		Answer(keyboard, intro.ageBox, "5");
		Host.RunSeconds(1);
		// Nothing is saved until the continue arrow is tapped.
		Assert.Empty(GamePreferences.GetUsersList());
		Host.Click(intro.continueArrow.transform.position);

		var child = GamePreferences.GetUsersList().Single();
		// Choosing the girl saves boy as false, and the age is stored as the number 5.
		Assert.Equal(new object[] { "Anna", 5, false }, new object[] { child.firstname, child.age, child.boy });
		Assert.Equal(child.id, GamePreferences.GetCurrentID());
	}

	[Fact]
	public void TwoChildrenAreAddedThroughTheFormWhichKeepsItsSaveShutUntilAllIsFilledIn()
	{
		BuildMenuWithProfiles();
		Host.Click(At("profiles_button"));
		Host.Click(At("row0"));
		var keyboards = Object.FindObjectsOfType<native_keyboard>();
		Answer(keyboards[0], GameObject.Find("name_field"), "anna");
		// Save is refused while sex and age are still missing.
		Host.Click(At("save"));
		Assert.Empty(GamePreferences.GetUsersList());
		Assert.True(GameObject.Find("add_user").activeSelf);

		Host.Click(At("girl"));
		Answer(keyboards[1], GameObject.Find("age_field"), "5");
		Host.Click(At("save"));
		Assert.Equal(new[] { "Anna" }, Listed());

		Host.Click(At("row1"));
		// The second child is filled in as name, then age, then sex, the reverse of the first; the
		// typed "BEN" is listed as "Ben".
		Answer(keyboards[0], GameObject.Find("name_field"), "BEN");
		Answer(keyboards[1], GameObject.Find("age_field"), "6");
		Host.Click(At("boy"));
		Host.Click(At("save"));
		Assert.Equal(new[] { "Anna", "Ben" }, Listed());
		Assert.Equal(new[] { false, true }, GamePreferences.GetUsersList().Select(user => user.boy));
		// The row after the two children offers "<Create New>".
		Assert.Equal("<Create New>", GameObject.Find("row2").transform.Find("create_new").GetComponent<TextMesh>().text);
	}

	// Two children, the first with part 2 open and the second in part 1; the first one is chosen.
	static int[] TwoChildren()
	{
		// ChangeProgress applies to the current child, so Ben is made current before part 1 is
		// set, and Anna is made current again at the end.
		int anna = GamePreferences.AddUser(new GamePreferences.UserInfo { firstname = "Anna", age = 5 });
		GameService.ChangeProgress(2, null);
		int ben = GamePreferences.AddUser(new GamePreferences.UserInfo { firstname = "Ben", age = 6, boy = true });
		GamePreferences.SetUser(ben);
		GameService.ChangeProgress(1, null);
		GamePreferences.SetUser(anna);
		// Registered so that LoadLevel builds the menu; the profiles menu is opened before this
		// returns.
		Host.RegisterScene("main_menu_scene", BuildMenuWithProfiles);
		Application.LoadLevel("main_menu_scene");
		Host.Frame();
		Host.Click(At("profiles_button"));
		return new[] { anna, ben };
	}

	[Fact]
	public void ChoosingAChildShowsThemChosenAndPlayOpensTheirOwnMap()
	{
		int ben = TwoChildren()[1];
		// Anna, the current child, is highlighted in row 0.
		Assert.True(GameObject.Find("row0").transform.Find("highlight").gameObject.activeSelf);
		// Tapping the empty row 4 first does not stop row 1 from being chosen.
		Host.Click(At("row4"));
		Host.Click(At("row1"));
		Host.Click(At("change"));
		Assert.Equal(ben, GamePreferences.GetCurrentID());
		Assert.True(GameObject.Find("main_menu").activeSelf);
		// Ben is in part 1, so Play loads the part-one map; Anna, in part 2, gets the part-two map
		// further down.
		Host.Click(At("play_button"));
		Host.Frame();
		Assert.Equal("map_part_one_scene", Application.loadedLevelName);

		Application.LoadLevel("main_menu_scene");
		Host.Frame();
		Host.Click(At("profiles_button"));
		Assert.Equal("Ben", GameObject.Find("row1").transform.Find("name").GetComponent<TextMesh>().text);
		// The choice of Ben is still shown after the menu is reloaded.
		Assert.True(GameObject.Find("row1").transform.Find("highlight").gameObject.activeSelf);
		Host.Click(At("row0"));
		Host.Click(At("change"));
		Host.Click(At("play_button"));
		Host.Frame();
		Assert.Equal("map_part_two_scene", Application.loadedLevelName);
	}

	[Fact]
	public void DeletingAChildAsksFirstAndOnlyYesRemovesThem()
	{
		TwoChildren();
		Host.Click(At("row1"));
		Host.Click(At("delete"));
		// No leaves both children listed, and the second delete shows the confirm menu again.
		Host.Click(At("no"));
		Assert.Equal(new[] { "Anna", "Ben" }, Listed());

		Host.Click(At("delete"));
		Assert.True(GameObject.Find("confirm").activeSelf);
		Host.Click(At("yes"));
		Assert.Equal(new[] { "Anna" }, Listed());
		// Here the remaining children are found by filtering on the deleted flag.
		Assert.Equal(new[] { "Anna" }, GamePreferences.GetUsersList().Where(user => !user.deleted).Select(user => user.firstname));
	}
}
