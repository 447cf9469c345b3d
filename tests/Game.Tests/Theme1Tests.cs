/*
 * Plays theme 1 end to end. A move_camera_theme1 script gets parallax layers, road bricks,
 * Cheddar's animated forms, the snail, the arrow, the shape prefabs and the square pieces. The
 * test drives it with clicks and waits on the narrator's sound requests. It checks the walk's
 * animator triggers, a wrong and a right shape pick, the reward and tutorial records, and the
 * order in which sides and corners are counted before the angles scene loads.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Theme 1, from Cheddar's walk to the request of the angles scene.
public class Theme1Tests : StorySceneTest
{
	// A shape the child may pick; it fades out and is destroyed when the square is shown.
	static GameObject Shape(string name)
	{
		// The prefab sits at x -1000, out of view, and the test finds its instances by their
		// "(Clone)" names.
		var shape = Tappable(name, null, -1000, 0);
		var fade = shape.AddComponent<disappear_object>();
		fade.duration = 0.2f;
		fade.doDestroy = true;
		// Disabled so the fade runs only when the scene switches it on.
		fade.enabled = false;
		return shape;
	}

	// The big square, or one side or corner of it, with a digit on it.
	static GameObject Square(string name)
	{
		var square = new GameObject(name);
		square.transform.position = new Vector3(-1000, 0, 0);
		// A 4 by 4 outline, with the digit component on a child sprite.
		Sprite("lines", square, -1000, 0, 4, 4);
		Sprite("digit", square, -1000, 0).AddComponent<digit>();
		return square;
	}

	[Fact]
	public void TheChildWalksTapsTheArrowPicksTheSquareAfterATriangleAndLearnsSidesAndCorners()
	{
		TextMesh counter = null;
		move_camera_theme1 scene = null;
		GameObject arrow = null, snail = null, hintButton = null;
		Host.Build(() =>
		{
			counter = RewardSystem();
			GameObject button;
			var hints = HintSystem(out button);
			hintButton = button;
			var go = new GameObject("scene_processor");
			var narrator = Narrator(go, "1");
			scene = go.AddComponent<move_camera_theme1>();
			scene.background = Sprite("background", null, 0, 0, 40, 14.4f);
			scene.forest1Object = Sprite("forest1", null, 0, 0, 40, 8);
			scene.forest2Object = Sprite("forest2", null, 0, 0, 40, 8);
			scene.hillsObject = Sprite("hills", null, 0, 0, 40, 4);
			scene.mushroomsObject = Sprite("mushrooms", null, 0, -3, 40, 1);
			scene.roadObject = new GameObject("road");
			scene.roadObject.transform.position = new Vector3(0, -5, 0);
			scene.roadBrickOne = Sprite("brick1", null, -1000, 0, 1.5f, 1, false);
			scene.roadBrickTwo = Sprite("brick2", null, -1000, 0, 1.5f, 1, false);
			scene.redBrickObject = Sprite("red_brick", null, 0, -5, 1.5f, 1);
			snail = Sprite("snail", null, 0, -4);
			snail.AddComponent<move_snail_theme1>().speedInMeters = 0.5f;
			scene.snailObject = snail;
			arrow = Tappable("arrow", null, 0, 0);
			scene.arrowObject = arrow;
			scene.lightObject = new GameObject("light");
			scene.lightObject.AddComponent<light_tilt>();
			scene.cheddarObject = Sprite("cheddar", null, 0, -4);
			scene.cheddarObject.AddComponent<Animator>();
			scene.cheddarObject.AddSwitchedOff<chedder_start_trigger>().With("trigger", "walk");
			scene.cheddarStayTurn = Sprite("cheddar_stay", null, 0, -4);
			scene.cheddarStayTurn.AddComponent<Animator>();
			scene.cheddarStayTurn.AddSwitchedOff<cheddar_turn_backwards>().With("trigger", "turn");
			scene.cheddarMouth = Sprite("mouth", scene.cheddarStayTurn, 0, -3.5f);
			scene.gameCirclePrefab = Shape("circle");
			scene.gameTrianglePrefab = Shape("triangle");
			scene.gameSquarePrefab = Shape("square");
			scene.gameRectanglePrefab = Shape("rectangle");
			scene.bigSquarePrefab = Square("big_square");
			// Four sides and four corners, each its own square object, which matches the two
			// counts of 1 to 4 checked at the end.
			scene.squareSides = Enumerable.Range(1, 4).Select(i => Square("side" + i)).ToArray();
			scene.squareCorners = Enumerable.Range(1, 4).Select(i => Square("corner" + i)).ToArray();
			scene.squareHint = new GameObject("square_hint");
			scene.tutorial = new GameObject("tutorial").AddComponent<p1t1_tutorial>().With("visualManager", narrator);
			scene.tutorial.enabled = false;
			scene.moveSpeedInMeters = 3; scene.parallaxFactor = 0.5f; scene.changeScreenSpeedInMeters = 20;
			scene.firstBrickNumber = 10; scene.bricksInStep = 5; scene.timeBetweenChangingSides = 0.2f;
			scene.With("arrowButtonHints", hints).With("squareHighlightHint", hints[0]);
		});

		Assert.True(Host.RunUntil(() => AudioSource.requests.Contains("click"), 10));
		// The standing form turns once, then the walking form walks and stops, and the two trigger
		// lists are joined in that order.
		Assert.Equal(new[] { "turn", "walk", "stop_p1theme1" }, scene.cheddarStayTurn.GetComponent<Animator>().triggers.Concat(scene.cheddarObject.GetComponent<Animator>().triggers));
		// At speed 0.5 the snail has moved right of its start at x 0 by the time the click sound
		// is asked for.
		Assert.True(snail.transform.position.x > 0);
		Assert.True(Host.RunUntil(() => hintButton.activeSelf, 5));
		Host.Click(arrow.transform.position);
		Assert.True(Host.RunUntil(() => AudioSource.requests.Contains("touch_square"), 5));
		Host.RunSeconds(1.2f);

		// The triangle is not a square: the narrator asks again, and no reward is given.
		Host.Click(GameObject.Find("triangle(Clone)").transform.position);
		Assert.Contains("try_again", AudioSource.requests);
		Host.RunSeconds(1.2f);
		// Unity names each instance of a prefab after the prefab, with "(Clone)" added, and that
		// is how the picked shape is found.
		Host.Click(GameObject.Find("square(Clone)").transform.position);
		Assert.Contains("wood_select", AudioSource.requests);
		Assert.True(Host.RunUntil(() => AudioSource.requests.Contains("extra_point_to_stars"), 20));
		// The right pick records Game_03, raises the reward counter to 1 and marks the P1_1
		// tutorial complete.
		Assert.True(RewardsService.isAlreadyRewarded(reward_enum.Game_03));
		Assert.Equal("1", counter.text);
		Assert.True(TutorialService.IsCompletedIn(scenes_enum.P1_1));

		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "gf_theme1_angles", 40));
		// From "square_made" on, only the requests one character long (the digits) or naming a
		// corner are kept, so the sides and corners are compared in order.
		var told = AudioSource.requests.SkipWhile(r => r != "square_made").Where(r => r.Length == 1 || r.Contains("corner"));
		// The sides are counted 1 to 4, then the corners 1 to 4, between the two corner remarks.
		Assert.Equal(new[] { "1", "2", "3", "4", "what_is_corner", "1", "2", "3", "4", "special_corner" }, told);
	}
}
