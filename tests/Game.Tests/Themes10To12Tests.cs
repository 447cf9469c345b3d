/*
 * Builds the scenes of themes 10, 11 and 12 from plain sprites and script components and plays
 * each one as a child would, with taps, typed answers and drags. Each test first rebuilds the kept
 * objects and a scene object with a visual_manager and a hint system. It then fills the scripts'
 * fields and keeps the later scripts disabled, so the earlier script hands over to them. The
 * assertions follow the narrator's sound requests, the rewards recorded and the level loaded at
 * the end, and NoErrors checks the log.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The story scenes of themes 10 to 12, built as their scenes hold them and played as a child would.
public class Themes10To12Tests : SceneTest
{
	// What comes from earlier scenes: the camera, the reward panel with four coins and the scene dispatcher.
	static void KeptObjects()
	{
		// Builds the reward scene with no reward set and four coins, discarding its two out
		// values.
		RewardsTests.BuildRewardScene(reward_enum.None, out _, out _, 4);
	}

	// A sprite of w by h units at a point; a tappable one has a collider.
	static GameObject Sprite(string name, float x, float y, float w = 1, float h = 1, bool tappable = false, bool active = true)
	{
		var go = new GameObject(name);
		go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(name);
		go.transform.position = new Vector3(x, y, 0);
		// The size is set through the scale, so w and h multiply the sprite's own size.
		go.transform.localScale = new Vector3(w, h, 1);
		// Only tappable sprites get a BoxCollider2D.
		if (tappable) go.AddComponent<BoxCollider2D>();
		go.SetActive(active);
		return go;
	}

	// The scene's object with its narrator (the scripts on it play through its visual_manager), and the hint system.
	static GameObject SceneObject(string theme)
	{
		HintSystem();
		var scene = new GameObject("scene_processor");
		scene.AddComponent<visual_manager>().themeNumber = theme;
		return scene;
	}

	// The hint system, its button out of the way.
	static void HintSystem()
	{
		// At 500, 500 the button is far outside the view but still has a collider.
		var hintButton = Sprite("hint_button", 500, 500, tappable: true).AddComponent<button>();
		new GameObject("hint_system").AddComponent<hint_system>().With("hintButton", hintButton);
	}

	static T Hint<T>() where T : AbstractHint
	{
		var hint = new GameObject("hint").AddComponent<T>();
		// Disabled so the hint does not run until a script starts it.
		hint.enabled = false;
		return hint;
	}

	// A comic prefab of one page with one narrated picture; it waits until a script plays it.
	static GameObject Comic(string soundId)
	{
		var comic = new GameObject(soundId);
		// The comic, its page and its picture all start inactive, and the comics script starts
		// disabled.
		comic.SetActive(false);
		comic.AddComponent<comics>().enabled = false;
		var page = new GameObject("page");
		page.AddComponent<comics_page>();
		page.transform.parent = comic.transform;
		page.SetActive(false);
		var picture = Sprite("picture", 0, 0, active: false);
		// The picture's soundId is the comic's name, so the sound requested when the comic plays
		// is that name.
		picture.AddComponent<comics_picture>().soundId = soundId;
		picture.transform.parent = page.transform;
		return comic;
	}

	static void Tap(GameObject go) { Host.Click(go.transform.position); }

	/// <summary>
	/// Fails on any log line that starts with "Error".
	/// </summary>
	static void NoErrors() { Assert.DoesNotContain(Host.Log, l => l.StartsWith("Error")); }

	[Fact]
	public void Theme10AfterTheComicsTheChildFindsTheThreeLadybugsTapsBesideOneAndIsSentToTheMirror()
	{
		KeptObjects();
		theme10_cut2_parallax walk = null;
		var ladybugs = new List<GameObject>();
		Host.Build(() =>
		{
			// A 1000 by 1000 tappable meadow lies under everything, and its collider is given to
			// the walk as the one for taps that miss the ladybugs.
			var meadow = Sprite("meadow", 0, 0, 1000, 1000, tappable: true);
			var scene = SceneObject("10");
			// The same inactive mouse walks in the rocket cut and finds the ladybugs in the walk.
			var mouse = Sprite("walking_mouse", 0, 0, 2, 3, active: false);
			mouse.AddComponent<Animator>();
			var rocket = scene.AddComponent<theme10_cut1_rocket>();
			rocket.backgroundPlane = Sprite("background", 0, 0, 40, 12);
			rocket.roadParent = new GameObject("road");
			rocket.roadBrickOne = Sprite("brick1", 0, 0);
			rocket.roadBrickTwo = Sprite("brick2", 0, 0);
			rocket.walkingMouse = mouse;
			rocket.rocketComics = Comic("comics_rocket");
			rocket.sunglassesComics = Comic("comics_sunglasses");

			walk = scene.AddComponent<theme10_cut2_parallax>();
			// Disabled so the rocket cut runs first; the test waits for it to be enabled.
			walk.enabled = false;
			walk.ladybugChedder = mouse;
			walk.chedderTurn = Sprite("turning_mouse", 0, 0, active: false);
			walk.chedderTurn.AddComponent<Animator>();
			walk.chedderTurn.AddSwitchedOff<cheddar_turn_backwards>().With("trigger", "turn");
			walk.chedderShow = Sprite("showing_mouse", 0, 0, active: false);
			walk.chedderShow.AddComponent<Animator>().enabled = false;
			walk.chedderMouth = Sprite("mouth", 0, 0, active: false);
			walk.moveSpeedInMeters = 20;
			walk.walkDuration = walk.walkFurtherDuration = walk.waitLookDuration = 1;
			// Ladybug one starts hidden at x 0 and ladybug two stands at x 80. A third, at (90,
			// 2), is only in the list of ladybugs to touch.
			walk.ladyBugOne = Sprite("ladybug", 0, 0, tappable: true, active: false);
			walk.ladyBugTwo = Sprite("ladybug", 80, 0, tappable: true);
			walk.ladyBugSign = Sprite("ladybug_sign", 0, 0, active: false);
			ladybugs.AddRange(new[] { walk.ladyBugOne, walk.ladyBugTwo, Sprite("ladybug", 90, 2, tappable: true) });
			walk.lady1Hint = Hint<hint_empty>();
			walk.lady2Hint = Hint<hint_empty>();
			walk.lady3Hint = Hint<hint_empty>();
			walk.ladybugCounter = new GameObject("counter").AddComponent<TextMesh>();
			walk.With("ladybugsWhichShouldBeTouched", ladybugs.Select(l => l.GetComponent<Collider2D>()).ToList())
				.With("incorrectColliderForLadybugs", meadow.GetComponent<Collider2D>());
		});

		// Waits for the rocket cut to enable the walk, by which time both comics have been played.
		Assert.True(Host.RunUntil(() => walk.enabled, 10));
		Assert.Equal(new[] { "comics_rocket", "comics_sunglasses" }, AudioSource.requests);
		Assert.True(Host.RunUntil(() => walk.chedderMouth.activeSelf, 20));
		// A tap 5 units above the camera's centre, answered as a miss with "incorrect_ladybirds".
		Host.Click(Camera.main.transform.position + new Vector3(0, 5, 0));
		// After the two comic sounds come the first ladybug's lines, then the answer to the missed
		// tap.
		Assert.Equal(new[] { "found_ladybug", "find_more", "incorrect_ladybirds" }, AudioSource.requests.Skip(2));
		foreach (var ladybug in ladybugs) Tap(ladybug);
		// After all three taps the counter reads 0.
		Assert.Equal("0", walk.ladybugCounter.text);
		Assert.Equal("king_waiting", AudioSource.requests.Last());
		// The mouse stays turned round while the coins are paid.
		Host.RunSeconds(0.5f);
		Assert.Equal(new[] { "turn" }, walk.chedderTurn.GetComponent<Animator>().triggers);
		Assert.True(rewards_system.IsRewardingNow());
		Assert.True(walk.chedderTurn.activeSelf);

		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "gf_theme10_mirror", 30));
		Assert.True(RewardsService.isAlreadyRewarded(reward_enum.Game_20));
		NoErrors();
		Assert.Equal("look_down", AudioSource.requests.Last());
	}

	// The centre of a mirror board cell: column 0 ends and column 1 begins at the mirror line, with a gap around it.
	static Vector3 MirrorCell(int i, int j) { return new Vector3(i - 0.5f + (i >= 1 ? 0.04f : -0.04f), j - 0.5f, 0); }

	[Fact]
	public void Theme10MirrorTheChildBuildsTheFourMirrorImagesAfterATapOffTheMirrorAndIsSentOnToTheMap()
	{
		KeptObjects();
		Host.Build(() =>
		{
			var mirror = SceneObject("10").AddComponent<theme10_cut3_sample_mirror>();
			// Stones and blocks wait at y -100, out of view.
			mirror.leftBlackSquare = Sprite("black_stone", 0, -100);
			mirror.rightBlueSquare = Sprite("blue_stone", 0, -100);
			mirror.darkBlockSquare = Sprite("dark_block", 0, -100, tappable: true);
			mirror.lightBlockSquare = Sprite("light_block", 0, -100, tappable: true);
			// Both block sprites are tappable and carry a p1t10_square.
			mirror.darkBlockSquare.AddComponent<p1t10_square>();
			mirror.lightBlockSquare.AddComponent<p1t10_square>();
			mirror.backgroundPlane = Sprite("background", 0, 0, 20, 12);
			mirror.roadParent = new GameObject("road");
			mirror.redLineLight = Sprite("red_line", 0, 0, active: false);
			mirror.cutWaitDuration = 0.5f;
			mirror.firstHint = Hint<hint_empty>();
			mirror.secondHint = Hint<hint_empty>();
		});

		// 6.5 s covers the seven opening lines, all of which come before the first tap.
		Host.RunSeconds(6.5f);
		Assert.Equal(new[] { "arrow_pointing", "arrow_left", "arrow_right", "like_mirror", "stone_left", "stone_right", "touch_stone" }, AudioSource.requests);
		// The first tap, at (2.54, -0.5), is a wrong cell and is answered with "incorrect_mirror".
		Host.Click(MirrorCell(3, 0));
		Assert.Equal("incorrect_mirror", AudioSource.requests.Last());
		// Four rounds of 1, 5, 4 and 8 cells. The second is a cross around (3, 3): (3, 2), (3, 3),
		// (3, 4), (4, 3) and (2, 3).
		var rounds = new[]
		{
			new[] { MirrorCell(4, 0) },
			new[] { MirrorCell(3, 2), MirrorCell(3, 3), MirrorCell(3, 4), MirrorCell(4, 3), MirrorCell(2, 3) },
			new[] { MirrorCell(2, 3), MirrorCell(3, 0), MirrorCell(2, -1), MirrorCell(1, -1) },
			new[] { MirrorCell(1, 2), MirrorCell(2, 3), MirrorCell(3, 3), MirrorCell(4, 2), MirrorCell(4, 1), MirrorCell(3, 0), MirrorCell(2, -1), MirrorCell(1, -2) },
		};
		foreach (var round in rounds)
		{
			foreach (var cell in round) Host.Click(cell);
			// One second after each round lets the scene answer before the next round's taps.
			Host.RunSeconds(1);
		}
		// After the first seven lines come the answer to the wrong tap and then the sounds that
		// follow the rounds.
		Assert.Equal(new[] { "incorrect_mirror", "mirror_cross", "mirror_smile", "mirror_heart", "well_done" }, AudioSource.requests.Skip(7));

		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "map_part_one_scene", 30));
		Assert.True(RewardsService.isAlreadyRewarded(reward_enum.Game_21));
		NoErrors();
	}

	// The child taps the answer box, types on the touch keyboard and presses its Done key.
	static void Answer(GameObject box, native_keyboard keyboard, string text)
	{
		Tap(box);
		Host.Type(text);
		// Pressing Done on the active touch keyboard ends the typing, and three frames pass before
		// the next step.
		keyboard.activeKeyboard().done = true;
		Host.RunFrames(3);
	}

	/// <summary>
	/// True only for an exact count, so Said("type_answer", 2) waits for the second ask.
	/// </summary>
	static bool Said(string id, int times = 1) { return AudioSource.requests.Count(r => r == id) == times; }

	[Fact]
	public void Theme11AfterTheWalkAndComicTheChildRollsNineSnowballsAndCountsThemAnsweringFiveBeforeSix()
	{
		KeptObjects();
		theme11_activity22_snowballs snowballs = null;
		theme11_activity23_choose choose = null;
		native_keyboard keyboard = null;
		var cells = new GameObject[9];
		Host.Build(() =>
		{
			var scene = SceneObject("11");
			keyboard = scene.AddComponent<native_keyboard>();
			var walk = scene.AddComponent<theme11_cut1_parallax>();
			walk.backgroundObject = Sprite("background", 0, 0, 40, 12);
			walk.chedderWalking = Sprite("walking_mouse", 0, 0, 2, 3, active: false);
			walk.roadParent = new GameObject("road");
			walk.roadBlockOne = Sprite("block1", 0, -100);
			walk.roadBlockTwo = Sprite("block2", 0, -100);
			walk.walkScene = new GameObject("walk_scene");
			walk.walkScene.SetActive(false);
			walk.moveSpeedInMeters = 5;
			walk.walkDuration = 2;
			walk.comics = Comic("comics_snow");

			snowballs = scene.AddComponent<theme11_activity22_snowballs>();
			snowballs.enabled = false;
			var field = snowballs.sceneObject = Sprite("snow_field", 0, 0, 20, 12, active: false);
			// Parts put on the field keep the world positions given here, because SetParent is
			// told to keep them, and they show only when the field does.
			System.Func<string, float, float, bool, GameObject> onField = (name, x, y, tappable) =>
			{
				var go = Sprite(name, x, y, 1, 1, tappable);
				go.transform.SetParent(field.transform, true);
				return go;
			};
			// Nine cells in a row at y -3, 1.5 apart, from x -8 to x 4.
			for (int i = 0; i < 9; i++) cells[i] = onField("cell", -8 + i * 1.5f, -3, true);
			snowballs.arrowObject = onField("arrow", 0, 0, false);
			snowballs.gridObject = field;
			snowballs.gridCells = cells;
			snowballs.ballPrefab = Sprite("snowball", 0, -100);
			snowballs.abrisPrefab = Sprite("ring", 0, -100);
			snowballs.resultGlowPrefab = Sprite("glow", 0, -100);
			snowballs.moveSpeedInMeters = 40;
			snowballs.waitDuration = 0.5f;
			snowballs.answerBlockOne = onField("answer_three", 6, 4, true);
			snowballs.answerBlockTwo = onField("answer_six", 6, 2, true);
			snowballs.answerBlockThree = onField("answer_nine", 6, 0, true);
			// The answer blocks, and below them the numbers six and nine, start hidden.
			foreach (var block in new[] { snowballs.answerBlockOne, snowballs.answerBlockTwo, snowballs.answerBlockThree }) block.SetActive(false);
			snowballs.numberOne = onField("number_1", 4, 4, false);
			snowballs.numberTwo = onField("number_2", 4, 2, false);
			snowballs.numberThree = onField("number_3", 4, 0, false);
			snowballs.numberSix = onField("number_6", 8, 2, false);
			snowballs.numberNine = onField("number_9", 8, 0, false);
			snowballs.numberSix.SetActive(false);
			snowballs.numberNine.SetActive(false);
			snowballs.count_6Hint = Hint<hint_empty>();
			snowballs.count_9Hint = Hint<hint_empty>();
			choose = scene.AddComponent<theme11_activity23_choose>();
			choose.enabled = false;
		});

		Assert.True(Host.RunUntil(() => Said("touch_snow"), 10));
		// Only the comic and the first ask come before any tap.
		Assert.Equal(new[] { "comics_snow", "touch_snow" }, AudioSource.requests);
		for (int i = 0; i < 9; i++)
		{
			// Waits for the arrow to show before each tap.
			Assert.True(Host.RunUntil(() => snowballs.arrowObject.activeSelf, 20));
			Tap(cells[i]);
			// After the sixth snowball (i is 5) the count is asked: 5 is answered as wrong, and 6
			// is accepted and shows the number six.
			if (i == 5)
			{
				Assert.True(Host.RunUntil(() => Said("type_answer"), 20));
				Answer(snowballs.answerBlockTwo, keyboard, "5");
				Assert.Equal("incorrect_snowballs1", AudioSource.requests.Last());
				Answer(snowballs.answerBlockTwo, keyboard, "6");
				Assert.True(snowballs.numberSix.activeSelf);
			}
		}
		Assert.True(Host.RunUntil(() => Said("type_answer", 2), 20));
		// After all nine snowballs the second ask is answered with 9 on the third block.
		Answer(snowballs.answerBlockThree, keyboard, "9");

		// Finishing the snowballs enables the choose script and hides the grid.
		Assert.True(Host.RunUntil(() => choose.enabled, 20));
		Assert.False(snowballs.gridObject.activeSelf);
		Assert.True(RewardsService.isAlreadyRewarded(reward_enum.Game_22_1));
		Assert.True(RewardsService.isAlreadyRewarded(reward_enum.Game_22_2));
		NoErrors();
		// Past the comic and the first ask, the seven lines that start the counting.
		Assert.Equal(new[] { "how_much", "1", "2", "3", "its_one", "times_three", "is_three" }, AudioSource.requests.Skip(2).Take(7));
	}

	[Fact]
	public void Theme11TheChildPicksTheRightPictureAfterAWrongOneThenDressesTheSnowmanAndIsSentOnToTheMap()
	{
		KeptObjects();
		theme11_activity23_choose choose = null;
		theme11_activity24_creating_snowman snowman = null;
		GameObject wrong = null;
		var categories = new List<GameObject[]>();
		Host.Build(() =>
		{
			var scene = SceneObject("11");
			choose = scene.AddComponent<theme11_activity23_choose>();
			choose.chooseScene = Sprite("pictures", 0, 0, 12, 10, active: false);
			choose.correctAnswer = Sprite("right_picture", 3, 0, tappable: true);
			wrong = Sprite("wrong_picture", -3, 0, tappable: true);
			foreach (var picture in new[] { choose.correctAnswer, wrong }) picture.transform.SetParent(choose.chooseScene.transform, true);
			choose.With("wrongAnswers", new List<GameObject> { wrong });

			snowman = scene.AddComponent<theme11_activity24_creating_snowman>();
			snowman.enabled = false;
			snowman.createScene = Sprite("snow_scene", 0, 0, 12, 10, active: false);
			snowman.boardObject = Sprite("board", 0, -4, 12, 2);
			snowman.snowman = Sprite("snowman", 3, 0, 2, 6);
			snowman.redArrow = Sprite("red_arrow", -6, 0);
			// Three parts of each of five kinds, at x -3, -1 and 1 on y -4, named by kind and 1 to
			// 3.
			foreach (var kind in new[] { "hat", "eye", "nose", "mouth", "scarf" })
				categories.Add(Enumerable.Range(1, 3).Select(n => Sprite(kind + n, -5 + 2 * n, -4, tappable: true)).ToArray());
			foreach (var part in categories.SelectMany(c => c)) part.AddComponent<p1t11_snowman_part>();
			snowman.hats = categories[0];
			snowman.eyes = categories[1];
			snowman.noses = categories[2];
			snowman.mouthes = categories[3];
			snowman.scarves = categories[4];
			snowman.arrowYPositions = new[] { 3f, 2, 1, 0, -1 };
			// 25 positions, five per kind. i / 5 is integer division, so i 0 to 4 get y 3, i 5 to
			// 9 get y 2, down to i 20 to 24 at y -1, the same heights as arrowYPositions.
			snowman.objectsPositions = Enumerable.Range(0, 25).Select(i => new Vector2(0, 3 - i / 5)).ToArray();
			snowman.finalButton = Sprite("final_button", 5, 4, tappable: true).GetComponent<Collider2D>();
			snowman.restartButton = Sprite("restart_button", -5, 4, tappable: true).GetComponent<Collider2D>();
			snowman.hints = Enumerable.Range(0, 5).Select(i => (AbstractHint)Hint<hint_empty>()).ToList();
		});

		// Two frames pass before the first tap.
		Host.RunFrames(2);
		Tap(wrong);
		// The wrong picture is answered with "try_again", and the snowman activity does not start.
		Assert.Equal(new[] { "choose", "try_again" }, AudioSource.requests);
		Assert.False(snowman.enabled);
		Tap(choose.correctAnswer);
		Assert.True(Host.RunUntil(() => snowman.enabled, 10));
		Assert.True(RewardsService.isAlreadyRewarded(reward_enum.Game_23));
		Assert.False(choose.chooseScene.activeSelf);

		Host.RunFrames(2);
		// In each kind the three parts show, the middle one is tapped, and then all three hide.
		foreach (var category in categories)
		{
			Assert.All(category, part => Assert.True(part.activeSelf));
			Tap(category[1]);
			Assert.All(category, part => Assert.False(part.activeSelf));
		}
		// The dressed snowman: a copy of each part chosen, no longer to be chosen.
		Assert.Equal(5, Object.FindObjectsOfType<SpriteRenderer>().Count(r => r.name.EndsWith("2(Clone)") && !r.GetComponent<p1t11_snowman_part>()));
		Host.Click(snowman.finalButton.transform.position);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "map_part_one_scene", 20));
		Assert.True(RewardsService.isAlreadyRewarded(reward_enum.Game_24));
		Assert.Equal(new[] { "help_choose", "amazing" }, AudioSource.requests.Skip(2));
		NoErrors();
	}

	static GameObject Fading(GameObject go, float duration)
	{
		// The ground and the horizon get an appear_object of 0.5 s.
		go.AddComponent<appear_object>().duration = duration;
		return go;
	}

	[Fact]
	public void Theme12AfterTheDiveTheChildSpiesAFishAShellAndTheOctopusTappingAShellFirstAndFleesTheShark()
	{
		KeptObjects();
		// The sea's camera clips from behind the plane of the sprites (z 0), so camera_utils' view box holds the fish.
		Camera.main.nearClipPlane = -1;
		// A fixed seed makes the random parts of the swim the same from run to run.
		Random.seed = 1;
		theme12_activity25_swim_spy spy = null;
		theme12_activity26_subtracting subtracting = null;
		GameObject shell = null;
		Host.Build(() =>
		{
			var scene = SceneObject("12");
			var dive = scene.AddComponent<theme12_cut_1_horizontal_diving>();
			dive.diveScene = new GameObject("dive_scene");
			dive.diveScene.SetActive(false);
			dive.mouseLooking = Sprite("mouse_looking", 0, -2);
			dive.mouseShowing = Sprite("mouse_showing", 0, -2, active: false);
			dive.mouseShowingHand = Sprite("mouse_hand", 1, -2);
			dive.mouseShowingHand.AddComponent<Animator>().enabled = false;
			dive.mouseTurning = Sprite("mouse_turning", 0, -2, active: false);
			dive.mouseJumping = Sprite("mouse_jumping", 0, -2, active: false);
			dive.chedderBag = Sprite("bag", 1, -2, active: false);
			dive.groundScene = Fading(Sprite("ground", 0, -4, 19.2f, 3, active: false), 0.5f);
			dive.horizontScene = Fading(Sprite("horizon", 0, 0, 19.2f, 10, active: false), 0.5f);
			dive.redLineObject = Sprite("red_line", 0, 0, 19.2f, 0.1f, active: false);
			dive.redVerticalLine = Sprite("red_vertical_line", 0, 0, 0.1f, 10);
			dive.turnDuration = dive.jumpDuration = 1;
			dive.stopMoveJumpTime = 0.5f;

			spy = scene.AddComponent<theme12_activity25_swim_spy>();
			spy.enabled = false;
			spy.swimScene = new GameObject("swim_scene");
			spy.swimScene.SetActive(false);
			spy.spyScene = new GameObject("spy_scene");
			spy.spyScene.SetActive(false);
			spy.backgroundWater = Sprite("water", 0, -10, 20, 30);
			spy.mouseSwimming = new GameObject("mouse_swimming");
			var body = new GameObject("body");
			body.transform.parent = spy.mouseSwimming.transform;
			var swimming = Sprite("mouse_swimming", 0, 0);
			swimming.transform.parent = body.transform;
			spy.swimAnimator = swimming.AddComponent<Animator>();
			// The swimming mouse moves down at 5 units a second.
			spy.moveSpeed = new Vector2(0, -5);
			spy.fishPrefabs = new[] { Sprite("fish", 0, -100) };
			spy.bubblePrefabs = new[] { Sprite("bubble", 0, -100) };
			// The shell and the starfish lie near y -23, and the octopus is at (5, -22).
			shell = Sprite("shell", -6, -23, tappable: true);
			spy.shellsShrimpsStarfishes = new[] { shell, Sprite("starfish", -3, -23, tappable: true) };
			spy.octopusObject = Sprite("octopus", 5, -22, 2, 2, tappable: true);
			spy.spyFishHint = Hint<create_fader_hint>();
			spy.spyStarHint = Hint<create_fader_hint>();
			spy.spySquidHint = Hint<create_fader_hint>();
			spy.fishHints = Hint<hints_sequence>();
			spy.starHints = Hint<hints_sequence>();
			spy.squidHints = Hint<hints_sequence>();
			spy.fishSpeed = 1;
			spy.bubbleSpeed = 2;
			spy.shark1Prefab = Sprite("shark", 100, 0);
			spy.shark2Prefab = Sprite("shark", 100, 0);
			spy.sharkWaitTime = 1;
			spy.fallSpeed = -1;
			subtracting = scene.AddComponent<theme12_activity26_subtracting>();
			subtracting.enabled = false;
		});

		// Waits for the dive to enable the spy activity, after the four lines of the dive.
		Assert.True(Host.RunUntil(() => spy.enabled, 20));
		Assert.Equal(new[] { "look_horizon", "horizontal_lines", "vertical_lines", "undersea_dive_into_water" }, AudioSource.requests);
		Assert.True(Host.RunUntil(() => Said("starting_F"), 20));
		// A shell tapped while the fish is asked for ("starting_F") is answered with "try_again".
		Tap(shell);
		Assert.Equal("try_again", AudioSource.requests.Last());
		// Once the answer is said, the child is asked again.
		Assert.True(Host.RunUntil(() => Said("starting_F", 2), 5));
		// Fish are instances of the fish prefab, found by their "(Clone)" name.
		Tap(GameObject.Find("fish(Clone)"));
		// Each next ask is waited for until the reward for the last find has finished.
		Assert.True(Host.RunUntil(() => Said("starting_S") && !rewards_system.IsRewardingNow(), 20));
		// The same shell is now the right answer for "starting_S".
		Tap(shell);
		Assert.True(Host.RunUntil(() => Said("starting_O") && !rewards_system.IsRewardingNow(), 20));
		Tap(spy.octopusObject);
		Assert.True(Host.RunUntil(() => subtracting.enabled, 20));
		Assert.False(spy.swimScene.activeSelf);
		Assert.Equal("ocean_bottom", AudioSource.requests.Last());
		Assert.True(RewardsService.isAlreadyRewarded(reward_enum.Game_25_1));
		Assert.True(RewardsService.isAlreadyRewarded(reward_enum.Game_25_2));
		Assert.True(RewardsService.isAlreadyRewarded(reward_enum.Game_25_3));
		NoErrors();
	}

	// The child drags a sea creature onto a board cell, a little off its centre.
	static void Drag(GameObject go, Vector3 to)
	{
		Host.Drag(go.transform.position, to);
	}

	[Fact]
	public void Theme12TheChildLinesUpTheSeaCreaturesTapsTheShorterColumnFirstAndAfterTheComicIsSentOnToTheMap()
	{
		KeptObjects();
		theme12_activity26_subtracting sea = null;
		theme12_comics comic = null;
		var columns = new List<GameObject[]>();
		Host.Build(() =>
		{
			var scene = SceneObject("12");
			sea = scene.AddComponent<theme12_activity26_subtracting>();
			sea.chessScene = new GameObject("chess_scene");
			sea.chessScene.SetActive(false);
			sea.backgroundObject = Sprite("sea_bottom", 0, 0, 20, 12);
			sea.chestObject = Sprite("chest", 8, 5);
			sea.chestTopObject = Sprite("chest_top", 8, 6);
			sea.chestTopSpeed = -5;
			sea.chessCellObjectLight = Sprite("light_cell", 0, -100);
			sea.chessCellObjectDark = Sprite("dark_cell", 0, -100);
			sea.backLineObject = Sprite("back_line", 0, -100);
			sea.cellBackObject = Sprite("cell_back", 0, -100);
			sea.boardParent = new GameObject("board").transform;
			sea.letters = Enumerable.Range(0, 8).Select(i => Sprite("letter", 0, -100)).ToArray();
			sea.numbers = Enumerable.Range(0, 8).Select(i => Sprite("number", 0, -100)).ToArray();
			var kinds = new[] { "crab", "starfish", "seahorse", "coral", "blueshell", "oyster", "seaflower", "pinkshell" };
			// kinds and counts pair by index: 3 crabs, 8 starfish, 6 seahorses, 2 corals, 5 blue
			// shells, 1 oyster, 7 sea flowers and 4 pink shells.
			var counts = new[] { 3, 8, 6, 2, 5, 1, 7, 4 };
			// Creatures start in two columns at x 6.5 and 8 and rise 1.2 per pair, so creature n 3
			// is at (8, -4.8).
			for (int k = 0; k < kinds.Length; k++)
				columns.Add(Enumerable.Range(0, counts[k]).Select(n => Sprite(kinds[k], 6.5f + n % 2 * 1.5f, -6 + n / 2 * 1.2f, tappable: true)).ToArray());
			sea.crabs = columns[0];
			sea.starfishes = columns[1];
			sea.seahorses = columns[2];
			sea.corals = columns[3];
			sea.blueshells = columns[4];
			sea.oysters = columns[5];
			sea.seaflowers = columns[6];
			sea.pinkshells = columns[7];
			sea.mathEnterBlock = Sprite("math_enter", 0, 0, 4, 2);
			sea.mathWriteBlock = Sprite("math_write", 0, 0, 6, 2);
			sea.bubblePrefabs = new[] { Sprite("bubble", 0, -100) };
			sea.objectHint = Hint<create_fader_hint>();
			sea.columnHint = Hint<send_message_hint>();
			comic = scene.AddComponent<theme12_comics>();
			comic.enabled = false;
			var comicScene = new GameObject("comic_scene");
			comicScene.SetActive(false);
			comic.With("scene", comicScene).With("comics", Comic("comics_page1_picture1"));
		});
		// Row r of column c goes to ((c - 4) * 1.2 + 0.1, (r - 4) * 1.2 + 0.1), so crab 2 lands at
		// (-4.7, -2.3).
		System.Action<int> lineUp = column =>
		{
			for (int row = 0; row < columns[column].Length; row++)
				Drag(columns[column][row], new Vector3((column - 4) * 1.2f + 0.1f, (row - 4) * 1.2f + 0.1f, 0));
		};

		Assert.True(Host.RunUntil(() => Said("put_3_red_crabs"), 10));
		lineUp(0);
		Assert.True(Host.RunUntil(() => Said("put_8_starfishes"), 10));
		lineUp(1);
		Assert.True(Host.RunUntil(() => Said("crabs_or_starfishes"), 10));
		// Crabs, the shorter column, are tapped first and answered with "try_again", then the
		// starfish column is accepted, as the first string checked at the end shows.
		Tap(columns[0][0]);
		Tap(columns[1][0]);
		// The ask for each new column, then the question comparing it with the column before.
		var moves = new[] { "put_6_seahorses", "put_2_seaweeds", "put_5_blueshells", "put_1_oyster", "put_7_flowers", "put_4_pinkshells" };
		var asks = new[] { "more_starfish", "more_seahorses", "more_seaweed", "more_blueshells", "more_oyster", "more_flowers" };
		for (int step = 0; step < 6; step++)
		{
			Assert.True(Host.RunUntil(() => Said(moves[step]), 20));
			lineUp(step + 2);
			Assert.True(Host.RunUntil(() => Said(asks[step]), 10));
			// Taps the longer of the new column and the one before it. At step 0 that is starfish
			// (8 against 6 seahorses), and at step 1 seahorses (6 against 2 corals).
			Tap(columns[columns[step + 2].Length > columns[step + 1].Length ? step + 2 : step + 1][0]);
		}
		// The last comparison leads to the comic, and after it the map loads.
		Assert.True(Host.RunUntil(() => comic.enabled, 60));
		Assert.True(RewardsService.isAlreadyRewarded(reward_enum.Game_26));
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "map_part_one_scene", 10));
		// Joined with spaces so that runs of sounds can be checked as substrings.
		var said = string.Join(" ", AudioSource.requests);
		Assert.Contains("crabs_or_starfishes try_again starfish_more 1 2 3 4 5 5_more_starfish put_6_seahorses", said);
		Assert.Contains("but_lets_count 1 2 3 7-3=4 comics_page1_picture1", said);
		NoErrors();
	}
}
