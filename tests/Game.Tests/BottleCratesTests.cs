using UnityEngine;
using Xunit;

// Part 2 theme 7: screen_108 and activity 39, the bottle crates.
public class BottleCratesTests : SceneTest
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
		Assert.Equal(new[] { "trumpet_blow", "you_can_help" }, AudioSource.requests);
		Assert.Equal("", Application.loadedLevelName);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "gf_p2theme7_activity", 3));
		Assert.Equal(new[] { "trumpet_blow", "you_can_help", "use_multiplication" }, AudioSource.requests);
	}
}
