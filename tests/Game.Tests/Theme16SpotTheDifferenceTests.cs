/*
 * Builds part 2 theme 16 scenes from one helper and plays through them. Each scene has a camera,
 * the scene flow dispatcher, a narrator, and an episodes_manager with one episode and the scene
 * that comes next. The test plays the differences game, registers the bishop's walk as the scene
 * "gf_p2theme16_cut2", and follows the hand-over.
 */
using UnityEngine;
using Xunit;

// Part 2, theme 16: spot the differences between two pictures, then the bishop walks in.
public class Theme16SpotTheDifferenceTests : StorySceneTest
{
	static episodes_manager Scene(scenes_enum next, System.Func<GameObject, visual_manager, AbstractEpisode> episode)
	{
		MainCamera();
		SceneFlowScene.Dispatcher(false);
		var scene = new GameObject("scene");
		var voice = Narrator(scene, "16");
		voice.partNumber = 2;
		var manager = scene.AddComponent<episodes_manager>();
		// The callback builds the single episode from the scene object and its narrator.
		manager.episodes = new[] { episode(scene, voice) };
		manager.nextScene = next;
		return manager;
	}

	[Fact]
	public void AMissIsToldInTwoPartsEachDifferenceFoundCountsDownAndTheBishopWalksInAfterwards()
	{
		GameObject[] left = null, right = null, numbers = null;
		Host.Build(() => Scene(scenes_enum.P2_16_cut2, (scene, voice) =>
		{
			left = new[] { Tappable("left_lamp", null, -4, 2), Tappable("left_cat", null, -3, -2) };
			right = new[] { Tappable("right_lamp", null, 4, 2), Tappable("right_cat", null, 5, -2) };
			// Each right-hand difference gets an inactive "circle" child at its own position; the
			// circle for the cat is checked later through GetChild(0).
			foreach (var r in right) Sprite("circle", r, r.transform.position.x, r.transform.position.y, 1, 1, false);
			// The counter starts showing "two_left", and "one_left" stays hidden until the first
			// find.
			numbers = new[] { Sprite("two_left", null, 0, 4), Sprite("one_left", null, 0, 4, 1, 1, false) };
			return scene.AddSwitchedOff<p2theme16_10_distincts>().With("distinctsLeft", left).With("distinctsRight", right).With("numbers", numbers)
				.With("visualManager", voice).With("failedTrySoundIDs", new System.Collections.Generic.List<string> { "not_here", "look_closer" });
		}));
		GameObject bishop = null;
		Host.RegisterScene("gf_p2theme16_cut2", () => Scene(scenes_enum.P2_16_activity, (scene, voice) =>
		{
			var background = Sprite("background", null, 0, 0, 10, 10);
			bishop = Sprite("bishop", null, 0, -2, 2, 2);
			return scene.AddSwitchedOff<p2theme16_move_bishop>().With("objectWalking", bishop).With("background", background)
				.With("startOutside", true).With("duration", 2f).With("distance", 4f);
		}));
		Host.Frame();

		// (0, -4) hits no difference, so both failed-try sounds play in their listed order.
		Host.Click(new Vector3(0, -4));
		Assert.True(Host.RunUntil(() => AudioSource.requests.Contains("look_closer"), 5));
		Assert.Equal(new[] { "not_here", "look_closer" }, AudioSource.requests);

		// Finding the right-hand cat swaps the counter to "one_left" and shows that difference's
		// circle.
		Host.Click(new Vector3(5, -2));
		Assert.False(numbers[0].activeSelf);
		Assert.True(numbers[1].activeSelf);
		Assert.True(right[1].transform.GetChild(0).gameObject.activeSelf);
		Host.Click(new Vector3(-4, 2));
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "gf_p2theme16_cut2", 2));

		// The bishop starts from the right, facing left, just outside the picture (x 6), and walks in.
		Host.Frame();
		Assert.InRange(bishop.transform.position.x, 5.9f, 6f);
		Assert.Equal(-2, bishop.transform.localScale.x);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "gf_p2theme16_activity", 5));
		// Over its 2 s duration the bishop covers 4 units, from about 6 to about 2.
		Assert.InRange(bishop.transform.position.x, 1.8f, 2.1f);
	}
}
