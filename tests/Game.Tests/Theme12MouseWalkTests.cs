using UnityEngine;
using Xunit;

// Part 2, theme 12: Cheddar walks with the camera to the end of the background, then a ninja
// jumps in four stages. The scene takes no input.
public class Theme12MouseWalkTests : StorySceneTest
{
	[Fact]
	public void CheddarAndTheCameraStopAtTheBackgroundsEndThenTheNinjaJumpsAndIsGone()
	{
		Camera camera = null;
		GameObject cheddar = null, ninja = null;
		Host.Build(() =>
		{
			camera = MainCamera();
			SceneFlowScene.Dispatcher(false);
			var background = Sprite("right_background", null, 20, 0, 20, 10);
			cheddar = Sprite("cheddar", null, -2, -3);
			ninja = Sprite("ninja", null, 25, -3);
			ninja.AddComponent<Animator>();
			ninja.AddComponent<p2theme12_ninja_random_moving>().With("moveSpeed", new Vector2(2, 4)).With("animationTiming", new[] { 0.2f, 1f, 0.5f, 0.2f })
				.With("deactivateAtEnd", true);
			var scene = new GameObject("scene");
			var walk = scene.AddSwitchedOff<p2theme12_cut1_moves>().With("rightBackground", background).With("chedderToMove", cheddar)
				.With("chedderSpeed", 4f).With("cameraSpeed", 5f);
			var jump = scene.AddSwitchedOff<send_message_episode>().With("targetObjects", new[] { ninja }).With("message", "jump");
			var manager = scene.AddComponent<episodes_manager>();
			manager.episodes = new AbstractEpisode[] { walk, jump, scene.AddSwitchedOff<delay>().With("time", 3f) };
			manager.nextScene = scenes_enum.P2_13_cut1;
		});

		Host.RunSeconds(2);
		Assert.Empty(ninja.GetComponent<Animator>().triggers);
		Assert.True(Host.RunUntil(() => ninja.GetComponent<Animator>().triggers.Count > 0, 5));
		// The walk ended one step before the camera's right edge would pass the background's (x 30).
		var right = camera.transform.position.x + camera.orthographicSize * Screen.width / Screen.height;
		Assert.InRange(right, 30 - 5 * Host.FrameStep, 30);
		Assert.Equal(-2 + camera.transform.position.x * 4 / 5, cheddar.transform.position.x, 1);

		Assert.True(Host.RunUntil(() => !ninja.activeSelf, 3));
		Assert.Equal(new[] { "ninja_state_1", "ninja_state_2", "ninja_state_3" }, ninja.GetComponent<Animator>().triggers);
		Assert.InRange(ninja.transform.position.x, 27.5f, 28.5f);
		// Theme 13 opens from the map.
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "map_part_two_scene", 3));
	}
}
