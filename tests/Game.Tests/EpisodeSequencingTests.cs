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
		play_sound sound = null;
		Host.Build(() =>
		{
			SceneFlowScene.Dispatcher(false);
			SceneFlowScene.MainCamera();
			var go = new GameObject("scene");
			var voice = go.AddComponent<visual_manager>();
			voice.themeNumber = "1";
			wait = SceneFlowScene.Episode<delay>(go).Set("time", 1f);
			var act = SceneFlowScene.Episode<execute_method_episode>(go);
			act.action = () => steps.Add(wait.IsEpisodeFinished() ? "method after delay" : "method too early");
			sound = SceneFlowScene.Episode<play_sound>(go).Set("fileName", "well_done").Set("visualManager", voice);
			var manager = go.AddComponent<episodes_manager>();
			manager.nextScene = scenes_enum.Credits;
			manager.episodes = new AbstractEpisode[] { wait, act, sound };
		});
		Host.RegisterScene("credits", () => new GameObject("credits").AddComponent<goto_castle>());

		Host.RunSeconds(0.5f);
		Assert.Empty(steps);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "credits", 5));
		Assert.Equal(new[] { "method after delay" }, steps);
		Assert.Contains("well_done", AudioSource.requests);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "castle_build", 1));
	}
}
