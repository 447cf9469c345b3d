/*
 * Builds two music controllers in turn across a level load. It checks that the first, already
 * playing, stays the single instance, and that the later one is destroyed without its clip ever
 * being requested.
 */
using UnityEngine;
using Xunit;

public class BackgroundMusicControllerTests : SceneTest
{
	static BackgroundMusicController BuildController(string name)
	{
		BackgroundMusicController controller = null;
		Host.Build(() =>
		{
			var music = new GameObject(name);
			music.AddComponent<AudioSource>().clip = new AudioClip { name = name, length = 600 };
			controller = music.AddComponent<BackgroundMusicController>();
		});
		return controller;
	}

	[Fact]
	public void TheMusicOfTheFirstSceneGoesOnAndALaterControllerGivesWay()
	{
		var kept = BuildController("theme_music");
		kept.Play();
		Application.LoadLevel("next_scene");
		Host.Frame();

		var later = BuildController("other_music");
		Host.Frame();

		// Destroyed Unity objects compare equal to null through the overloaded ==, so this is used
		// rather than Assert.Null.
		Assert.True(later == null);
		Assert.Same(kept, BackgroundMusicController.GetInstance());
		Assert.True(BackgroundMusicController.AudioSource.isPlaying);
		Assert.DoesNotContain("other_music", AudioSource.requests);
	}
}
