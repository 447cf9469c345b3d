/*
 * Builds theme 17's chest scene from sprites and three episodes that an episodes_manager runs in
 * order: the characters drop, the camera walks them along the background, then the chest game asks
 * for a count. The test waits for the count's question and checks where the walk stopped. It then
 * gives a wrong answer and the right one, and follows the stripe down to the change of scene.
 */
using UnityEngine;
using Xunit;

// Part 2, theme 17: the king and Cheddar come down, walk with the camera to the end of the
// background, and the child counts the treasure on the chest.
public class Theme17ChestGameTests : StorySceneTest
{
	[Fact]
	public void TheWalkEndsAtTheBackgroundsEdgeThenAWrongCountIsToldAndTheRightOneLowersTheStripe()
	{
		// Assigned inside Host.Build and read by the assertions after it.
		Camera camera = null;
		GameObject background = null, characters = null, stripe = null, correct = null, hintButton = null;
		GameObject[] numbers = null;
		Host.Build(() =>
		{
			camera = MainCamera();
			SceneFlowScene.Dispatcher(false);
			var hint = HintSystem(out hintButton)[0];
			// Centred at x 10 and 40 wide, so its right edge is at x 30, where the walk has to
			// stop.
			background = Sprite("background", null, 10, 0, 40, 10);
			characters = new GameObject("king_and_cheddar");
			Sprite("king", characters, -1, 2);
			Sprite("cheddar", characters, 1, 2);
			stripe = Sprite("stripe", null, 23, 0, 6, 1);
			numbers = new[] { Tappable("number_1", null, 21, 0), Tappable("number_2", null, 23, 0), Tappable("number_3", null, 25, 0) };
			correct = Sprite("number_2_gold", null, 0, 0, 1, 1, false);
			var scene = new GameObject("scene");
			var voice = Narrator(scene, "17");
			voice.partNumber = 2;
			var down = scene.AddSwitchedOff<p2theme17_characters_down>().With("container", characters).With("angle", -90f).With("magnitude", 2f).With("duration", 1f);
			var walk = scene.AddSwitchedOff<p2theme17_move_camera>().With("background", background).With("kingAndCheddarContainer", characters).With("moveSpeed", 10f);
			var chest = scene.AddSwitchedOff<p2theme17_chest_game>().With("visualManager", voice).With("stripe", stripe).With("stripeYOffset", 3f)
				.With("stripeMoveDuration", 1f).With("taskResource", "treasure_count").With("numbers", numbers).With("correctNumber", correct)
				.With("correctNumberIndex", 1).With("deactivateNumbers", true).With("hint", hint);
			var manager = scene.AddComponent<episodes_manager>();
			manager.episodes = new AbstractEpisode[] { down, walk, chest };
			manager.nextScene = scenes_enum.P2_18_puzle;
		});

		Assert.True(Host.RunUntil(() => AudioSource.requests.Contains("treasure_count"), 10));
		// The camera's right edge is its x plus half the view's width, which is the orthographic
		// size times the aspect ratio.
		var right = camera.transform.position.x + camera.orthographicSize * Screen.width / Screen.height;
		// The camera may stop short of 30 by up to ten frames of travel, never beyond it.
		Assert.InRange(right, 30 - 10 * Host.FrameStep, 30);
		Assert.Equal(camera.transform.position.x, characters.transform.position.x, 3);
		// The drop at angle -90 with magnitude 2 takes the characters from y 0 to about -2.
		Assert.InRange(characters.transform.position.y, -2.1f, -1.9f);
		Assert.Equal(-4.5f, numbers[1].transform.position.y, 3);
		Assert.True(hintButton.activeSelf);

		// Three is too many; two is right.
		Host.Click(numbers[2].transform.position);
		Assert.Contains("incorrect_treasure_number1", AudioSource.requests);
		Assert.False(correct.activeSelf);
		// correctNumberIndex 1 makes numbers[1], the one labelled two, the right answer, and the
		// gold copy appears at its position.
		Host.Click(numbers[1].transform.position);
		Assert.True(correct.activeSelf);
		Assert.Equal(numbers[1].transform.position, correct.transform.position);
		Assert.True(Host.RunUntil(() => !numbers[0].activeSelf, 3));
		// The stripe starts at y 0 and goes down by stripeYOffset, 3.
		Assert.Equal(-3f, stripe.transform.position.y, 1);
		Assert.False(hintButton.activeSelf);
		// Theme 18 opens from the map.
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "map_part_two_scene", 5));
	}
}
