/*
 * Tests part 2 theme 7. First, screen_108 speaks its clips and then loads the activity scene.
 * Second, activity 39 runs under an episodes manager: the product is shown, the cell framed, the
 * hints set, then the activity. Crate lays out a 3 by 3 crate with row and column labels. Lit,
 * Bottles and Framed read its state by object name, while Answer taps a cap and types on the
 * keyboard.
 */
using UnityEngine;
using Xunit;

// Part 2 theme 7: screen_108 and activity 39, the bottle crates.
public class BottleCratesTests : StorySceneTest
{
	static visual_manager Voice(GameObject go)
	{
		var voice = go.AddComponent<visual_manager>();
		voice.partNumber = 2;
		voice.themeNumber = "7";
		return voice;
	}

	[Fact]
	public void Screen108SaysItsThreeClipsInTurnAndThenLoadsTheActivity()
	{
		Host.Build(() =>
		{
			SceneFlowScene.MainCamera();
			SceneFlowScene.Dispatcher(false);
			var go = new GameObject("screen_108");
			Voice(go);
			go.AddComponent<screen_108>();
		});

		// A tap while the king speaks skips nothing.
		Host.RunSeconds(1.5f);
		Host.Click(Vector3.zero);
		// After 1.5 seconds and the tap, only the first two clips have been requested and no level
		// is loaded yet.
		Assert.Equal(new[] { "trumpet_blow", "you_can_help" }, AudioSource.requests);
		Assert.Equal("", Application.loadedLevelName);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "gf_p2theme7_activity", 3));
		Assert.Equal(new[] { "trumpet_blow", "you_can_help", "use_multiplication" }, AudioSource.requests);
	}

	// The crate as the scene holds it: cells cell_ij (0-based) with both sprites, a frame and a bottle
	// whose cap shows the product, and the labels num_c_n and num_r_n (1-based).
	static bottle_holder Crate()
	{
		for (int i = 0; i < 3; i++)
			for (int j = 0; j < 3; j++)
			{
				// Cell ij, 0-based, is centred at (2j - 2, 2 - 2i), so cell_12 sits at (2, 0); the
				// row labels stand at x -4 and the column labels at y 4.
				var cell = Sprite("cell_" + i + j, null, 2 * j - 2, 2 - 2 * i);
				Sprite("normal_sprite", cell, 2 * j - 2, 2 - 2 * i);
				Sprite("highlight_sprite", cell, 2 * j - 2, 2 - 2 * i, 1, 1, false);
				Sprite("frame", cell, 2 * j - 2, 2 - 2 * i, 1, 1, false);
				var cap = Tappable("cap", Sprite("bottle", cell, 2 * j - 2, 2 - 2 * i), 2 * j - 2, 2 - 2 * i);
				// Each cap starts hidden and not tappable; Bottles reads its renderer to tell
				// whether a cell is filled.
				cap.GetComponent<BoxCollider2D>().enabled = cap.GetComponent<SpriteRenderer>().enabled = false;
			}
		for (int n = 1; n <= 3; n++)
			foreach (var label in new[] { Sprite("num_c_" + n, null, 2 * n - 4, 4), Sprite("num_r_" + n, null, -4, 4 - 2 * n) })
			{
				Sprite("normal_sprite", label, 0, 0);
				Sprite("highlight_sprite", label, 0, 0, 1, 1, false);
			}
		return new GameObject("bottle_holder").AddComponent<bottle_holder>();
	}

	static bool Lit(string name) { return GameObject.Find(name).transform.Find("highlight_sprite").gameObject.activeSelf; }

	static bool Bottles(int row, int column) { return GameObject.Find("cell_" + (row - 1) + (column - 1)).transform.Find("bottle/cap").GetComponent<SpriteRenderer>().enabled; }

	static bool Framed(int row, int column) { return GameObject.Find("cell_" + (row - 1) + (column - 1)).transform.Find("frame").gameObject.activeSelf; }

	// The child taps the cap of a cell and types a number on the touch keyboard.
	static void Answer(int row, int column, string number)
	{
		// Row 2, column 3 gives (2, 0), the centre of cell_12.
		Host.Click(new Vector3(2 * column - 4, 4 - 2 * row, 0));
		Host.Type(number);
		// The typing is finished by setting done on the active keyboard, then three frames run.
		Object.FindObjectOfType<native_keyboard>().activeKeyboard().done = true;
		Host.RunFrames(3);
	}

	[Fact]
	public void Activity39ShowsAProductThenAnswersAWrongOneWithTheFailSoundAndTheHintAndMovesOnAfterTheRightOne()
	{
		Host.Build(() =>
		{
			MainCamera();
			SceneFlowScene.Dispatcher(false);
			GameObject hintButton;
			HintSystem(out hintButton);
			var crate = Crate();
			var go = new GameObject("scene");
			var voice = Voice(go);
			var show = go.AddSwitchedOff<multiplication_sequence>().With("bottleHolder", crate).With("visualManager", voice)
				.With("soundsRowNumber", new[] { "2" }).With("soundsColumnNumber", new[] { "2" }).With("soundProduct", "4").With("row", 2).With("column", 2);
			var frame = go.AddSwitchedOff<highlight_cell>().With("bottleHolder", crate).With("row", 2).With("column", 2);
			var activity = go.AddSwitchedOff<activity_39>().With("bottleHolder", crate).With("visualManager", voice)
				.With("failSoundID", "try_again").With("keyboard", new GameObject("keyboard").AddComponent<native_keyboard>());
			var hint = go.AddComponent<activity_39_hint_new>().With("visualManager", voice).With("activity", activity).With("bottleHolder", crate);
			hint.enabled = false;
			var hints = go.AddSwitchedOff<set_hint_episode>().With("hints", new AbstractHint[] { hint });
			var manager = go.AddComponent<episodes_manager>();
			manager.nextScene = scenes_enum.P2_7_outro;
			// The episodes are listed in the order the test expects them, and the outro named here
			// is the scene the last assertion waits for.
			manager.episodes = new AbstractEpisode[] { show, frame, hints, activity };
		});

		Assert.True(Host.RunUntil(() => AudioSource.requests.Count == 2, 5));
		Assert.True(Lit("num_r_2") && Lit("num_c_2"));
		Assert.True(Host.RunUntil(() => Lit("cell_12"), 5));
		// The example product is row 2 times column 2, answer 4.
		Assert.Equal(new[] { "2", "2", "4" }, AudioSource.requests);
		Assert.True(Bottles(2, 2) && Framed(2, 2));
		// Next the activity asks for row 2, column 3, the lit cell_12.
		Assert.True(Lit("num_r_2") && Lit("num_c_3"));

		Answer(2, 3, "5");
		// 5 is wrong for 2 times 3, so the fourth request is the fail sound and the cell stays
		// without a bottle.
		Assert.Equal("try_again", AudioSource.requests[3]);
		Assert.False(Bottles(2, 3));
		Host.Click(new Vector3(8, 4, 0));
		Assert.True(Host.RunUntil(() => AudioSource.requests.Contains("hint_mathematic2_2"), 20));
		// Requests 4 to 13 are the hint: it counts 1 to 6 and names 6, with its own clips between.
		Assert.Equal(new[] { "hint_mathematic1", "1", "2", "3", "4", "5", "6", "hint_mathematic2_1", "6", "hint_mathematic2_2" }, AudioSource.requests.GetRange(4, 10));

		Answer(2, 3, "6");
		Assert.True(Bottles(2, 3) && !Framed(2, 2));
		// With 6 right, the frame leaves cell 2,2 and the next lit cell is cell_20, row 3 column
		// 1.
		Assert.True(Lit("cell_20") && !Lit("cell_12"));
		// The last row, 3, 6 and 9, finishes the crate.
		Answer(3, 1, "3");
		Answer(3, 2, "6");
		Answer(3, 3, "9");
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "gf_p2theme7_outro", 2));
	}
}
