using Assets.ObbLoader.Script;
using UnityEngine;
using Xunit;

public class BootTests : SceneTest
{
	[Fact]
	public void OffAndroidTheBootSceneSkipsTheExpansionFileAndLoadsLevelOne()
	{
		Host.Build(() => new GameObject("ObbLoader").AddComponent<ObbLoader>());

		Assert.True(Host.RunUntil(() => Application.loadedLevel == 1, 5));
		Assert.Contains("Warning: Not Android! Skip OBB loading", Host.Log);
		Assert.Null(Object.FindObjectOfType<ObbLoader>());
	}
}
