/*
 * Builds theme 1's angles scene inside the in-game menu scene, with the angle prefabs and four
 * tappable squares spread along the x axis. It then plays the scene through: the three angle
 * sounds, a wrong tap on the acute square and the right tap. It checks the reward and the theme
 * change, then follows the two tutorial arrows that lead through the menu to the main menu.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Theme 1's angles, from the three angles shown to the pause-button tutorial that ends the scene.
public class AnglesTests : StorySceneTest
{
	[Fact]
	public void TheChildPicksAPointyAngleThenTheRightOneIsRewardedAndLearnsThePauseAndMenuButtons()
	{
		process_scene_gf1_angles scene = null;
		TextMesh counter = null;
		GameObject acute = null, right = null;
		var menu = InGameMenuTests.BuildScene(() =>
		{
			// The reward scene's own camera and scene flow give way to the menu's, built first.
			counter = RewardSystem();
			List<AbstractHint> hints;
			GameObject prefabs;
			scene = SceneScript<process_scene_gf1_angles>("1", out hints, out prefabs);
			scene.backgroundObject = new GameObject("background");
			scene.backgroundObject.AddComponent<MeshRenderer>();
			scene.backgroundObject.transform.localScale = new Vector3(19.2f, 10.8f, 1);
			scene.acuteAnglePrefab = Sprite("acute", prefabs, 0, 0);
			scene.obtuseAnglePrefab = Sprite("obtuse", prefabs, 0, 0);
			scene.rightAnglePrefab = Sprite("right", prefabs, 0, 0);
			scene.square45Prefab = Tappable("square45", prefabs, -6, 0);
			scene.squareAcutePrefab = acute = Tappable("square_acute", prefabs, -2, 0);
			scene.squareObtusePrefab = Tappable("square_obtuse", prefabs, 2, 0);
			scene.squareRightPrefab = right = Tappable("square_right", prefabs, 6, 0);
			scene.betweenAnglesDuration = 0.5f;
			scene.hint = hints[0];
			scene.tutorialArrowForPause = Sprite("arrow_pause", null, 0, -1, 1, 1, false);
			scene.tutorialArrowForMainMenu = Sprite("arrow_main_menu", null, 0, -1, 1, 1, false);
		});

		// 5.4 is half of 10.8, the height of the background quad after its y scale, which matches
		// a camera whose visible height is twice orthographicSize.
		Assert.Equal(5.4f, Camera.main.orthographicSize, 3);
		Assert.True(Host.RunUntil(() => GameObject.Find("square_right(Clone)") != null, 10));
		Assert.Equal(new[] { "acute_angle", "obtuse_angle", "right_angle" }, AudioSource.requests);
		// The taps aim at the positions given to the prefabs: x -2 for the acute square and x 6
		// for the right one.
		Host.Click(acute.transform.position);
		Assert.Contains("too_pointy", AudioSource.requests);
		Host.RunSeconds(1.2f);
		Host.Click(right.transform.position);
		Assert.Contains("perfect_angles", AudioSource.requests);

		// After the reward, only the menu button answers a tap, then only the main menu button.
		Assert.True(Host.RunUntil(() => scene.tutorialArrowForPause.activeSelf, 10));
		Assert.True(RewardsService.isAlreadyRewarded(reward_enum.Game_04));
		// The counter reads 1 after this first reward, and the saved current theme has moved on to
		// theme 2.
		Assert.Equal("1", counter.text);
		Assert.Equal("gf_theme2", GamePreferences.GetString("GF_CURRENT_THEME", ""));
		Assert.False(GameObject.Find("square_right(Clone)").collider2D.enabled);
		Host.Click(InGameMenuTests.MenuButtonAt);
		Assert.True(menu.IsVisible());
		Assert.True(Host.RunUntil(() => scene.tutorialArrowForMainMenu.activeSelf, 10));
		Assert.Contains("extra_first_build_castle2", AudioSource.requests);
		Host.Click(menu.GetMainMenuButton().transform.position);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "main_menu_scene", 5));
	}
}
