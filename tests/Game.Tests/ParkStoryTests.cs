/*
 * Plays theme 7 from the arrival cut through the ice-cream walk and the bear, clown and balloon
 * tasks, on a scene built by StoryScene.BuildStory for theme "7". Each later stage is added
 * disabled and is handed the walking-character object of the stage before it, and the bears stage
 * names the clown as its nextComponent. The test answers each spoken task with a click, once with
 * a wrong balloon first. It then checks that the next scene is gf_theme8, the full list of
 * requested clips, and three rewards.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Theme 7, from theme7_cut1_chedder_incoming through the ice-cream walk, the bears, the clown
// and the balloons to the next theme.
public class ParkStoryTests : StoryScene
{
	[Fact]
	public void TheChildPicksTheCentreBearLampAndBalloonAfterAWrongBalloonAndTheParkLeadsToTheme8()
	{
		GameObject bear = null, lamp = null, balloon = null, wrongBalloon = null;
		BuildStory("7", processor =>
		{
			var hills = processor.AddComponent<parallaxer>();
			hills.sampleObject = Put("hills", 0, 0);
			hills.copyTimes = 2;
			var back = Put("back", 0, 0);
			back.transform.localScale = new Vector3(19.2f, 10.8f, 1);
			var cut1 = processor.AddComponent<theme7_cut1_chedder_incoming>();
			cut1.backsContainer = back;
			cut1.roadParent = new GameObject("road");
			cut1.roadBrickOnePrefab = Hidden("brick1", 100, 100);
			cut1.roadBrickTwoPrefab = Hidden("brick2", 100, 100);
			// Every duration in the story is half a second, so the whole run fits within the 20 s
			// waited for at the end.
			cut1.chedderComingTime = 0.5f;

			var walk = processor.AddComponent<theme7_cut2_walk_for_icecream>();
			walk.enabled = false;
			walk.moveSpeedInMeters = 4;
			walk.walkDuration = 0.5f;
			walk.zoomSizeGame = 3;
			walk.zoomDuration = 0.5f;
			walk.betweenIceCreamDuration = 0.5f;
			walk.chedderWalking = Hidden("chedder", 0, 0);
			walk.chedderWalking.AddComponent<Animator>();
			walk.chedderIceCream = Put("chedder_icecream", 0, 0);
			walk.holeObject = Put("hole", -50, 0);
			walk.icecreameScene = Hidden("icecream_stall", 0, 0);
			walk.icecreamZoomed = Hidden("icecream_zoomed", 0, 0);
			// Both stall views get appear_object and disappear_object, added switched off.
			foreach (var stall in new[] { walk.icecreameScene, walk.icecreamZoomed }) { stall.AddSwitchedOff<appear_object>(); stall.AddSwitchedOff<disappear_object>(); }
			walk.iceCreamLeft = Hidden("icecream_left", 0, 0);
			walk.iceCreamRight = Hidden("icecream_right", 0, 0);
			walk.iceCreamCenter = Hidden("icecream_centre", 0, 0);
			walk.tentNoCenter = Hidden("tent_no_centre", 0, 0);
			walk.iceCreamTent = Put("icecream_tent", 0, 0);
			walk.comicsPrefab = Comic();

			var bears = processor.AddComponent<theme7_activity17_parallax_and_bears>();
			bears.enabled = false;
			bears.chedderWithIcecream = walk.chedderIceCream;
			bears.chedderWalking = walk.chedderWalking;
			bears.bearScene = Hidden("bears", 0, 0);
			// The centre bear is the answer, and the bear at x = -3 is the only incorrect
			// collider.
			bear = bears.centralBear = Tappable("bear_centre", 0, 0, bears.bearScene);
			bears.incorrectColliders = new List<Collider2D> { Tappable("bear_left", -3, 0, bears.bearScene).GetComponent<Collider2D>() };
			bears.With("correctGameObjectHint", Hint(processor, "bears_task"));
			// The list is empty, so the bears_task hint set just above is the only hint this stage
			// holds.
			bears.hints = new List<AbstractHint>();
			bears.mouseBear = Hidden("chedder_bear", 0, 0);
			bears.chedderWalkingWithBear = Hidden("chedder_walking_bear", 0, 0);
			bears.chedderWalkingWithBear.AddComponent<Animator>();
			bears.walkDuration = 0.5f;
			bears.taskResource = "bears_task";
			// The reward this stage grants; the test finds it rewarded at the end.
			bears.reward = reward_enum.Game_17_3;
			bears.comicsPrefab = Comic();

			var clown = processor.AddComponent<theme7_activity17_clown>();
			clown.enabled = false;
			// Chains the clown stage to run after the bears.
			bears.nextComponent = clown;
			clown.chedderWalking = bears.chedderWalkingWithBear;
			clown.walkDuration = 0.5f;
			clown.clownScene = Hidden("clown_tent", 0, 0);
			lamp = Tappable("lamp_centre", 0, 0, clown.clownScene);
			clown.centralLamp = lamp;
			// The lamp at x = -3 is the wrong answer, and the test never taps it.
			clown.incorrectCollider = Tappable("lamp_left", -3, 0, clown.clownScene).GetComponent<Collider2D>();
			clown.lightLamp = Hidden("lamp_light", 0, 1, clown.clownScene);
			clown.clownAqua = Put("clown_aqua", 0, 2, clown.clownScene);
			clown.clownAqua.AddComponent<Animator>().enabled = false;
			clown.clownEyes = Put("clown_eyes", 0, 2, clown.clownScene);
			clown.hint = Hint(processor, "clown_task");

			var balloons = processor.AddComponent<theme7_activity17_balloons>();
			balloons.enabled = false;
			balloons.chedderWalking = clown.chedderWalking;
			balloons.walkDuration = 0.5f;
			balloons.With("cheddarWalkingToBallonsTentDuration", 0.5f).With("cheddarWalkingToBallonsTentSpeed", 1f);
			balloons.balloonsScene = Hidden("balloons", 0, 0);
			balloon = Tappable("balloon_centre", 0, 0, balloons.balloonsScene);
			balloons.centralBallon = balloon;
			balloons.otherBalloonsContainer = new GameObject("other_balloons");
			balloons.otherBalloonsContainer.transform.parent = balloons.balloonsScene.transform;
			// The wrong balloon is a tappable child of balloon_right inside the other-balloons
			// container, three units right of the centre one.
			wrongBalloon = Tappable("balloon", 3, 0, Put("balloon_right", 3, 0, balloons.otherBalloonsContainer));
			balloons.balloonTaped = Hidden("balloon_taped", 0, 0, balloons.balloonsScene);
			balloons.chedderBallons = Put("chedder_balloons", 0, 0);
			balloons.hint = Hint(processor, "balloon_task");
			balloons.comicsPrefab = Comic();
		});

		Ask("icecream_centre");
		Ask("bears_task");
		Host.RunSeconds(0.5f);
		Host.Click(bear.transform.position);
		Ask("clown_task");
		Host.RunSeconds(0.5f);
		Host.Click(lamp.transform.position);
		Ask("balloon_task");
		Host.RunSeconds(0.5f);
		// A wrong balloon is tapped first, which requests incorrect_balloon; 1.5 s then pass
		// before the right balloon is tapped.
		Host.Click(wrongBalloon.transform.position);
		Host.RunSeconds(1.5f);
		Host.Click(balloon.transform.position);

		Assert.True(Host.RunUntil(() => NextScene() != null, 20));
		Assert.Equal("gf_theme8", NextScene());
		// The bear tap adds no clip of its own, the lamp tap gives theme_park_button_press and
		// clown_won, and the right balloon gives theme_park_bubble_popping.
		Assert.Equal(new[] { "love_parks", "about_centre", "icecream_left", "icecream_right", "icecream_centre", "bears_task", "clown_task", "theme_park_button_press", "clown_won", "balloon_task", "incorrect_balloon", "theme_park_bubble_popping" },
			AudioSource.requests.ToArray());
		Assert.True(RewardsService.isAlreadyRewarded(reward_enum.Game_17_3));
		// No field here sets Game_17_4 or Game_17_5, yet both are won by the end of the story.
		Assert.True(RewardsService.isAlreadyRewarded(reward_enum.Game_17_4));
		Assert.True(RewardsService.isAlreadyRewarded(reward_enum.Game_17_5));
	}
}
