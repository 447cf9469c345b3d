/*
 * Each test builds a scene around one visual_manager narrator for theme "5", lets it start, then
 * advances time and checks which clips were requested from AudioSource, when play_sound episodes
 * finish, what the subtitle bubble shows and what the log holds. Narrate builds that scene with a
 * play_sound episode for one id, while BuildScene takes a callback for anything else a test needs
 * beside the narrator.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Narration through visual_manager, with the entries of part 1, theme 5 in XML/visual_resources.
public class NarrationTests : SceneTest
{
	/// <summary>
	/// Set inside BuildScene's build callback and read by the tests once the build has run.
	/// </summary>
	visual_manager narrator;

	// The scene's narrator, with what the test adds beside it; one frame starts them.
	void BuildScene(System.Action<GameObject> addToScene)
	{
		Host.Build(() =>
		{
			new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
			var go = new GameObject("narrator");
			narrator = go.AddComponent<visual_manager>();
			narrator.themeNumber = "5";
			addToScene(go);
		});
		Host.Frame();
	}

	play_sound Narrate(string id)
	{
		play_sound episode = null;
		// The episode is created inside the build callback, so it is captured through the closure
		// and returned after the build.
		BuildScene(go => episode = play_sound.addToGameObject(go, id, narrator));
		return episode;
	}

	static string Subtitle() { return GameObject.Find("bubble").GetComponentInChildren<TextMesh>().text; }

	static void SetField(object target, string name, object value)
	{
		// GetField returns null for an unknown name, so a misspelled field name fails here with a
		// NullReferenceException.
		target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}

	[Fact]
	public void TheClipsOfAnIdPlayInOrderAndTheNarrationEndsAfterTheirSummedLength()
	{
		var episode = Narrate("congratulations");

		Host.RunSeconds(1.9f);
		// The two clips sum to between 1.9 s and 2.1 s: the episode is unfinished at 1.9 s and
		// finished at 2.1 s.
		Assert.False(episode.IsEpisodeFinished());
		Host.RunSeconds(0.2f);
		Assert.True(episode.IsEpisodeFinished());
		Assert.False(narrator.isPlaying());
		Assert.Equal(new[] { "congratulations_1", "congratulations_2" }, AudioSource.requests);
	}

	[Fact]
	public void AStartPastTheFirstClipPlaysTheSecondFromWhatIsLeft()
	{
		BuildScene(_ => { });
		// The first clip lasts 1 s, so 0.5 s of the second one is left.
		narrator.play("congratulations", 1.5f);

		Host.RunSeconds(0.3f);
		// Only the second clip is requested; 0.3 s in it is still playing, and by 0.7 s it has
		// stopped, in line with the 0.5 s left.
		Assert.Equal(new[] { "congratulations_2" }, AudioSource.requests);
		Assert.True(narrator.isPlaying());
		Host.RunSeconds(0.4f);
		Assert.False(narrator.isPlaying());
	}

	[Fact]
	public void AMisspelledIdPlaysNothingAndSaysSoInTheLog()
	{
		var episode = Narrate("congratulation");

		Assert.True(episode.IsEpisodeFinished());
		Assert.Empty(AudioSource.requests);
		Assert.Contains("Log: Resource 'congratulation' has no descriptions or not found", Host.Log);
	}

	[Fact]
	public void WithSubtitlesOnABubbleShowsTheTextOfEachClipInTurn()
	{
		GamePreferences.SetInt("subs", 1);
		Narrate("congratulations");

		Assert.Equal("Congratulations!", Subtitle());
		// At 1.1 s the first clip, 1 s long, is over, so the bubble shows the second clip's text.
		Host.RunSeconds(1.1f);
		Assert.Equal("You did it!", Subtitle());
	}

	[Fact]
	public void ACutEntryShortensTheRewardClipOnceItsRewardIsWon()
	{
		RewardsService.setRewarded(reward_enum.Game_13_2);
		Application.LoadLevel("gf_theme5");
		Host.Frame();
		var episode = Narrate("well_done");
		// The placeholder clip is shorter than the cut; the reward clip is longer.
		narrator.GetCurrentClipInfo().clip.length = 10;

		// The length is 1.5 s even though the clip now lasts 10 s, so the cut decides it; the
		// episode then ends between 1.4 s and 1.6 s.
		Assert.Equal(1.5f, narrator.length("well_done"));
		Host.RunSeconds(1.4f);
		Assert.False(episode.IsEpisodeFinished());
		Host.RunSeconds(0.2f);
		Assert.True(episode.IsEpisodeFinished());
	}

	[Fact]
	public void TheCountHintSaysQuantsOnceForEachSquareAtTheClipsPace()
	{
		count_squares_hint hint = null;
		BuildScene(go =>
		{
			var square = new GameObject("square");
			square.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("square");
			var board = go.AddComponent<board_2D_service>();
			go.AddComponent<board_2D_script>().squaresPrefabs = new[] { square };
			var supplier = go.AddComponent<concrete_positions_supplier>();
			SetField(supplier, "positions", new List<string> { "a1", "b1", "c1" });
			hint = go.AddComponent<count_squares_hint>();
			hint.enabled = false;
			SetField(hint, "positionsSupplier", supplier);
			SetField(hint, "visualManager", narrator);
			SetField(hint, "boardService", board);
		});
		// The board is created only after the build and before the hint is enabled.
		hint.GetComponent<board_2D_service>().CreateBoard(hint.GetComponent<board_2D_script>());

		hint.Enable();
		Host.RunSeconds(3.5f);
		// The three positions a1, b1 and c1 give three "quants" clips within 3.5 s.
		Assert.Equal(3, AudioSource.requests.Count(r => r == "quants"));
	}
}
