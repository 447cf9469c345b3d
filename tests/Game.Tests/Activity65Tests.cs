/*
 * Plays theme 16's activity 65 on a small board through the episode manager. A wrong pick must
 * light the bishop's glow and hide the activity controls while the warning sound plays, then
 * restore both. Two captures by the bishop must then load the next cutscene.
 */
using UnityEngine;
using Xunit;

// Part 2, theme 16, activity 65: the bishop takes every target; picking another piece shows
// which piece to move.
public class Activity65Tests : BoardScene
{
	public Activity65Tests() { theme = "16"; part = 2; }

	[Fact]
	public void AWrongPieceLightsTheBishopWhileTheSoundPlaysAndTakingAllTargetsEndsTheActivity()
	{
		// c1, e3 and g5 lie on one diagonal, so the bishop can take e3 and then go on to g5.
		BuildBoard("c1 wB", "b1 wN", "e3 bT", "g5 bT");
		GameObject controls = null, glow = null;
		Host.Build(() =>
		{
			// Only the bishop may be picked.
			foreach (var square in new[] { "b1", "e3", "g5" }) board.GetChessPieceAt(square).canBeSelected = false;
			var bishop = board.GetChessPieceAt("c1").gameObject;
			glow = new GameObject("glow");
			glow.transform.parent = bishop.transform;
			highlight_switcher.AddToGameObject(bishop, glow);
			glow.SetActive(false);
			controls = new GameObject("activity_controls");
			controls.SetActive(false);
			var scene = new GameObject("scene");
			var manager = scene.AddComponent<episodes_manager>();
			manager.episodes = new AbstractEpisode[] { scene.AddSwitchedOff<activity_65>().With("wrongSelectSound", "move_the_bishop")
				.With("movePieceService", mover).With("visualManager", voice).With("boardService", board).With("boardObjectsService", objects)
				.With("activityComponentsHolder", controls) };
			manager.nextScene = scenes_enum.P2_16_cut3;
			SceneFlowScene.Dispatcher(false);
		});
		Host.Frame();
		Assert.True(controls.activeSelf);

		// The knight on b1 can't be selected, so this tap is the wrong pick.
		ClickSquare("b1");
		Assert.True(glow.activeSelf);
		Assert.False(controls.activeSelf);
		Assert.Contains("move_the_bishop", AudioSource.requests);
		Assert.True(Host.RunUntil(() => controls.activeSelf, 5));
		Assert.False(glow.activeSelf);

		ClickSquare("c1"); ClickSquare("e3"); Host.RunSeconds(1);
		Assert.Equal("wB", PieceAt("e3"));
		ClickSquare("e3"); ClickSquare("g5");
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "gf_p2theme16_cut3", 5));
		// The warning sound was requested exactly once, by the single wrong pick.
		Assert.Single(AudioSource.requests, "move_the_bishop");
	}
}
