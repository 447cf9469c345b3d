/*
 * Builds theme 9's three story steps on one object and chains picture to crown to final through
 * nextComponent, with the later two disabled. It then runs until a next scene is named and checks
 * the spoken line, the stars trigger, the reward and the coin total.
 */
using UnityEngine;
using Xunit;

// Theme 9, from theme9_cut1_picture through the crown to theme9_final's reward.
public class CrownStoryTests : StoryScene
{
	[Fact]
	public void ThePictureGivesWayToTheCrownAndTheFinalRewardLeadsToTheme10()
	{
		Animator stars = null;
		BuildStory("9", processor =>
		{
			var picture = processor.AddComponent<theme9_cut1_picture>();
			picture.waitDuration = 0.5f;
			picture.sceneObject = Hidden("picture", 0, 0);
			picture.visualBoundsObject = Hidden("bounds", 0, 0);

			var crown = processor.AddComponent<theme9_cut2_crown>();
			// Starts disabled and is reached only through the picture's nextComponent.
			crown.enabled = false;
			picture.nextComponent = crown;
			crown.waitDuration = 0.5f;
			crown.parent = Hidden("points", 1, 1);
			crown.stars = Put("stars", 0, 0);
			stars = crown.stars.AddComponent<Animator>();
			crown.starsTrigger = "shine";
			crown.crownStars = Hidden("crown_stars", 0, 0);
			crown.wireCrown = Hidden("wire_crown", 0, 0);
			crown.wireCrown.AddComponent<appear_object>().enabled = false;
			crown.wireCrown.AddComponent<disappear_object>().enabled = false;
			crown.fullCrown = Hidden("full_crown", 0, 0);
			crown.fullCrown.AddComponent<appear_object>().enabled = false;

			var final = processor.AddComponent<theme9_final>();
			final.enabled = false;
			crown.nextComponent = final;
		});

		// The whole chain gets up to 30 seconds of frame time to name the next scene; its two
		// half-second waits are far below that.
		Assert.True(Host.RunUntil(() => NextScene() != null, 30));
		Assert.Equal("gf_theme10", NextScene());
		Assert.Equal(new[] { "look_crown" }, AudioSource.requests.ToArray());
		Assert.Contains("shine", stars.triggers);
		Assert.True(RewardsService.isAlreadyRewarded(reward_enum.Game_19));
		Assert.Equal(3u, RewardsService.getCurrentCoinsAmount());
	}
}
