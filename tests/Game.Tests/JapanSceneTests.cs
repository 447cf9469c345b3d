/*
 * Runs the theme 4 scene through three components on the narrator's object: theme4_activity11_ispy
 * with two i-spy rounds, theme4_activity12_sushi with the board of plates, and theme4_cut1_eating.
 * The test clicks each found picture and then walks the mouse in two phases, first onto the lit
 * plate and then by the spoken direction. Steps turns each direction clip into a one-cell offset
 * on the board. Rewards are checked after each phase, and the level load and its next-scene
 * request are checked at the end.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// gf_theme4: the i-spy pictures, the mouse walked to the sushi over the board, and the eating
// comic, all on one scene object, from theme4_activity11_ispy to the request for gf_theme5.
public class JapanSceneTests : SceneTest
{
	// What each spoken direction means on the board, by its clip.
	static readonly Dictionary<string, Vector3> Steps = new Dictionary<string, Vector3>
	{
		{ "up", new Vector3(0, 1, 0) }, { "down", new Vector3(0, -1, 0) }, { "left", new Vector3(-1, 0, 0) }, { "right", new Vector3(1, 0, 0) },
		{ "up_right", new Vector3(1, 1, 0) }, { "up_left", new Vector3(-1, 1, 0) }, { "down_right", new Vector3(1, -1, 0) }, { "down_left", new Vector3(-1, -1, 0) },
	};

	/// <summary>
	/// Counts every direction clip requested so far, so the n-th walk step can wait for the n-th
	/// direction.
	/// </summary>
	static int Heard() { return AudioSource.requests.Count(Steps.ContainsKey); }

	[Fact]
	public void TheChildSpiesThenWalksTheMouseToTheSushiEightTimesAndItEats()
	{
		visual_manager narrator = null;
		GameObject mouse = null, board = null;
		// One slot per round, filled in round order by the Select below.
		var found = new GameObject[2];
		Host.Build(() =>
		{
			GameObject prefabs;
			narrator = StorySceneParts.AddCommonParts("4", out prefabs);
			var scene = narrator.gameObject;
			var picture = StorySceneParts.Sprite("ispy_picture", Vector3.zero, 1, touchable: false);
			picture.AddComponent<disappear_object>().enabled = false;
			// The Select index sets x to 3 * i - 2, so the lantern sits at (-2, 2) and the fan at
			// (1, 2), both under the picture.
			var rounds = new[] { "lantern", "fan" }.Select((thing, i) =>
			{
				found[i] = StorySceneParts.Sprite(thing, new Vector3(3 * i - 2, 2, 0), 1);
				found[i].transform.parent = picture.transform;
				// The resource name is "ispy_" plus the object's name, which is how the click loop
				// knows which prompt to wait for.
				var round = new GameObject("ispy_" + thing).AddComponent<i_spy_episode>().With("spyTaskResourceName", "ispy_" + thing)
					.With("correctResourceName", "you_found_it").With("correctColliders", new[] { found[i].GetComponent<Collider2D>() }).With("visualManager", narrator);
				round.enabled = false;
				return round;
			}).ToArray();
			scene.AddComponent<theme4_activity11_ispy>().With("sceneObject", picture).With("roadParent", StorySceneParts.Sprite("road", new Vector3(0, -4, 0), 1, touchable: false))
				.With("chedderObject", StorySceneParts.Sprite("chedder", Vector3.zero, 1, touchable: false)).With("comicsPrefab", StorySceneParts.Comic(prefabs)).With("iSpyEpisodes", rounds);

			board = new GameObject("board");
			board.AddComponent<appear_object>().duration = 0.5f;
			board.AddComponent<disappear_object>().enabled = false;
			board.SetActive(false);
			mouse = StorySceneParts.Sprite("mouse", Vector3.zero, 1, touchable: false);
			// One hint with an empty supplier list serves as both the first- and second-level
			// hint.
			var steps = new GameObject("second_level_hint").AddComponent<highlight_game_objects_hint>().With("targetSuppliers", new List<AbstractHighlightableObjectsSupplier>());
			steps.enabled = false;
			var sushi = scene.AddComponent<theme4_activity12_sushi>().With("boardCellLightPrefab", StorySceneParts.Prefab(prefabs, "cell_light", "japan_plate"))
				.With("boardCellDarkPrefab", StorySceneParts.Prefab(prefabs, "cell_dark", "japan_plate")).With("sushiObject", StorySceneParts.Sprite("sushi", Vector3.zero, 1, touchable: false))
				.With("prevSceneObject", picture).With("sceneObject", board).With("chedderObject", mouse).With("chedderMoveDuration", 0.3f).With("zoomDuration", 0.5f)
				.With("firstLevelHint", steps).With("secondLevelHint", steps);
			var eating = scene.AddComponent<theme4_cut1_eating>();
			eating.backgroundObject = StorySceneParts.Sprite("restaurant", Vector3.zero, 12, touchable: false);
			eating.sceneObject = new GameObject("eating");
			eating.sceneObject.AddComponent<appear_object>().enabled = false;
			eating.sceneObject.SetActive(false);
			eating.comicsPrefab = StorySceneParts.Comic(prefabs);
			eating.whatToDeleteFromScene = new[] { board };
			eating.beforeStartDuration = 0.5f;
			// The sushi and eating components start disabled, so the i-spy component is the only
			// one of the three running when the scene starts.
			sushi.enabled = eating.enabled = false;
		});

		foreach (var thing in found)
		{
			// Waits for the round's prompt and for the narrator to stop, so the click is not made
			// while a clip is still playing.
			Assert.True(Host.RunUntil(() => AudioSource.requests.Contains("ispy_" + thing.name) && !narrator.isPlaying(), 10));
			Host.Click(thing.transform.position);
		}
		// The board's activeSelf turning true marks the end of the i-spy part; this wait allows 20
		// seconds.
		Assert.True(Host.RunUntil(() => board.activeSelf, 20));
		Assert.True(RewardsService.isAlreadyRewarded(reward_enum.Game_11));

		// Two walks with the next plate lit up; on the first step the child touches the plate behind the mouse.
		for (int step = 0; step < 9; step++)
		{
			GameObject lit = null;
			// Nine lit-plate moves cover both walks. The assignment inside the condition keeps the
			// plate found on the passing check for the click below.
			Assert.True(Host.RunUntil(() => (lit = GameObject.FindGameObjectsWithTag("japan_plate").FirstOrDefault(StorySceneParts.Highlighted)) != null && !narrator.isPlaying(), 10));
			if (step == 0)
			{
				// One cell below the mouse is not the lit plate, so this tap must be answered with
				// try_again.
				Host.Click(mouse.transform.position + Steps["down"]);
				Assert.True(Host.RunUntil(() => AudioSource.requests.Last() == "try_again", 1));
				// (-1.5, -1.5) is where the mouse stands before its first move; the wrong tap must
				// not move it.
				Assert.Equal(new Vector3(-1.5f, -1.5f, 0), mouse.transform.position);
				Assert.True(Host.RunUntil(() => !narrator.isPlaying(), 5));
			}
			Host.Click(lit.transform.position);
			// Unity's Vector3 == allows only a tiny tolerance, so this passes once the move has
			// finished on the plate.
			Assert.True(Host.RunUntil(() => mouse.transform.position == lit.transform.position, 1));
		}
		Assert.True(Host.RunUntil(() => RewardsService.isAlreadyRewarded(reward_enum.Game_12_1), 10));

		// Two walks by the spoken direction alone.
		for (int said = 1; said <= 8; said++)
		{
			// Each pass waits until exactly said direction clips have been heard; after an
			// up_right clip, for example, the target is the mouse position plus (1, 1, 0).
			Assert.True(Host.RunUntil(() => Heard() == said && !narrator.isPlaying(), 10));
			var target = mouse.transform.position + Steps[AudioSource.requests.Last(Steps.ContainsKey)];
			Host.Click(target);
			Assert.True(Host.RunUntil(() => mouse.transform.position == target, 1));
		}
		// Twenty seconds cover the eating comic before the map loads.
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "map_part_one_scene", 20));
		Assert.Equal("gf_theme5", StorySceneParts.NextScene());
		Assert.True(RewardsService.isAlreadyRewarded(reward_enum.Game_12_2));
		Assert.Contains("so_good", AudioSource.requests);
		// No host log line may start with Error anywhere in the run.
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Error"));
	}
}
