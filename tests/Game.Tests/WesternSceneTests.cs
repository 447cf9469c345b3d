/*
 * Plays the theme-three scene end to end, as a child would. It builds one scene object that
 * carries the i-spy activity, the walking cut, the shooting gallery, the further walk and the
 * arrow activity. The i-spy rounds, their hint and the later parts all start disabled. Control
 * then moves only through clicks at world positions and waits on the recorded audio requests and
 * the narrator's playing state. The parts share the narrator, the two hint objects and the canyon
 * prefab. Rewards and spoken resources show when each stage has finished, and the test ends with
 * the map scene loaded and gf_theme4 queued as the next scene.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// gf_theme3: the i-spy rounds, the scared comic, the shooting gallery, the walk further and
// the arrows, all on one scene object, from theme3_activity8_ispy to the request for gf_theme4.
public class WesternSceneTests : SceneTest
{
	/// <summary>
	/// Counts every request so far that matches any of the ids, so a replayed task counts twice.
	/// </summary>
	static int Count(params string[] ids) { return AudioSource.requests.Count(ids.Contains); }

	[Fact]
	public void TheChildSpiesShootsAndPointsTheWayToJapan()
	{
		// These are assigned inside the Build callback and read after it returns, so they are
		// declared outside it; found[i] is the correct sprite of round i.
		visual_manager narrator = null;
		GameObject rock = null;
		var found = new GameObject[3];
		Host.Build(() =>
		{
			GameObject prefabs;
			narrator = StorySceneParts.AddCommonParts("3", out prefabs);
			var scene = narrator.gameObject;
			// One hint object serves all three rounds and also the shot activity's first part.
			var hint = new GameObject("ispy_hint").AddComponent<ispy_hint>().With("darkeningPrefab", StorySceneParts.Prefab(prefabs, "darkening")).With("visualManager", narrator);
			hint.enabled = false;
			// With the index, the sprites sit at x -2, 0 and 2 (2 * i - 2) on y 2, while the rock
			// at y -2 lies outside every correct collider.
			var rounds = new[] { "green", "blue", "yellow" }.Select((colour, i) =>
			{
				found[i] = StorySceneParts.Sprite(colour, new Vector3(2 * i - 2, 2, 0), 1);
				// The wait loop rebuilds this id as "ispy_" + found[i].name, so each sprite's name
				// has to equal its colour.
				var round = new GameObject("ispy_" + colour).AddComponent<i_spy_episode>().With("spyTaskResourceName", "ispy_" + colour)
					.With("correctResourceName", "you_found_it").With("replaySpyTaskIfError", true).With("correctColliders", new[] { found[i].GetComponent<Collider2D>() })
					.With("visualManager", narrator).With("hint", hint);
				round.enabled = false;
				return round;
			}).ToArray();
			rock = StorySceneParts.Sprite("rock", new Vector3(0, -2, 0), 1);
			scene.AddComponent<theme3_activity8_ispy>().ispyEpisodes = rounds;

			var cut1 = scene.AddComponent<theme3_cut1_walking_right>();
			cut1.chedderStaying = StorySceneParts.Sprite("chedder", Vector3.zero, 1);
			cut1.canyonPrefab = StorySceneParts.Prefab(prefabs, "canyon");
			cut1.scaredComicsPrefab = StorySceneParts.Comic(prefabs);
			// This hint has an empty supplier list, and it is shared by the shot's second part and
			// the arrows.
			var lines = new GameObject("second_part_hint").AddComponent<highlight_game_objects_hint>().With("targetSuppliers", new System.Collections.Generic.List<AbstractHighlightableObjectsSupplier>());
			lines.enabled = false;
			var shot = scene.AddComponent<theme3_activity9_shot>();
			shot.targetLeftPrefab = StorySceneParts.Prefab(prefabs, "target_left", "western_target");
			shot.targetRightPrefab = StorySceneParts.Prefab(prefabs, "target_right", "western_target");
			shot.targetUpPrefab = StorySceneParts.Prefab(prefabs, "target_up", "western_target");
			shot.targetDownPrefab = StorySceneParts.Prefab(prefabs, "target_down", "western_target");
			shot.canyonPrefab = cut1.canyonPrefab;
			shot.bulletTraces = new[] { StorySceneParts.Prefab(prefabs, "bullet_trace") };
			shot.firstPartHint = hint;
			shot.secondPartHint = lines;
			var walk = scene.AddComponent<theme3_cut2_walk_further>();
			walk.parallaxers = new GameObject("parallaxers");
			walk.scene_objects = new GameObject("scene_objects");
			walk.comicsPrefab = StorySceneParts.Comic(prefabs);
			// Direction is a non-public nested enum, so it is reached by reflection and its value
			// is set through Enum.Parse.
			var direction = typeof(theme3_activity10_directions).GetNestedType("Direction", BindingFlags.NonPublic);
			var arrows = scene.AddComponent<theme3_activity10_directions>().With("arrowTagName", "western_arrow").With("scenePrefab", StorySceneParts.Prefab(prefabs, "canyon_road"))
				.With("describeResource", "canyon_which_way").With("failResource", "canyon_wrong_way").With("initialResource", "").With("waitDuration", 0.5f)
				.With("direction", Enum.Parse(direction, "LEFT")).With("hint", lines).With("effectId", "")
				.With("leftArrowPrefab", StorySceneParts.Prefab(prefabs, "arrow_left", "western_arrow")).With("rightArrowPrefab", StorySceneParts.Prefab(prefabs, "arrow_right", "western_arrow"))
				.With("downArrowPrefab", StorySceneParts.Prefab(prefabs, "arrow_down", "western_arrow")).With("upArrowPrefab", StorySceneParts.Prefab(prefabs, "arrow_up", "western_arrow"));
			// With these disabled, only the i-spy activity runs at first.
			foreach (var part in new MonoBehaviour[] { cut1, shot, walk, arrows }) part.enabled = false;
		});

		// Three rounds of i-spy; in the first the child touches the rock, hears "try again" and the task
		// again; in the second the child asks for a hint.
		for (int i = 0; i < 3; i++)
		{
			// Waiting until the narrator is silent makes each click land after the task has been
			// spoken.
			Assert.True(Host.RunUntil(() => AudioSource.requests.Contains("ispy_" + found[i].name) && !narrator.isPlaying(), 10));
			if (i == 0)
			{
				// A wrong click in round one should be answered with "try_again" followed by the
				// task again, so "ispy_green" then appears twice and "try_again" is second to
				// last.
				Host.Click(rock.transform.position);
				Assert.True(Host.RunUntil(() => Count("ispy_green") == 2, 5));
				Assert.Equal("try_again", AudioSource.requests[AudioSource.requests.Count - 2]);
			}
			if (i == 1)
			{
				Host.Click(StorySceneParts.HintButton.transform.position);
				// The hint's line must be the last request and must be finished before the correct
				// sprite is clicked.
				Assert.True(Host.RunUntil(() => AudioSource.requests.Last() == "hint_look_over_here" && !narrator.isPlaying(), 5));
			}
			Host.Click(found[i].transform.position);
		}
		Assert.True(Host.RunUntil(() => AudioSource.requests.Contains("going_deeper"), 20));
		Assert.True(RewardsService.isAlreadyRewarded(reward_enum.Game_08_1) && RewardsService.isAlreadyRewarded(reward_enum.Game_08_2) && RewardsService.isAlreadyRewarded(reward_enum.Game_08_3));

		// Twelve shots: the child waits for the spoken direction and shoots the target on that side.
		var sides = new[] { "left", "right", "up", "down" };
		for (int said = 1; said <= 12; said++)
		{
			// said counts every direction word heard so far, so each pass waits for exactly one
			// new instruction.
			Assert.True(Host.RunUntil(() => Count(sides) == said && !narrator.isPlaying(), 10));
			var heard = AudioSource.requests.Last(sides.Contains);
			var targets = GameObject.FindGameObjectsWithTag("western_target");
			// The target is picked by its extreme coordinate: "left" takes the smallest x, "right"
			// the largest x, "up" the largest y and "down" the smallest y; with targets at x -3
			// and 3, "right" picks 3.
			var target = heard == "left" ? targets.OrderBy(t => t.transform.position.x).First() : heard == "right" ? targets.OrderBy(t => -t.transform.position.x).First()
				: heard == "up" ? targets.OrderBy(t => -t.transform.position.y).First() : targets.OrderBy(t => t.transform.position.y).First();
			Host.Click(target.transform.position);
		}
		// After the twelfth shot, four tagged arrows should appear and Game_09 should be rewarded.
		Assert.True(Host.RunUntil(() => GameObject.FindGameObjectsWithTag("western_arrow").Length == 4, 20));
		Assert.True(Host.RunUntil(() => RewardsService.isAlreadyRewarded(reward_enum.Game_09), 10));

		// The arrows: the child touches the left one once the question is asked.
		Assert.True(Host.RunUntil(() => AudioSource.requests.Contains("canyon_which_way") && !narrator.isPlaying(), 10));
		// The leftmost arrow matches the LEFT direction set on the arrow activity.
		Host.Click(GameObject.FindGameObjectsWithTag("western_arrow").OrderBy(t => t.transform.position.x).First().transform.position);
		// The correct arrow should end in the map scene, with gf_theme4 queued, Game_10 rewarded
		// and no error logged.
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "map_part_one_scene", 20));
		Assert.Equal("gf_theme4", StorySceneParts.NextScene());
		Assert.True(RewardsService.isAlreadyRewarded(reward_enum.Game_10));
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Error"));
	}
}
