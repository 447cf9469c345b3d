/*
 * Builds the mud theme scene on the farm test's processor and plays it through as a child would. A
 * boat cut runs first, and a math-in-mud activity and a closing comic are added through
 * AddSwitchedOff on the same processor. The main test waits for narration ids, catches
 * butterflies, frogs and a worm by tapping them, and types sums into the answer cell, including
 * one wrong answer. A second test checks the spread of camera_utils' random heights. A third test
 * builds the crocodile ending with its own final walk and checks that it leads to the part 1 map
 * and the end-of-part reward.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The mud theme, from the boat to the end of part 1.
public class Theme14MudTests : SceneTest
{
	static GameObject Sprite(string name, Transform parent, float size = 1, bool collider = false)
	{
		// Makes a square sprite: the one size is used for both width and height.
		return Theme13FarmTests.Sprite(name, parent, size, size, collider);
	}

	// A comic of one page with one picture that says its narration, off until the scene plays it.
	static GameObject Comic(string soundId, Transform parent)
	{
		var comic = new GameObject("comic_" + soundId);
		comic.transform.parent = parent;
		// Each comic holds one inactive page, and the page holds one inactive picture that carries
		// the narration id.
		comic.AddSwitchedOff<comics>();
		var page = new GameObject("page");
		page.SetActive(false);
		page.AddComponent<comics_page>();
		page.transform.parent = comic.transform;
		var picture = Sprite("picture", page.transform);
		picture.SetActive(false);
		picture.AddComponent<comics_picture>().soundId = soundId;
		return comic;
	}

	native_keyboard keyboard;

	void BuildScene()
	{
		// The creatures fly on random paths; the same ones each run.
		Random.seed = 14;
		Host.Build(() =>
		{
			GameObject prefabs;
			// Theme "14" with a starting coin count of 3.
			var processor = Theme13FarmTests.Processor("14", 3, out prefabs);
			var voice = processor.GetComponent<visual_manager>();
			keyboard = processor.GetComponent<native_keyboard>();

			// The boat on the river, the crash into the mud and the butterflies to catch.
			var boat = processor.AddComponent<theme14_cut1_boat_parallax>();
			boat.comicsPrefab = Comic("spider_comic", prefabs.transform);
			boat.boatScene = new GameObject("boat_scene");
			boat.boatScene.SetActive(false);
			// The boat scene appears over 0.5 s and is hidden again through its disappear
			// component.
			boat.boatScene.AddComponent<appear_object>().duration = 0.5f;
			boat.boatScene.AddSwitchedOff<disappear_object>();
			boat.backgroundObject = Theme13FarmTests.Sprite("river", boat.boatScene.transform, 20, 10);
			boat.mouseOnBoat = Sprite("mouse_on_boat", boat.boatScene.transform);
			boat.crashScene = Sprite("crash", null);
			boat.crashScene.SetActive(false);
			boat.mouseOne = Sprite("mouse_one", boat.boatScene.transform);
			boat.mouseTwo = Sprite("mouse_two", boat.boatScene.transform);
			// Of the three mice, only mouseTwo starts hidden.
			boat.mouseTwo.SetActive(false);
			boat.mouseThree = Sprite("mouse_three", boat.boatScene.transform);
			boat.moveSpeedInMeters = 2; boat.swipeDuration = 0.5f; boat.waitButterflyDuration = 1; boat.waitButterfliesDuration = 0.5f;
			boat.minButterflyToCatchSpeed = 1.5f; boat.maxButterflyToCatchSpeed = 2;
			// The butterfly prefab is tagged "butterfly", and the same name goes into
			// butterflyTagName; the test finds its clones by that tag.
			boat.butterfly_flying = Sprite("butterfly", prefabs.transform, 2, true);
			boat.butterfly_flying.tag = "butterfly";
			boat.butterfly_profile = Sprite("butterfly_profile", prefabs.transform);
			boat.With("butterflyTagName", "butterfly");

			// The board in the mud, its creatures and its sums.
			var mud = processor.AddSwitchedOff<theme14_activity31_math_in_mud>();
			mud.boardScene = new GameObject("board_scene");
			mud.boardScene.SetActive(false);
			mud.boardScene.AddComponent<appear_object>().duration = 0.5f;
			mud.boardParent = mud.boardScene.transform;
			mud.gridPrefab = Sprite("grid", prefabs.transform);
			mud.plusPrefab = Sprite("plus", prefabs.transform);
			mud.minusPrefab = Sprite("minus", prefabs.transform);
			mud.equalsPrefab = Sprite("equals", prefabs.transform);
			mud.mathBoxPrefab = Sprite("math_box", prefabs.transform);
			// Only the math cell gets a collider, because Answer taps its clone, found by Unity's
			// "(Clone)" name suffix.
			mud.mathCellPrefab = Sprite("math_cell", prefabs.transform, 1, true);
			mud.mathGlowPrefab = Sprite("math_glow", prefabs.transform);
			mud.letters = Enumerable.Range(0, 8).Select(i => Sprite("letter" + i, prefabs.transform)).ToArray();
			// Nine number sprites, number1 to number9, beside eight letter sprites, letter0 to
			// letter7.
			mud.numbers = Enumerable.Range(1, 9).Select(i => Sprite("number" + i, prefabs.transform)).ToArray();
			mud.butterflyObject = Sprite("flying_butterfly", prefabs.transform);
			mud.butterflyGlow = Sprite("butterfly_glow", prefabs.transform);
			// Frog and worm are size 2 with colliders, so the taps in Catch can hit them.
			mud.frogObject = Sprite("frog", prefabs.transform, 2, true);
			mud.swarmObject = Sprite("worm", prefabs.transform, 2, true);
			mud.butterflyStatic = Sprite("butterfly_static", prefabs.transform);
			mud.frogStatic = Sprite("frog_static", prefabs.transform);
			mud.swarmStatic = Sprite("worm_static", prefabs.transform);
			mud.butterflySpeed = 20; mud.frogSpeed = 2; mud.swarmSpeed = 2;
			// Six entries, matching the six sums that the test answers correctly.
			mud.delayAfterMathResult = new[] { 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f };
			// Calls Hints, which also builds its own hint_system and button, and takes the single
			// hint it returns.
			mud.mathHint = Theme13FarmTests.Hints(1, voice)[0];

			// The closing comic.
			var end = processor.AddSwitchedOff<theme14_final_comics>();
			end.With("backScene", Sprite("back_scene", null)).With("comicsPrefab", Comic("final_comic", prefabs.transform));
		});
	}

	static bool Heard(string id) { return AudioSource.requests.Contains(id); }

	static void WaitFor(string id) { Assert.True(Host.RunUntil(() => Heard(id), 60), "never heard " + id + ": " + string.Join(" ", AudioSource.requests) + "\n" + string.Join("\n", Host.Log.Where(l => !l.StartsWith("Log")).Take(5))); }

	// The child taps the moving creature where it is.
	static void Catch(string name)
	{
		Host.RunSeconds(1);
		// GameObject.Find returns the first active object with that name, so only one creature is
		// tapped where it stands after a second of movement.
		Host.Click(GameObject.Find(name).transform.position);
	}

	// The child taps the sum's answer box, types the answer and presses Done.
	void Answer(string prompt, string text)
	{
		WaitFor(prompt);
		Host.RunSeconds(1.2f);
		// Unlike the farm test, the whole answer is typed with a single Type call.
		Host.Click(GameObject.Find("math_cell(Clone)").transform.position);
		Host.Type(text);
		keyboard.activeKeyboard().done = true;
		Host.RunFrames(3);
	}

	[Fact]
	public void TheMudThemeRunsFromTheBoatToPartTwoWithItsRewardsAndAWrongSumAnsweredTryAgain()
	{
		BuildScene();

		WaitFor("catch_flies");
		Host.RunFrames(2);
		// Taps the first butterfly that is still found by tag until none is left.
		while (GameObject.FindGameObjectsWithTag("butterfly").Length > 0)
			Host.Click(GameObject.FindGameObjectsWithTag("butterfly")[0].transform.position);

		WaitFor("catch_frog");
		Catch("frog(Clone)");
		WaitFor("another_frog");
		Catch("frog(Clone)");
		// "3" is wrong, so the scene must say "try_again"; then the same sum is answered with "2".
		Answer("one is", "3");
		WaitFor("try_again");
		Answer("try_again", "2");
		Answer("6 is", "8");
		Answer("two_flies_away", "4");
		Answer("2 is", "6");
		WaitFor("worm");
		Catch("worm(Clone)");
		Answer("have_1_worm", "7");
		Answer("1 is", "3");

		WaitFor("final_comic");
		// Part two begins on the map.
		Assert.True(Host.RunUntil(() => Application.loadedLevelName != "", 60));
		Assert.Equal("map_part_one_scene", Application.loadedLevelName);
		Assert.True(RewardsService.isAlreadyRewarded(reward_enum.Game_31));
		Assert.True(RewardsService.isAlreadyRewarded(reward_enum.EndOfPart1));
	}
	[Fact]
	public void ARandomHeightInsideTheCameraSpreadsOverThePartOfTheViewsHeightItIsAskedFor()
	{
		HintsTests.MainCamera();
		// An orthographic size of 5 gives a view 10 units high.
		Camera.main.orthographicSize = 5;
		// Seeding makes the 200 samples the same on every run.
		Random.seed = 1;
		var heights = Enumerable.Range(0, 200).Select(i => camera_utils.calculateRandomYCoordinateInsideMainCamera(0.8f)).ToList();

		// 0.8 of a view 10 high is a band of 8 about the camera.
		Assert.All(heights, y => Assert.InRange(y, -4f, 4f));
		// A spread above 7 out of the 8-unit band shows that the values fill it rather than
		// clustering.
		Assert.True(heights.Max() - heights.Min() > 7, "spread " + (heights.Max() - heights.Min()));
	}

	// The other ending: nothing in the game's code enables theme14_cut2_crocobites, so the scene holds it enabled here.
	[Fact]
	public void TheCrocodileEndingHandsOnToTheFinalWalkWhichPaysTheEndOfPartOneAndAsksForPartTwo()
	{
		theme14_final_cut walk = null;
		Host.Build(() =>
		{
			GameObject prefabs;
			var processor = Theme13FarmTests.Processor("14", 1, out prefabs);
			// Added with AddComponent, so the crocodile cut starts running as soon as the scene is
			// built.
			var croco = processor.AddComponent<theme14_cut2_crocobites>();
			croco.crocoScene = new GameObject("croco_scene");
			croco.crocoScene.SetActive(false);
			croco.backgroundObject = Theme13FarmTests.Sprite("swamp", croco.crocoScene.transform, 20, 10);
			croco.crocoObject = Sprite("crocodile", croco.crocoScene.transform);
			croco.crocoObject.AddComponent<Animator>();
			croco.crocoObject.transform.position = new Vector3(-6, 0, 0);
			croco.mouseObject = Sprite("mouse", croco.crocoScene.transform);
			croco.mouseObject.AddComponent<Animator>();
			croco.textObject = new GameObject("text");
			croco.textObject.AddComponent<GUIText>();
			croco.crocoSpeed = new Vector2(4, 0);

			// The final walk sits on its own processor, added through AddSwitchedOff.
			walk = new GameObject("scene_processor_for_final_cut").AddSwitchedOff<theme14_final_cut>();
			walk.scene = new GameObject("final_scene");
			walk.scene.SetActive(false);
			walk.backgroundObject = Theme13FarmTests.Sprite("road_background", walk.scene.transform, 20, 10);
			walk.mouseObject = Sprite("walking_mouse", walk.scene.transform);
			walk.mouseObject.AddComponent<Animator>();
			walk.roadParent = new GameObject("road");
			walk.roadBrickOne = Sprite("brick_one", prefabs.transform);
			walk.roadBrickTwo = Sprite("brick_two", prefabs.transform);
			walk.invisibleAnchorBrick = Sprite("anchor", walk.scene.transform);
			// The anchor brick sits 3 units to the right of the final scene's origin.
			walk.invisibleAnchorBrick.transform.localPosition = new Vector3(3, 0, 0);
			walk.walkTime = 0.5f; walk.moveSpeedInMeters = 5;
		});

		WaitFor("run");
		Assert.Contains("crocodile_attack_trigger", GameObject.Find("crocodile").GetComponent<Animator>().triggers);
		WaitFor("final");
		// GameObject.Find returns null for an inactive or missing object, so this shows the croco
		// scene is no longer active.
		Assert.Null(GameObject.Find("croco_scene"));
		Assert.True(Host.RunUntil(() => Application.loadedLevelName != "", 60));
		Assert.Equal("map_part_one_scene", Application.loadedLevelName);
		Assert.True(RewardsService.isAlreadyRewarded(reward_enum.EndOfPart1));
	}
}
