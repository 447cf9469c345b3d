/*
 * Plays theme 6 through BuildStory: theme6_cut1_parallax shows its comic and dialogs, and then the
 * maze component on the main camera must be enabled. The test first drags straight through the
 * wall, which must be refused with try_again, then drags over the wall to the house. It checks the
 * next scene, the three maze clips and the reward.
 */
using UnityEngine;
using Xunit;

// Theme 6, from the comic and the dialogs of theme6_cut1_parallax to the maze on the camera.
public class MazeStoryTests : StoryScene
{
	static void Drag(params Vector3[] path)
	{
		Host.Drag(path);
	}

	[Fact]
	public void TheChildLeadsTheMoleRoundTheWallToTheHouseAfterACrossingIsRefused()
	{
		theme6_activity16_maze maze = null;
		GameObject container = null;
		BuildStory("6", processor =>
		{
			container = new GameObject("container");
			container.SetActive(false);
			var cut = processor.AddComponent<theme6_cut1_parallax>();
			cut.chedderObject = Put("chedder", -5, 0);
			cut.lightObject = Put("light", -5, 1);
			cut.background = Put("background", 0, 0);
			cut.background.transform.localScale = new Vector3(19.2f, 10.8f, 1);
			cut.sceneContainer = container;
			cut.comicsPrefab = Comic();
			cut.waitBeforeComics = 0.5f;
			cut.moveSpeedInMeters = 1;
			cut.waitDuration = 1;

			// The maze's walls: one wall between the mole and the house, up to y = 1.5.
			var walls = Put("maze", 0, 0);
			walls.transform.localScale = new Vector3(10, 6, 1);
			// The collider size is scaled by 10 and 6 to a wall 0.5 wide and 3 tall around the
			// origin, so it spans y -1.5 to 1.5.
			walls.AddComponent<BoxCollider2D>().size = new Vector2(0.05f, 0.5f);
			maze = Camera.main.gameObject.AddComponent<theme6_activity16_maze>();
			maze.enabled = false;
			maze.mazeObject = walls;
			maze.moleObject = Tappable("mole", -3, 1);
			maze.houseObject = Tappable("house", 3, 1);
			maze.sceneContainer = new GameObject("maze_container");
			maze.With("soundHint", Hint(processor, "maze_intro"));
		});

		// The comic, then dialogs 2 to 9 one after another, then the maze.
		Assert.True(Host.RunUntil(() => maze.enabled, 20));
		// The dialogs must be requested in order, with no other request between them.
		Assert.Equal(new[] { "dialog_2", "dialog_3", "dialog_4", "dialog_5", "dialog_6", "dialog_7", "dialog_8", "dialog_9" }, AudioSource.requests.ToArray());
		Assert.False(container.activeSelf);
		Host.RunSeconds(1.5f);

		// A straight line at y = 1 crosses the wall at x = 0.
		Drag(new Vector3(-3, 1), new Vector3(0, 1), new Vector3(3, 1));
		Host.RunSeconds(1.5f);
		// The path goes up to y 2.5, above the wall's top at 1.5, across and down to the house.
		Drag(new Vector3(-3, 1), new Vector3(-3, 2.5f), new Vector3(3, 2.5f), new Vector3(3, 1));

		Assert.True(Host.RunUntil(() => NextScene() != null, 10));
		Assert.Equal("gf_theme7", NextScene());
		// After the eight dialogs, requests 8 to 10 must be the maze's intro, the refusal and its
		// final clip.
		Assert.Equal(new[] { "maze_intro", "try_again", "maze_final" }, AudioSource.requests.GetRange(8, 3).ToArray());
		Assert.True(RewardsService.isAlreadyRewarded(reward_enum.Game_16));
	}
}
