/*
 * Drives the intro scene end to end in the test host. The build step wires every field of
 * move_camera_intro and intro_girl_boy onto simple sprites. The test then clicks the screen and
 * waits for the camera component to hand over to the profile component. It follows the profile
 * steps in order: the boy-or-girl choice held back by the hint tutorial, then name, age and the
 * continue arrow, checking audio requests, activation flags and the saved user. Each wait goes
 * through Host.RunUntil with a limit, so a stalled step fails its assert instead of hanging.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The intro scene, from the logo carried over from the main menu to the request of theme 1.
public class IntroTests : StorySceneTest
{
	[Fact]
	public void TheChildTapsTheLogoWatchesTheCastleMakesAProfileAndIsSentToMapOne()
	{
		// Declared outside the Build lambda so the assertions after building can reach objects
		// made inside it; they stay null until Build runs the lambda.
		move_camera_intro intro = null;
		intro_girl_boy profile = null;
		GameObject logo = null, hintButton = null, boy = null, nameBox = null, ageBox = null, go = null, dreaming = null;
		TextMesh nameText = null;
		// Both circle clouds are kept so the test can check, after the camera run, that every one
		// of them was switched off.
		var clouds = new List<move_circle_cloud_intro>();
		Host.Build(() =>
		{
			MainCamera();
			var skyScene = new GameObject("sky_scene");
			var sky = Sprite("sky", skyScene, 0, 0, 20, 10);
			// Left disabled at build time, so its Update does not run until scene code enables it.
			skyScene.AddComponent<disappear_object>().enabled = false;
			// The main menu's logo flies on into the intro; the intro's own logo gives way to it.
			logo = Sprite("logo_main_menu", null, 0, 0, 4, 2);
			logo.AddComponent<SpringJoint>();
			logo.AddComponent<Rigidbody>();
			// The speed is set on the component before it is disabled; the later check that the
			// logo ends left of x = -12 holds only if something enables it and it runs.
			logo.AddComponent<move_logo_intro>().moveSpeedInMetersInSeconds = 40;
			logo.GetComponent<move_logo_intro>().enabled = false;
			new GameObject("logo").AddComponent<spring_logo>().With("logoToSpring", logo);
			var ownLogo = Sprite("logo_intro", skyScene, 0, 0, 4, 2);
			ownLogo.AddComponent<move_logo_intro>();
			foreach (float x in new[] { -3f, 3f })
			{
				var cloud = Sprite("circle_cloud", skyScene, x, 2, 2, 1).AddComponent<move_circle_cloud_intro>();
				cloud.skyObject = sky;
				cloud.moveSpeedInMetersInScreen = 20;
				clouds.Add(cloud);
			}
			var simple = Sprite("cloud", skyScene, 0, 3, 2, 1).AddComponent<move_simple_cloud_intro>();
			simple.skyObject = sky;
			simple.moveSpeedInMetersInSecond = 5;
			// The door and inside sprites are later read by move_camera_intro and intro_girl_boy
			// through their fields, not by the test.
			var doorScene = Sprite("doors", null, 0, 0, 10, 6, false);
			doorScene.AddComponent<appear_object>().duration = 0.3f;
			doorScene.GetComponent<appear_object>().enabled = false;
			var inside = Sprite("inside", null, 0, 0, 10, 6, false);
			inside.AddComponent<disappear_object>().duration = 0.2f;
			inside.GetComponent<disappear_object>().enabled = false;
			var knight = Sprite("knight", inside, 0, 0);
			knight.AddComponent<Animator>().enabled = false;
			var crown = Sprite("mouse_crown", null, 0, 0, 1, 1, false);
			crown.AddComponent<Animator>().enabled = false;
			crown.AddComponent<disappear_object>().enabled = false;
			var crownFinal = Sprite("mouse_crown_final", null, 0, 0, 1, 1, false);
			crownFinal.AddComponent<appear_object>().duration = 0.1f;
			crownFinal.GetComponent<appear_object>().enabled = false;

			// The profile scene: boy and girl, name and age boxes, the arrows and the restart button.
			var scene = new GameObject("intro_scene");
			// The profile scene starts inactive, so its tappables can take no clicks until scene
			// code activates it.
			scene.SetActive(false);
			Sprite("background", scene, 0, 0, 20, 10);
			boy = Tappable("boy", scene, -3, 0);
			nameBox = Tappable("name_box", scene, 3, 1);
			ageBox = Tappable("age_box", scene, 3, -1);
			// Made in the order name, lastname, age, so texts[0] is the name field that the last
			// assertion reads.
			var texts = new[] { "name", "lastname", "age" }.Select(n => new GameObject(n).AddComponent<TextMesh>()).ToArray();
			nameText = texts[0];
			// The same hint list goes to all three input hint slots below; the button comes back
			// through out for the tutorial clicks.
			var hintList = HintSystem(out hintButton);

			go = new GameObject("scene_processor");
			var narrator = Narrator(go, "0");
			var tutorial = new GameObject("tutorial").AddComponent<p1t0_tutorial>().With("visualManager", narrator);
			tutorial.enabled = false;
			dreaming = Comic("dreaming", "dreaming");
			intro = go.AddComponent<move_camera_intro>();
			intro.skyScene = skyScene; intro.skyObject = sky; intro.movingLogoObject = ownLogo;
			intro.backhills = Sprite("backhills", null, 0, -20, 20, 10);
			intro.doorScene = doorScene; intro.insideObject = inside; intro.knightObjects = new[] { knight };
			intro.doorLeft = Sprite("door_left", doorScene, -1, 0); intro.doorRight = Sprite("door_right", doorScene, 1, 0);
			intro.mouseCrown = crown; intro.mouseCrownFinal = crownFinal;
			intro.comicsOnThronePrefab = Comic("throne");
			// Durations of a few tenths of a second keep the camera, door and crown steps short,
			// so the first ten-second RunUntil can see profile.enabled.
			intro.moveDownSpeedFactor = 30; intro.delayBeforeZoomDuration = 0.1f;
			intro.zoomStepOneFinal = 3; intro.zoomStepOneDuration = 0.3f;
			intro.doorSpeed = 1; intro.doorOpenTime = 0.2f;
			intro.zoomStepTwoFinal = 2; intro.zoomStepTwoDuration = 0.3f;
			intro.mouseAnimationDuration = 0.2f;
			// Added disabled: the first wait ends when it becomes enabled, and move_camera_intro
			// must be off by then.
			profile = go.AddComponent<intro_girl_boy>();
			profile.enabled = false;
			profile.sceneObject = scene; profile.doorScene = doorScene; profile.skyScene = skyScene;
			profile.boyObject = boy; profile.girlObject = Tappable("girl", scene, -1, 0);
			profile.boyCrown = profile.girlCrown = null;
			// boy_on is the flag the test reads: off after a tap during the tutorial, on after the
			// tap that follows the hint button.
			profile.boyActivated = Sprite("boy_on", scene, -3, 0, 1, 1, false);
			profile.girlActivated = Sprite("girl_on", scene, -1, 0, 1, 1, false);
			profile.queryObject = Sprite("query", scene, -2, 2);
			profile.nameBox = nameBox; profile.ageBox = ageBox;
			profile.girlBoyArrow = Sprite("arrow_sex", scene, -2, -2);
			profile.nameArrow = Sprite("arrow_name", scene, 2, 1, 1, 1, false);
			profile.ageArrow = Sprite("arrow_age", scene, 2, -1, 1, 1, false);
			profile.continueArrow = Tappable("arrow_continue", scene, 5, -3, false);
			profile.nameText = texts[0]; profile.lastnameText = texts[1]; profile.ageText = texts[2];
			profile.dreamingPrefab = dreaming;
			profile.With("sexInputHints", hintList).With("nameInputHints", hintList).With("ageInputHints", hintList)
				.With("restartSceneButton", Tappable("restart", scene, -8, 4)).With("tutorial", tutorial);
			// The test later takes this component's active keyboard to end each text entry.
			go.AddComponent<native_keyboard>();
		});

		// A few frames let Start run on every component before the first click.
		Host.RunFrames(3);
		Host.ClickScreen(new Vector3(500, 400));
		// RunUntil returns whether the condition came true within the limit, and the Assert checks
		// that result.
		Assert.True(Host.RunUntil(() => profile.enabled, 10));
		Assert.False(intro.enabled);
		Assert.True(logo.transform.position.x < -12);
		// Every cloud must be off, not just one.
		Assert.All(clouds, c => Assert.False(c.enabled));
		Assert.Contains("intro_open_door", AudioSource.requests);
		Assert.Contains("intro_bayonnet", AudioSource.requests);
		Assert.Contains("name_again", AudioSource.requests);

		// Boy or girl: the tutorial leaves only the hint button to press; a tap on the boy does nothing,
		// and after five seconds the button shakes and the narrator asks again.
		Assert.True(Host.RunUntil(() => AudioSource.requests.Contains("extra_tutorial_hint"), 10));
		// The blink highlight is a component on the hint button; its removal after the press shows
		// that the tutorial step is over.
		Assert.True(Host.RunUntil(() => hintButton.GetComponent<highlight_via_blink>() != null, 10));
		Host.Click(boy.transform.position);
		Assert.False(profile.boyActivated.activeSelf);
		// 5.5 seconds is past the five-second idle wait, with half a second of margin for the
		// shake trigger and the spoken prompt.
		Host.RunSeconds(5.5f);
		Assert.Contains("shake", hintButton.GetComponent<Animator>().triggers);
		Assert.Contains("press_here", AudioSource.requests);
		Host.Click(hintButton.transform.position);
		// One frame lets the press be handled before the check that the blink component is gone.
		Host.Frame();
		Assert.Null(hintButton.GetComponent<highlight_via_blink>());
		Host.Click(boy.transform.position);
		Assert.True(profile.boyActivated.activeSelf);

		Assert.True(Host.RunUntil(() => AudioSource.requests.Contains("your_name"), 10));
		Host.RunSeconds(1.5f);
		Host.Click(nameBox.transform.position);
		Host.Type("Tom");
		// Marking the active keyboard done ends the name entry; only after that does the test wait
		// for the age question.
		go.GetComponent<native_keyboard>().activeKeyboard().done = true;
		Assert.True(Host.RunUntil(() => AudioSource.requests.Contains("old_are"), 10));
		Host.RunSeconds(1.5f);
		Host.Click(ageBox.transform.position);
		Host.Type("5");
		go.GetComponent<native_keyboard>().activeKeyboard().done = true;
		Assert.True(Host.RunUntil(() => profile.continueArrow.activeSelf, 10));
		Host.Click(profile.continueArrow.transform.position);

		// Single throws unless exactly one user was saved, so a second save of the profile fails
		// here.
		var user = GamePreferences.GetUsersList().Single();
		// Compared as one object array, so a mismatch shows all three fields: Tom, age 5 as an
		// int, and boy true from the earlier boy tap.
		Assert.Equal(new object[] { "Tom", 5, true }, new object[] { user.firstname, user.age, user.boy });
		// The dreaming comic plays to its end before theme 1's map is loaded.
		Host.RunFrames(5);
		// An empty loadedLevelName means the host has loaded no level yet.
		Assert.Equal("", Application.loadedLevelName);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "map_part_one_scene", 10));
		// Assert.True on a GameObject uses Unity's implicit bool, which is true only when the
		// object exists.
		Assert.True(GameObject.Find("signal_first_map_run"));
		Assert.Contains("dreaming", AudioSource.requests);
		// The typed name must still be shown in the name TextMesh after the map has loaded.
		Assert.Equal("Tom", nameText.text);
	}
}
