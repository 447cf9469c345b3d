/*
 * Covers the episode machinery in four tests. An episodes_manager runs a delay, a method and a
 * sound in order, then loads its next scene by name. A bonus choice keeps the first button
 * pressed. A manager with nothing to run moves straight on, and a camera zoom lasts its set
 * duration.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EpisodeSequencingTests : SceneTest
{
	[Fact]
	public void ADelayAMethodAndASoundRunInOrderThenTheNextSceneLoadsByName()
	{
		var steps = new List<string>();
		delay wait = null;
		Host.Build(() =>
		{
			SceneFlowScene.MainCamera();
			var go = new GameObject("scene");
			var voice = go.AddComponent<visual_manager>();
			voice.themeNumber = "1";
			wait = go.AddSwitchedOff<delay>().With("time", 1f);
			var act = go.AddSwitchedOff<execute_method_episode>();
			// The action records whether the delay had finished when it ran, so a method started
			// too early leaves a different string.
			act.action = () => steps.Add(wait.IsEpisodeFinished() ? "method after delay" : "method too early");
			var sound = go.AddSwitchedOff<play_sound>().With("fileName", "well_done").With("visualManager", voice);
			var manager = go.AddComponent<episodes_manager>();
			manager.nextScene = scenes_enum.Credits;
			manager.episodes = new AbstractEpisode[] { wait, act, sound };
			// The scene-flow object starts after the scene's own scripts have set up the next scene.
			SceneFlowScene.Dispatcher(false);
		});
		// Loading "credits" builds an object with goto_castle, whose own move on to castle_build
		// is checked at the end.
		Host.RegisterScene("credits", () => new GameObject("credits").AddComponent<goto_castle>());

		Host.RunSeconds(0.5f);
		// Half a second into the one-second delay, nothing after it has run.
		Assert.Empty(steps);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "credits", 5));
		// Exactly one entry: the method ran once, and only after the delay.
		Assert.Equal(new[] { "method after delay" }, steps);
		Assert.Contains("well_done", AudioSource.requests);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "castle_build", 1));
	}

	[Fact]
	public void TheBonusChoiceLoadsTheSceneThePlayerChoseAndASecondTapDoesNotChangeIt()
	{
		GameObject acceptEnding = null, declineEnding = null;
		Host.Build(() =>
		{
			SceneFlowScene.Dispatcher(false, typeof(update_game_progress_handler), typeof(next_scene_load_animation_handler));
			SceneFlowScene.MainCamera();
			var choice = new GameObject("choice");
			var accept = SceneFlowScene.Button("accept", new Vector3(-2, 0, 0), choice.transform);
			var decline = SceneFlowScene.Button("decline", new Vector3(2, 0, 0), choice.transform);
			acceptEnding = new GameObject("accept_ending");
			declineEnding = new GameObject("decline_ending");
			var go = new GameObject("scene");
			var manager = go.AddComponent<episodes_manager>().With("nextSceneName", "");
			// A single accept_bonus_level_episode, given both buttons, both ending objects and the
			// manager that owns it.
			manager.episodes = new AbstractEpisode[] { go.AddSwitchedOff<accept_bonus_level_episode>()
				.With("acceptButton", accept).With("declineButton", decline).With("acceptEndingEpisode", acceptEnding)
				.With("denyEndingEpisode", declineEnding).With("episodesManager", manager) };
		});
		Host.Frame();

		// Decline at (2, 0) is pressed first and accept 0.3 s later. The decline ending stays the
		// active one, so the second tap changes nothing.
		Host.Click(new Vector3(2, 0, 0));
		Host.RunSeconds(0.3f);
		Host.Click(new Vector3(-2, 0, 0));
		Assert.True(declineEnding.activeSelf);
		Assert.False(acceptEnding.activeSelf);

		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "map_part_two_scene", 3));
		// The declined bonus leaves gf_p2theme8 as the current theme.
		Assert.Equal("gf_p2theme8", GamePreferences.GetString("GF_CURRENT_THEME", ""));
	}

	[Fact]
	public void AManagerWithNoEpisodesGoesStraightToTheNextScene()
	{
		Host.Build(() =>
		{
			SceneFlowScene.Dispatcher(false);
			var manager = new GameObject("scene").AddComponent<episodes_manager>();
			manager.nextScene = scenes_enum.Credits;
			// With an empty episodes array the manager must still load Credits, within one second.
			manager.episodes = new AbstractEpisode[0];
		});

		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "credits", 1));
	}

	[Fact]
	public void ACameraZoomTakesItsDuration()
	{
		Camera cam = null;
		camera_zoom_episode zoom = null;
		Host.Build(() =>
		{
			cam = SceneFlowScene.MainCamera();
			zoom = new GameObject("zoom").AddComponent<camera_zoom_episode>().With("targetPosition", new Vector2(4, 2)).With("duration", 2f);
		});

		Host.RunSeconds(1);
		// Halfway through the two-second zoom the orthographic size is 3.5, compared to one
		// decimal place.
		Assert.Equal(3.5f, cam.orthographicSize, 1);
		// The zoom reports finished within 1.2 s more and ends exactly at the target x and y, with
		// z at -10.
		Assert.True(Host.RunUntil(zoom.IsEpisodeFinished, 1.2f));
		Assert.Equal(new Vector3(4, 2, -10), cam.transform.position);
		Assert.Equal(2f, cam.orthographicSize);
	}
}
