/*
 * Plays gf_theme5 from start to end using only simulated taps, drags and frames. Every story step
 * sits on one scene object except the squares step, which sits on the camera. Before each input
 * the test waits for spoken sound requests and narrator silence, so its order follows the
 * narration: fourteen hint-guided crawls, six letter drags, nine square taps, four drawn squares
 * and two answer presses. Rewards Game_13_1, Game_13_2, Game_14 and Game_15 are checked along the
 * way. The run must end on the part-one map with gf_theme6 requested and no logged error.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// gf_theme5: the walk to the pyramid, the letters collected on the board, the secret shapes,
// the tunnel and the squares on the wall, from theme5_cut1_parallax to the request for gf_theme6.
public class EgyptSceneTests : SceneTest
{
	/// <summary>
	/// Parents the child first and then sets its local position, so the offset is relative to the
	/// parent. It returns the child so the call can sit inside an assignment.
	/// </summary>
	static GameObject Child(GameObject parent, GameObject child, Vector3 local)
	{
		child.transform.parent = parent.transform;
		child.transform.localPosition = local;
		return child;
	}

	/// <summary>
	/// Deactivates and returns the object, so a hidden object can be built in one expression.
	/// </summary>
	static GameObject Hidden(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// The hint starts disabled, sits on its own object named after its message, and is aimed at
	/// the receiver.
	/// </summary>
	static send_message_hint Hint(GameObject receiver, string message)
	{
		var hint = new GameObject(message).AddComponent<send_message_hint>().With("objectToNotify", receiver).With("message", message);
		hint.enabled = false;
		return hint;
	}

	// The child holds the finger down and draws through the given corners, then lifts it.
	static void Draw(params Vector3[] corners)
	{
		// Each edge is split into 20 equal steps with a frame after each. A five-corner square is
		// therefore drawn over 80 moves, plus the press and release frames.
		Host.Press(corners[0]);
		Host.Frame();
		for (int i = 1; i < corners.Length; i++)
			for (int step = 1; step <= 20; step++)
			{
				Host.MoveMouse(Vector3.Lerp(corners[i - 1], corners[i], step / 20f));
				Host.Frame();
			}
		Host.Release();
		Host.Frame();
	}

	static Vector3 P(float x, float y) { return new Vector3(x, y, 0); }

	[Fact]
	public void TheChildCollectsTheLettersOpensTheDoorAndCountsFourteenSquares()
	{
		visual_manager narrator = null;
		GameObject finalButton = null, wrongButton = null;
		GameObject[] letters = null, symbols = null;
		Host.Build(() =>
		{
			GameObject prefabs;
			// AddCommonParts returns the narrator and hands back the prefab holder through
			// prefabs, which the Prefab calls below read from.
			narrator = StorySceneParts.AddCommonParts("5", out prefabs);
			var scene = narrator.gameObject;
			var camera = GameObject.Find("Main Camera");

			var walk = new GameObject("walk");
			walk.AddComponent<disappear_object>().enabled = false;
			var chedder = StorySceneParts.Sprite("chedder", Vector3.zero, 1, touchable: false);
			chedder.AddComponent<Animator>();
			chedder.AddComponent<disappear_object>().enabled = false;
			var cut1 = scene.AddComponent<theme5_cut1_parallax>();
			// walk groups the desert, road and pyramid, so cut1 and act13 receive them as one
			// container.
			cut1.containerToFinalFade = walk;
			cut1.backgroundObject = Child(walk, StorySceneParts.Sprite("desert", Vector3.zero, 20, touchable: false), Vector3.zero);
			cut1.roadParent = Child(walk, new GameObject("road"), Vector3.zero);
			cut1.roadBrickOne = StorySceneParts.Prefab(prefabs, "brick_one", touchable: false);
			cut1.roadBrickTwo = StorySceneParts.Prefab(prefabs, "brick_two", touchable: false);
			cut1.chedderObject = chedder;
			cut1.zoomPyramide = Child(walk, StorySceneParts.Sprite("pyramid", Vector3.zero, 4, touchable: false), new Vector3(6, 0, 0));
			cut1.moveSpeedInMeters = 5;
			cut1.finalZoom = 3;
			cut1.zoomDuration = 0.5f;

			var collecting = Hidden(new GameObject("collecting"));
			collecting.AddComponent<appear_object>().duration = 0.5f;
			var board = Child(collecting, StorySceneParts.Sprite("board", Vector3.zero, 8), new Vector3(0, 0, 1));
			var letter = Enumerable.Range(0, 7).Select(i => StorySceneParts.Prefab(prefabs, "letter" + i, touchable: false)).ToArray();
			var act13 = scene.AddComponent<theme5_activity13_collecting>();
			act13.sceneContainer = collecting;
			act13.prevSceneContainer = walk;
			act13.chedderObject = StorySceneParts.Sprite("beetle", Vector3.zero, 1, touchable: false);
			act13.boardObject = board;
			act13.finalLettersObject = Hidden(new GameObject("final_letters"));
			act13.square_highPrefab = StorySceneParts.Prefab(prefabs, "square_high", touchable: false);
			// The same stone prefab fills all four square slots.
			act13.square_1 = act13.square_2 = act13.square_3 = act13.square_4 = StorySceneParts.Prefab(prefabs, "stone", touchable: false);
			act13.squareHint = Hint(scene, "highlightSquareToPush");
			act13.runDuration = act13.chedderRunDuration = 0.2f;
			// One array of seven letter prefabs serves as both the letters with symbols and the
			// small symbols.
			act13.lettersWithSymbols = act13.smallLetterSymbolPrefabs = letter;
			act13.bugPrefabs = new[] { StorySceneParts.Prefab(prefabs, "bug", "egypt_bug") };

			var entrance = new GameObject("entrance");
			entrance.AddComponent<disappear_object>();
			entrance.AddComponent<appear_object>().enabled = false;
			entrance.SetActive(false);
			var shapes = Hidden(new GameObject("secret_shapes"));
			shapes.AddComponent<appear_object>().enabled = false;
			var cut2 = scene.AddComponent<theme5_cut2_walking_further>();
			cut2.sceneContainer = entrance;
			cut2.chedderObject = chedder;
			cut2.finalPyramide = Child(entrance, StorySceneParts.Sprite("entrance_pyramid", Vector3.zero, 4, touchable: false), new Vector3(30, 0, 0));
			cut2.dragNDropScene = shapes;
			cut2.moveSpeedInMeters = 10;
			cut2.walkDuration = 0.5f;
			cut2.finalZoom = 3;
			// Not a whole number of frames: the scene's fade and the zoom end on the same frame.
			cut2.zoomDuration = 0.55f;

			// Letters sit in a row at x = 2i - 6, from -6 to 6, at y = -3, each straight below its
			// symbol at y = 2. Letter 3, for instance, is at (0, -3) under symbol 3 at (0, 2).
			letters = Enumerable.Range(0, 7).Select(i => Child(shapes, StorySceneParts.Sprite("letter" + i, Vector3.zero, 1), new Vector3(2 * i - 6, -3, 0))).ToArray();
			symbols = Enumerable.Range(0, 7).Select(i => Child(shapes, StorySceneParts.Sprite("symbol" + i, Vector3.zero, 1, touchable: false), new Vector3(2 * i - 6, 2, 0))).ToArray();
			var act14 = scene.AddComponent<theme5_activity14_dragndrop_coroutines>();
			act14.hint = Hint(scene, "dragndropHint");
			act14.sceneObject = shapes;
			act14.doorObject = Child(shapes, StorySceneParts.Sprite("door", Vector3.zero, 2, touchable: false), new Vector3(0, 4, 2));
			act14.pyramideWall = Child(shapes, StorySceneParts.Sprite("wall", Vector3.zero, 10, touchable: false), new Vector3(0, 0, 3));
			act14.backPlane = Hidden(new GameObject("back_plane"));
			act14.doorSpeed = 4;
			act14.letters = letters;
			act14.symbols = symbols;
			act14.cheddarHand = Hidden(StorySceneParts.Sprite("hand", new Vector3(0, -4, 0), 1, touchable: false));

			var tunnel = Hidden(new GameObject("tunnel"));
			var walker = Child(tunnel, StorySceneParts.Sprite("tunnel_chedder", Vector3.zero, 1, touchable: false), Vector3.zero);
			walker.AddComponent<Animator>();
			var cut3 = scene.AddComponent<theme5_cut3_tunnel>();
			cut3.lightObject = new GameObject("light");
			cut3.chedderObject = walker;
			cut3.tunnelObjects = tunnel;
			cut3.backgroundPlane = Child(tunnel, StorySceneParts.Sprite("tunnel_wall", Vector3.zero, 24, touchable: false), new Vector3(0, 0, 5));
			cut3.moveSpeedInMeters = 10;

			var wall = Hidden(new GameObject("squares_wall"));
			var numbers = Hidden(Child(wall, new GameObject("numbers"), Vector3.zero));
			// The right answer 14 sits at (5, -4) and the wrong answer 12 at (-5, -4), both inside
			// the hidden numbers group.
			finalButton = Child(numbers, StorySceneParts.Sprite("brick_14", Vector3.zero, 1), new Vector3(5, -4, 0));
			wrongButton = Child(numbers, StorySceneParts.Sprite("brick_12", Vector3.zero, 1), new Vector3(-5, -4, 0));
			var board2x2 = Child(wall, new GameObject("board2x2"), Vector3.zero);
			for (int i = 0; i < 4; i++) Hidden(Child(board2x2, new GameObject("square" + i), Vector3.zero));
			var cut4 = camera.AddComponent<theme5_cut4_squares>();
			cut4.sceneContainer = wall;
			cut4.sceneObjects = Child(wall, new GameObject("scene_objects"), Vector3.zero);
			cut4.chedderHand = Hidden(StorySceneParts.Sprite("drawing_hand", Vector3.zero, 1, touchable: false));
			cut4.numbersContainer = numbers;
			cut4.finalButton = finalButton;
			cut4.backPadObject = Child(wall, StorySceneParts.Sprite("back_pad", Vector3.zero, 4, touchable: false), Vector3.zero);
			cut4.lightObject = new GameObject("wall_light");
			cut4.linePartPrefab = StorySceneParts.Prefab(prefabs, "line_part", touchable: false);
			cut4.linesParent = new GameObject("lines");
			cut4.hint = Hint(camera, "makeHint");
			cut4.betweenBlocksTime = 0.2f;
			cut4.moveSpeedInMeters = 10;
			cut4.fadeDuration = 0.3f;
			// One 0.1 s pause for each of the seven words laid out at x = 0 to 6 along y = 4.
			cut4.timeBetweenWords = Enumerable.Repeat(0.1f, 7).ToArray();
			cut4.wordsToShow = Enumerable.Range(0, 7).Select(i => Child(wall, StorySceneParts.Sprite("word" + i, Vector3.zero, 1, touchable: false), new Vector3(i, 4, 0))).ToArray();
			cut4.board3x3 = Child(wall, StorySceneParts.Sprite("board3x3", Vector3.zero, 6, touchable: false), Vector3.zero);
			cut4.board2x2 = board2x2;
			cut4.squareHighPrefab = act13.square_highPrefab;
			cut4.textObject = new GameObject("text");
			cut4.new14Sprite = Resources.Load<Sprite>("brick_14_lit");
			// Only the 12 button is listed as incorrect.
			cut4.incorrectButtons = new List<Collider2D> { wrongButton.GetComponent<Collider2D>() };

			// Every step but cut1 starts disabled, so cut1 alone runs on the first frames.
			foreach (var part in new MonoBehaviour[] { act13, cut2, act14, cut3, cut4 }) part.enabled = false;
		});

		// Fourteen crawls over seven letters: before each the child asks for a hint and taps the lit square.
		for (int leg = 1; leg <= 14; leg++)
		{
			// Each leg waits up to 20 seconds for the leg-th crawl_ request while the hint button
			// shows. GameObject.Find returns null if the lit square is not active yet, and reading
			// its transform would then fail the test.
			Assert.True(Host.RunUntil(() => AudioSource.requests.Count(r => r.StartsWith("crawl_")) == leg && StorySceneParts.HintButton.activeSelf, 20));
			Host.Click(StorySceneParts.HintButton.transform.position);
			Host.Click(GameObject.Find("square_high(Clone)").transform.position);
		}
		// letters[0] is active in the hierarchy only once the shapes container is switched on,
		// which ends the collecting wait.
		Assert.True(Host.RunUntil(() => letters[0].activeInHierarchy, 30));
		Assert.True(RewardsService.isAlreadyRewarded(reward_enum.Game_13_1) && RewardsService.isAlreadyRewarded(reward_enum.Game_13_2));
		Assert.Contains("praohha", AudioSource.requests);

		// After the demonstration the child drags the other six letters onto their shapes.
		Assert.True(Host.RunUntil(() => AudioSource.requests.Contains("try_match") && !narrator.isPlaying(), 30));
		for (int i = 1; i < 7; i++)
		{
			Host.Press(letters[i].transform.position);
			Host.Frame();
			Host.MoveMouse(symbols[i].transform.position);
			Host.Frame();
			Host.Release();
			Host.Frame();
			// Exact equality: the released letter must have snapped onto its symbol, not just been
			// dropped near it.
			Assert.True(symbols[i].transform.position == letters[i].transform.position);
		}
		// GameObject.Find only sees active objects, so this waits for the tunnel to be switched
		// on.
		Assert.True(Host.RunUntil(() => GameObject.Find("tunnel") != null, 20));
		Assert.True(RewardsService.isAlreadyRewarded(reward_enum.Game_14));

		// On the wall: the child touches the nine small squares, then draws the other three 2x2 squares and the big one.
		Assert.True(Host.RunUntil(() => AudioSource.requests.Contains("more_squares"), 30));
		// Cells run left to right and top to bottom at x and y in {-2, 0, 2}. Cell 5, for example,
		// gives column 2 and row 1, so the tap lands at (2, 0).
		for (int cell = 0; cell < 9; cell++) Host.Click(P(2 * (cell % 3) - 2, 2 - 2 * (cell / 3)));
		// "10" is spoken before any stroke, so the tenth square is counted without the child
		// drawing it. The half second that follows separates the count from the first stroke.
		Assert.True(Host.RunUntil(() => AudioSource.requests.Contains("10") && !narrator.isPlaying(), 10));
		Host.RunSeconds(0.5f);
		// Each stroke closes a 4-by-4 square around four cells. This one spans x and y from -3 to
		// 1, the lower-left block of the 3x3 board.
		Draw(P(-3, 1), P(-3, -3), P(1, -3), P(1, 1), P(-3, 1));
		Host.RunSeconds(0.5f);
		Draw(P(-1, 3), P(-1, -1), P(3, -1), P(3, 3), P(-1, 3));
		Host.RunSeconds(0.5f);
		Draw(P(-1, 1), P(-1, -3), P(3, -3), P(3, 1), P(-1, 1));
		Host.RunSeconds(0.5f);
		// The last stroke runs around the whole board, from -3 to 3 on both axes.
		Draw(P(-3, 3), P(-3, -3), P(3, -3), P(3, 3), P(-3, 3));
		// Keeping only two-character requests that start with a digit leaves just the counts. Nine
		// small squares, four 2x2 squares and one big square give the final 14.
		Assert.Equal(new[] { "10", "11", "12", "13", "14" }, AudioSource.requests.Where(r => r.Length == 2 && char.IsDigit(r[0])).ToArray());

		// Asked how many, the child first presses 12 and hears to count again, then presses 14.
		Assert.True(Host.RunUntil(() => finalButton.activeInHierarchy && !narrator.isPlaying(), 10));
		Host.Click(wrongButton.transform.position);
		// The wrong answer plays its retry line and leaves the question open for the next press.
		Assert.Equal("incorrect_counting_squares2", AudioSource.requests.Last());
		Host.Click(finalButton.transform.position);
		// The correct press ends the scene, and the map gets up to 20 seconds to load.
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "map_part_one_scene", 20));
		Assert.Equal("gf_theme6", StorySceneParts.NextScene());
		Assert.True(RewardsService.isAlreadyRewarded(reward_enum.Game_15));
		// Any log line starting with "Error" during the whole run fails the test.
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Error"));
	}
}
