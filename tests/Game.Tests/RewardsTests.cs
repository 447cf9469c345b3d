using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RewardsTests : SceneTest
{
	static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static GameObject MainCamera(Vector3 position, float size)
	{
		var cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.AddComponent<Camera>().orthographicSize = size;
		cam.transform.position = position;
		return cam;
	}

	// The reward panel with its star and coin counter (placed elsewhere in the castle), two coins that
	// fly in and out with fireworks, the scene dispatcher with its reward handler, and a scene's
	// episode that grants the reward.
	internal static reward_episode BuildRewardScene(reward_enum reward, out TextMesh counter, out List<GameObject> coins, int coinCount = 2)
	{
		TextMesh label = null;
		var made = new List<GameObject>();
		reward_episode episode = null;
		Host.Build(() =>
		{
			MainCamera(new Vector3(0, 0, -10), 5);
			var system = new GameObject("rewards_system");
			var panel = Child(system, "panel_rewards");
			var indicator = Child(panel, "indicator");
			label = indicator.AddComponent<TextMesh>();
			indicator.AddComponent<indicator_of_rewards>().With("holderOfLabel", label);
			for (int i = 0; i < coinCount; i++)
			{
				var coin = Child(system, "coin" + i);
				coin.SetActive(false);
				var mover = coin.AddComponent<object_movement_script>();
				mover.moveDuration = 0.5f;
				coin.AddComponent<appearance_of_game_object_on_scene_by_shot>().movementScript = mover;
				coin.AddComponent<disappearance_of_game_object_from_scene_by_shot>().movementScript = mover;
				coin.AddComponent<Animator>();
				var fireworks = Child(coin, "fireworks");
				// One coin's fireworks are animated, the other's are a particle system with its renderer.
				if (i == 0) fireworks.AddComponent<fireworks_via_animation>().With("animator", fireworks.AddComponent<Animator>());
				else fireworks.AddComponent<fireworks_via_particle_system>().With("fireworksParticleSystem", fireworks.AddComponent<ParticleSystem>()).With("sortingLayer", "rewards").gameObject.AddComponent<MeshRenderer>();
				coin.AddComponent<reward_object>().With("fireworks", fireworks);
				made.Add(coin);
			}
			system.AddComponent<rewards_system>().With("panelRewards", panel).With("panelRewardsIconStar", Child(panel, "star"))
				.With("panelRewardsDefaultPositionRelativelyToScreen", new Vector2(0.1f, 0.9f))
				.With("panelRewardsPositionsRelativelyToScreen", new List<PositionRelativelyToScreen> { new PositionRelativelyToScreen { sceneName = scenes_enum.Castle, position = new Vector2(0.9f, 0.9f) } })
				.With("indicatorOfRewards", indicator.AddComponent<MeshRenderer>()).With("rewardObjects", made)
				.With("targetScaleOfRewardObjectsAfterTheyHaveAppeared", Vector2.one)
				.With("targetScaleOfRewardObjectsAfterTheyHaveDisappeared", new Vector2(0.3f, 0.3f))
				.With("delayBetweenAppearanceAndDisappearanceOfRewardObjects", 0.5f)
				.With("delayBetweenAppearancesOfRewardObjects", 0.2f)
				.With("gameObjectsWhichShouldBeDisabledDuringRewarding", new List<GameObject>());
			var dispatcher = new GameObject("scene_flow");
			dispatcher.AddComponent<scene_event_dispatcher>().With("useAsyncLoad", true).With("asyncLoader", dispatcher.AddComponent<async_scene_loader>())
				.With("handlers", new scene_event_handler[] { Child(dispatcher, "rewards_handler").AddComponent<reward_system_handler>() });
			if (reward == reward_enum.None) return;
			episode = new GameObject("reward").AddComponent<reward_episode>();
			episode.nameOfGameThatWasWon = reward;
		});
		counter = label;
		coins = made;
		return episode;
	}

	[Fact]
	public void AWonGamePaysItsCoinsOnceAndTheyOutlastARestart()
	{
		TextMesh counter;
		List<GameObject> coins;
		var episode = BuildRewardScene(reward_enum.Game_05, out counter, out coins);
		Assert.True(Host.RunUntil(episode.IsEpisodeFinished, 10));
		Assert.Equal(2u, RewardsService.getCurrentCoinsAmount());
		Assert.Equal("2", counter.text);
		Assert.All(coins, c => Assert.False(c.activeSelf));
		Assert.All(coins, c => Assert.Contains("fall", c.GetComponent<Animator>().triggers));
		Assert.Contains("Started", coins[0].transform.Find("fireworks").GetComponent<Animator>().triggers);
		Assert.True(coins[1].transform.Find("fireworks").GetComponent<ParticleSystem>().isPlaying);

		// The game starts again and the child wins the same game a second time.
		string saved = Host.PrefsPath;
		Host.Reset();
		Host.PrefsPath = saved;
		episode = BuildRewardScene(reward_enum.Game_05, out counter, out coins);
		Assert.True(Host.RunUntil(episode.IsEpisodeFinished, 1));
		Assert.Contains("Log: Already rewarded: Game_05", Host.Log);
		Assert.Equal("2", counter.text);
		Assert.All(coins, c => Assert.False(c.activeSelf));
	}

	[Fact]
	public void ThePanelFollowsTheCameraIntoTheNextSceneAndTakesThatScenesPlace()
	{
		TextMesh counter;
		List<GameObject> coins;
		BuildRewardScene(reward_enum.None, out counter, out coins);
		var panel = counter.transform.parent;
		Host.RegisterScene("castle_build", () => MainCamera(new Vector3(20, 0, -10), 10));
		Host.RunFrames(2);
		Assert.Equal(Camera.main.ScreenToWorldPoint(new Vector2(0.1f * Screen.width, 0.9f * Screen.height)).x, panel.position.x, 3);

		scene_event_dispatcher.SetupNextSceneLoad(scenes_enum.Castle, 0, true);
		scene_event_dispatcher.RequestSceneChange();
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "castle_build", 2));
		Host.RunFrames(2);

		var place = Camera.main.ScreenToWorldPoint(new Vector2(0.9f * Screen.width, 0.9f * Screen.height));
		Assert.Equal(place.x, panel.position.x, 3);
		Assert.Equal(place.y, panel.position.y, 3);
		Assert.Equal(2, panel.localScale.x, 3);
		Assert.Same(Camera.main.transform, rewards_system.GetInstance().transform.parent);
	}
}
