/*
 * Builds one farm scene and plays it through as a child would. A walk cut, a map cut, the rank and
 * file activities, the road activity and a final cut all sit on one scene processor; only the walk
 * is added with AddComponent, and the rest are added through AddSwitchedOff. The test waits for
 * each narration id to show up in AudioSource.requests and then taps, types or touches board
 * squares. BuildScene must run first, because it fills the board, answerBox, arrow, yesButton and
 * keyboard fields that Answer, Cell and Touch read. The static Sprite, Hints and Processor helpers
 * are internal so that Theme14MudTests can build its scene the same way.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The farm theme, one scene whose scripts sit on its scene processor and hand on to each other.
public class Theme13FarmTests : SceneTest
{
	// A sprite of the given size in world units, under a parent; a prefab waits under an inactive holder.
	internal static GameObject Sprite(string name, Transform parent, float width = 1, float height = 1, bool collider = false)
	{
		var go = new GameObject(name);
		// Passing false to SetParent keeps the default local transform, so the new object sits at
		// its parent's origin. With a null parent it becomes a root object at the world origin.
		go.transform.SetParent(parent, false);
		go.transform.localScale = new Vector3(width, height, 1);
		go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(name);
		if (collider) go.AddComponent<BoxCollider2D>();
		return go;
	}

	static GameObject[] Labels(string name, Transform parent)
	{
		// Makes eight children named name0 to name7, each with a TextMesh: one label for each rank
		// or file of the 8×8 board.
		return Enumerable.Range(0, 8).Select(i => { var go = new GameObject(name + i); go.transform.parent = parent; go.AddComponent<TextMesh>(); return go; }).ToArray();
	}

	// The hint system with its button; each hint is a sound hint, off until it is shown.
	internal static List<AbstractHint> Hints(int count, visual_manager voice)
	{
		var button = Sprite("hint_button", null, 1, 1, true);
		// The button is placed at (-30, 30), away from every point the test clicks.
		button.transform.position = new Vector3(-30, 30, 0);
		new GameObject("hint_system").AddComponent<hint_system>().With("hintButton", button.AddComponent<button>());
		var holder = new GameObject("hints");
		// Each hint is its own sound_hint on the one "hints" holder, and each speaks "try_again"
		// through the given narrator.
		return Enumerable.Range(0, count).Select(i => (AbstractHint)holder.AddSwitchedOff<sound_hint>().With("visualManager", voice).With("sound", "try_again")).ToList();
	}

	// The camera, the rewards and the scene flow, a holder of prefabs, and the scene processor that
	// the theme's scripts sit on, with its narrator and keyboard.
	internal static GameObject Processor(string theme, int coins, out GameObject prefabs)
	{
		HintsTests.MainCamera();
		// The last argument passes the starting coin count through to the reward scene; the farm
		// scene uses 2 and the mud scene uses 3.
		RewardsTests.BuildRewardScene(reward_enum.None, out _, out _, coins);
		prefabs = new GameObject("prefabs");
		// Objects put under this inactive holder are inactive in the hierarchy until something
		// takes them out, which is how they serve as prefabs.
		prefabs.SetActive(false);
		var processor = new GameObject("scene_processor");
		processor.AddComponent<visual_manager>().themeNumber = theme;
		processor.AddComponent<native_keyboard>();
		return processor;
	}

	GameObject board, answerBox, arrow, yesButton;
	native_keyboard keyboard;

	void BuildScene()
	{
		Host.Build(() =>
		{
			GameObject prefabs;
			var processor = Processor("13", 2, out prefabs);
			var voice = processor.GetComponent<visual_manager>();
			keyboard = processor.GetComponent<native_keyboard>();
			// The scene uses 18 of these hints: hints[0] for the map, 1–3 for ranks, 4–6 for
			// files, 7–9 for counts and 10–17 for the road.
			var hints = Hints(20, voice);

			// The walk to the cart.
			var walk = new GameObject("walking_scene");
			var background = Sprite("background", walk.transform, 20, 10);
			var road = new GameObject("road");
			// The two road bricks are prefabs that this walk and the final cut (see
			// last.roadBrickOne) both use.
			var brickOne = Sprite("brick_one", prefabs.transform);
			var brickTwo = Sprite("brick_two", prefabs.transform);
			var mouse = Sprite("mouse", walk.transform);
			mouse.AddComponent<Animator>();
			var cart = new GameObject("cart");
			cart.transform.parent = prefabs.transform;
			Sprite("donkey_cart", cart.transform, 3, 2);
			var farmer = Sprite("farmer", prefabs.transform, 1, 2);
			var farmerTalk = Sprite("farmer_face", farmer.transform);
			// The farmer's talk manager reacts to "dialog_2" and drives the face's Animator as a
			// SetBool animation.
			farmer.AddComponent<character_talk_manager>().With("talkingAnimator", farmerTalk.AddComponent<Animator>())
				.With("idsToTalk", new List<string> { "dialog_2" }).With("type", character_talk_manager.Type.SetBool);
			// Added with AddComponent, unlike the later parts, so this walk is the part of the
			// scene that runs first.
			var cut1 = processor.AddComponent<theme13_cut1_parallax>();
			cut1.backgroundObject = background; cut1.roadParent = road; cut1.roadBrickOne = brickOne; cut1.roadBrickTwo = brickTwo;
			cut1.mouseWalkingObject = mouse; cut1.donkeyCartObject = cart; cut1.farmerObject = farmer; cut1.moveSpeedInMeters = 4;

			// The map with its board, the answer box and the arrow that blinks at it.
			var map = Sprite("map", null, 20, 10);
			map.SetActive(false);
			map.AddSwitchedOff<disappear_object>();
			board = Sprite("board", map.transform, 0.4f, 0.8f);
			// The board gets both an appear and a disappear component of 0.5 s, so later parts can
			// show and hide it.
			board.AddSwitchedOff<appear_object>().duration = 0.5f;
			board.AddSwitchedOff<disappear_object>().duration = 0.5f;
			var black = Sprite("black_cell", prefabs.transform);
			var white = Sprite("white_cell", prefabs.transform);
			answerBox = Sprite("answer_box", null, 1, 1, true);
			// The answer box has a collider and sits at (8, 0), and Answer clicks exactly that
			// point; it starts inactive.
			answerBox.transform.position = new Vector3(8, 0, 0);
			answerBox.SetActive(false);
			arrow = Sprite("arrow", null);
			// The arrow blinks while the keyboard is unused; the test checks that it toggles and
			// that it goes dark once the box is tapped.
			arrow.AddComponent<theme13_arrow_blink>().With("keyboard", keyboard);
			var cut2 = processor.AddSwitchedOff<theme13_cut2_map>();
			cut2.backgroundPlane = background; cut2.walkingScene = walk; cut2.mapScene = map; cut2.boardObject = board;
			cut2.blackCell = black; cut2.whiteCell = white; cut2.squareAnswerBlock = answerBox; cut2.eightObject = new GameObject("eight");
			cut2.hint = hints[0]; cut2.zoomDuration = 0.5f; cut2.waitDuration = 0.2f;

			// Ranks and files by their names, and the bonus offer.
			var activities = processor.AddSwitchedOff<theme13_cut_activities_28_29>();
			activities.mapScene = map; activities.boardObject = board; activities.blackCell = black; activities.whiteCell = white;
			activities.redLine = Sprite("red_line", null);
			yesButton = activities.yesObject = Sprite("yes", null, 1, 1, true);
			activities.noObject = Sprite("no", null, 1, 1, true);
			activities.yesObject.transform.position = new Vector3(-3, -6, 0);
			activities.noObject.transform.position = new Vector3(3, -6, 0);
			activities.answerBlock = answerBox; activities.sumObject = new GameObject("sum"); activities.skipButton = Sprite("skip", null, 1, 1, true);
			activities.skipButton.transform.position = new Vector3(-8, -6, 0);
			activities.leftNumbers = Labels("left", board.transform); activities.rightNumbers = Labels("right", board.transform);
			activities.upLetters = Labels("up", board.transform); activities.downLetters = Labels("down", board.transform);
			activities.waitDuration = 0.2f;
			// GetRange(start, count) copies a slice, so the rank hints are hints 1–3 and the file
			// hints are hints 4–6.
			activities.rankHints = hints.GetRange(1, 3); activities.fileHints = hints.GetRange(4, 3);
			activities.countWhiteHint = hints[7]; activities.countBlackHint = hints[8]; activities.countAllHint = hints[9];

			// The road on the map, square by square.
			var route = processor.AddSwitchedOff<theme13_cut_and_activity30>();
			route.mapScene = map; route.navigationScene = Sprite("navigation", map.transform); route.navigationScene.SetActive(false);
			route.mapLayersParent = new GameObject("layers");
			for (int i = 0; i < 8; i++) Sprite("layer" + i, route.mapLayersParent.transform).SetActive(false);
			route.donkeyObject = Sprite("donkey", null); route.crossObject = Sprite("cross", null);
			route.arrowBottom = Sprite("arrow_bottom", null); route.arrowTop = Sprite("arrow_top", null);
			route.boardObject = board; route.blackCell = black; route.waitDuration = 0.2f;
			// Eight point hints, one for each of the eight road steps that the test touches.
			route.pointHints = hints.GetRange(10, 8);

			// The farm, where the mouse walks off.
			var farm = new GameObject("farm");
			farm.SetActive(false);
			var last = processor.AddSwitchedOff<theme13_final_cut>();
			last.farmScene = farm; last.backgroundObject = Sprite("farm_background", farm.transform, 20, 10);
			last.mouseWalking = Sprite("farm_mouse", farm.transform);
			last.mouseWalking.AddComponent<Animator>();
			last.farmerObject = Sprite("farm_farmer", farm.transform);
			last.roadParent = new GameObject("farm_road"); last.roadBrickOne = brickOne; last.roadBrickTwo = brickTwo;
			last.zoomDuration = 0.5f; last.moveSpeedInMeters = 10;
		});
	}

	// The child taps the box, which stops the arrow, types on the touch keyboard digit by digit and presses its Done key.
	void Answer(string text)
	{
		// Tapping the box is what stops the arrow, so the next line checks that its renderer is
		// off.
		Host.Click(answerBox.transform.position);
		Assert.False(arrow.GetComponent<Renderer>().enabled);
		// Typing one character per frame means "13" is entered as two Type calls with a frame
		// after each.
		foreach (char digit in text) { Host.Type(digit.ToString()); Host.Frame(); }
		// Setting done stands in for pressing Done; the three frames that follow let the scene
		// read the answer.
		keyboard.activeKeyboard().done = true;
		Host.RunFrames(3);
	}

	Vector3 Cell(int i, int j)
	{
		var b = board.GetComponent<Renderer>().bounds;
		// Divides the board's world bounds into an 8×8 grid and returns the centre of cell (i, j),
		// counting from the bottom left. For bounds starting at x -4 with width 8, column 3 is at
		// -4 + 3.5 × 8 / 8 = -0.5.
		return new Vector3(b.min.x + (i + 0.5f) * b.size.x / 8, b.min.y + (j + 0.5f) * b.size.y / 8, 0);
	}

	// When the narration asks, the child touches the square in column i, row j.
	void Touch(string id, int i, int j) { WaitFor(id); Host.Click(Cell(i, j)); }

	static bool Heard(string id) { return AudioSource.requests.Contains(id); }

	/// <summary>
	/// Fails after 60 of RunUntil's time units. The message lists every sound requested so far and
	/// the first five log lines that don't start with "Log".
	/// </summary>
	void WaitFor(string id) { Assert.True(Host.RunUntil(() => Heard(id), 60), "never heard " + id + ": " + string.Join(" ", AudioSource.requests) + "\n" + string.Join("\n", Host.Log.Where(l => !l.StartsWith("Log")).Take(5))); }

	[Fact]
	public void TheFarmThemeRunsFromTheWalkToTheNextThemeWithItsRewardsAndAWrongCountAnsweredTryAgain()
	{
		BuildScene();

		WaitFor("count_ranks");
		WaitFor("remember_ranks");
		// Waits out the rest of the narration before the child acts.
		Host.RunSeconds(1.2f);
		// The arrow blinks at the answer box until the child taps it.
		var seen = new HashSet<bool>();
		for (int i = 0; i < 20; i++) { Host.Frame(); seen.Add(arrow.GetComponent<Renderer>().enabled); }
		// Over 20 frames the arrow's renderer must have been both on and off, so the set holds two
		// values.
		Assert.Equal(2, seen.Count);
		// A wrong count of 5 must bring "try_again", and then 8 is accepted.
		Answer("5");
		WaitFor("try_again");
		Answer("8");
		WaitFor("well_ranks");
		WaitFor("remember_files");
		Host.RunSeconds(1.2f);
		Answer("8");
		WaitFor("well_files");

		// Rank n is row n − 1, so touch_1_rank is in row 0 and touch_8_rank is in row 7; the
		// columns are free choices.
		Touch("touch_1_rank", 3, 0);
		Touch("touch_4_rank", 5, 3);
		Touch("touch_8_rank", 0, 7);
		WaitFor("bonus_level");
		Host.RunSeconds(1.2f);
		Host.Click(yesButton.transform.position);
		// Files map to columns a = 0, d = 3 and h = 7; these rows are free choices.
		Touch("touch_a_file", 0, 2);
		Touch("touch_d_file", 3, 5);
		Touch("touch_h_file", 7, 1);
		WaitFor("bonus_extra_level");
		// Accepts the second bonus offer too, which leads to the white, black and diagonal counts.
		Host.Click(yesButton.transform.position);
		WaitFor("type_white");
		Answer("13");
		WaitFor("type_black");
		Answer("13");
		WaitFor("how_diagonals");
		Answer("26");

		WaitFor("we_want");
		int[][] road = { new[] { 2, 0 }, new[] { 2, 3 }, new[] { 5, 3 }, new[] { 6, 4 }, new[] { 6, 5 }, new[] { 4, 5 }, new[] { 4, 7 }, new[] { 7, 7 } };
		// Each path_n narration asks for step n, and the child touches road[n − 1] as a (column,
		// row) pair.
		for (int step = 0; step < 8; step++) Touch("path_" + (step + 1), road[step][0], road[step][1]);
		WaitFor("final_2");
		// The next theme, gf_theme14, is reached through the map.
		Assert.True(Host.RunUntil(() => Application.loadedLevelName != "", 60));
		Assert.Equal("map_part_one_scene", Application.loadedLevelName);
		// All eight activity rewards must be paid; each failure names the reward that is missing.
		Assert.All(new[] { reward_enum.Game_27_1, reward_enum.Game_27_2, reward_enum.Game_28_1, reward_enum.Game_28_2, reward_enum.Game_29_1, reward_enum.Game_29_2, reward_enum.Game_29_3, reward_enum.Game_30 }, r => Assert.True(RewardsService.isAlreadyRewarded(r), r.ToString()));
	}
}
