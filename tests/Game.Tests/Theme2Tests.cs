/*
 * Plays theme 2's volcano scene. A move_camera_theme2 script gets the road, Cheddar's walking and
 * catching forms, the cloud, the volcano and two kinds of square, and the test drives it with a
 * held, moving pointer and with clicks. Squares are found through their move_caught_square_theme2
 * component and sorted left to right, so the indexes the test clicks follow their order on the
 * ground. The test checks eight catches, a counting slip, the in-order count, three touch rounds,
 * the rewards and the saved next theme.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Theme 2's volcano, from Cheddar's walk to the request of theme 3.
public class Theme2Tests : StorySceneTest
{
	// A square the volcano throws and the clouds drop: Cheddar catches it and it slides to the ground.
	static GameObject Square(string name, GameObject prefabs)
	{
		var square = Tappable(name, prefabs, 0, 0);
		// The tag is "arcade_" plus the name, which matches the tag names given to the scene
		// below.
		square.tag = "arcade_" + name;
		square.AddComponent<move_caught_square_theme2>().shaderColorToBlink = "_Color";
		// Starts disabled, and the falling filter below treats a square whose slide is still off
		// as not yet caught.
		square.GetComponent<move_caught_square_theme2>().enabled = false;
		return square;
	}

	static List<GameObject> Squares(System.Func<GameObject, bool> which)
	{
		// Ordered by x, so index 0 is the leftmost square.
		return Object.FindObjectsOfType<move_caught_square_theme2>().Select(s => s.gameObject).Where(which).OrderBy(s => s.transform.position.x).ToList();
	}

	[Fact]
	public void TheChildCatchesEightSquaresCountsThemAfterASlipAndTouchesThreeSevenAndFive()
	{
		TextMesh counter = null;
		move_camera_theme2 scene = null;
		Host.Build(() =>
		{
			counter = RewardSystem();
			var flow = Object.FindObjectOfType<scene_event_dispatcher>();
			// Appends an update_game_progress_handler to the handlers the dispatcher already has
			// and writes the whole list back to it.
			var handlers = new List<scene_event_handler>(flow.GetComponentsInChildren<scene_event_handler>()) { flow.gameObject.AddComponent<update_game_progress_handler>() };
			flow.With("handlers", handlers.ToArray());
			List<AbstractHint> hints;
			GameObject prefabs;
			scene = SceneScript<move_camera_theme2>("2", out hints, out prefabs);
			scene.backgroundObject = Sprite("background", null, 0, 0, 19.2f, 10.8f);
			scene.roadObject = new GameObject("road");
			scene.roadBrickOne = Sprite("brick1", prefabs, 0, 0, 1.5f, 1);
			scene.roadBrickTwo = Sprite("brick2", prefabs, 0, 0, 1.5f, 1);
			scene.cheddarWalkingObject = Sprite("cheddar_walking", null, -8, -3.4f);
			scene.cheddarWalkingObject.AddComponent<Animator>();
			scene.cheddarCatchingObject = Sprite("cheddar_catching", null, 0, -3.4f, 1, 1, false);
			scene.cheddarCatchingObject.AddComponent<Animator>();
			scene.chedderHandCatching = Sprite("hand", scene.cheddarCatchingObject, 0, -2.2f, 1.5f, 0.5f);
			scene.arcadeCloudObject = Sprite("cloud", prefabs, 0, 4, 2, 1);
			var cloud = scene.arcadeCloudObject.AddComponent<move_cloud_theme2>();
			cloud.cloudSpeedInMeters = 20;
			cloud.sign = 1;
			cloud.enabled = false;
			scene.volcanoObject = Sprite("volcano", null, 3, -2, 4, 3);
			scene.volcanoMagma1Object = Sprite("magma1", scene.volcanoObject, 3, 0);
			scene.volcanoMagma2Object = Sprite("magma2", scene.volcanoObject, 3, 0);
			scene.volcanoMagma3Object = Sprite("magma3", scene.volcanoObject, 3, 0);
			scene.shotPrimitives = new[] { Square("black_square", prefabs), Square("white_square", prefabs) };
			scene.brokenPrimitives = new[] { Sprite("broken_black", prefabs, 0, 0), Sprite("broken_white", prefabs, 0, 0) };
			scene.abrisObject = Sprite("abris", prefabs, 0, 0);
			scene.abrisForSquare = Sprite("abris_square", prefabs, 0, 0);
			scene.arrowCountingFirst = Sprite("arrow_count", null, 0, 0, 1, 1, false);
			scene.blackSquareNumber = 0; scene.whiteSquareNumber = 1;
			scene.moveSpeedInMeters = 5; scene.runSpeedInMeters = 30; scene.shotSpeedInMeters = 20;
			scene.fallSpeedInMeters = 10; scene.abrisFadeDuration = 0.2f;
			// A collider the size of the 19.2 by 10.8 view, given to the scene as the area in
			// which pointer moves are read.
			var sky = Tappable("sky", null, 0, 0);
			sky.transform.localScale = new Vector3(19.2f, 10.8f, 1);
			scene.With("colliderToMoveMouse", sky.GetComponent<Collider2D>()).With("arcadeHint", hints[0]).With("countingFirstHint", hints[0])
				.With("playTouchHint", hints[0]).With("blackSquareTagName", "arcade_black_square").With("whiteSquareTagName", "arcade_white_square");
		});

		Assert.True(Host.RunUntil(() => AudioSource.requests.Contains("catch_squares"), 40));
		Assert.Contains("island_volcano_explode", AudioSource.requests);

		// The child holds a finger under the lowest falling square, and Cheddar runs there to catch it.
		Host.Press(new Vector3(0, -3));
		// Allows up to 180 seconds for the whole catching round.
		Assert.True(Host.RunUntil(() =>
		{
			// A square counts as falling when it has no parent, its slide is off and it is above y
			// -2, just over the hand at -2.2.
			var falling = Squares(s => s.transform.parent == null && !s.GetComponent<move_caught_square_theme2>().enabled && s.transform.position.y > -2);
			// Moves the held pointer to the x of the lowest falling square, keeping y at -3.
			if (falling.Count > 0) Host.MoveMouse(new Vector3(falling.OrderBy(s => s.transform.position.y).First().transform.position.x, -3));
			return AudioSource.requests.Contains("did_it");
		}, 180));
		Host.Release();
		// Three seconds let the caught squares slide down before the ones below y -3.5 are read.
		Host.RunSeconds(3);
		var caught = Squares(s => s.transform.position.y < -3.5f);
		Assert.Equal(8, caught.Count);

		// Counting: the second square before the first is a slip, then they are counted in order.
		Host.Click(caught[1].transform.position);
		// Clicking caught[1], the second from the left, is answered at once with
		// "incorrect_highlight_squares".
		Assert.Contains("incorrect_highlight_squares", AudioSource.requests);
		Host.RunSeconds(1.2f);
		foreach (var square in caught)
		{
			Host.Click(square.transform.position);
			Host.RunSeconds(1.2f);
		}
		// Eight squares are clicked, but exactly count_1 to count_7 are expected, in that order.
		Assert.Equal(Enumerable.Range(1, 7).Select(n => "count_" + n), AudioSource.requests.Where(r => r.StartsWith("count_")));
		Assert.Contains("lets_play", AudioSource.requests);

		// Each round clicks the leftmost amount of squares: 3, then 7, then 5.
		foreach (int amount in new[] { 3, 7, 5 })
		{
			foreach (var square in caught.Take(amount)) Host.Click(square.transform.position);
			Host.RunSeconds(1.5f);
		}
		// Each right answer is followed by the next amount asked for: 7 after 3, 5 after 7, then
		// the closing praise.
		Assert.Equal(new[] { "press_7", "press_5", "thats_great" }, AudioSource.requests.Where(r => r.StartsWith("press_") || r == "thats_great"));
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "map_part_one_scene", 10));
		Assert.True(new[] { reward_enum.Game_05, reward_enum.Game_06, reward_enum.Game_07 }.All(RewardsService.isAlreadyRewarded));
		Assert.Equal("4", counter.text);
		Assert.Equal("gf_theme3", GamePreferences.GetString("GF_CURRENT_THEME", ""));
	}
}
