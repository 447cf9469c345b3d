/*
 * Runs theme 8 from its talk comic through the centre-square task to the centre lesson, with the
 * second and third screens added disabled behind the first. The test taps a board point outside
 * the centre, then the four centre squares. It checks the clips in order, theme 9 as the next
 * scene, the reward and where the red side ends.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Theme 8, from the comic of theme8_cut1_talk to the four centre squares and the centre lesson.
public class CentreStoryTests : StoryScene
{
	[Fact]
	public void TheChildTouchesTheFourCentreSquaresAfterAnEdgeSquareAndHearsTheWholeLesson()
	{
		GameObject[] squares = null;
		GameObject redSide = null;
		BuildStory("8", processor =>
		{
			var cut1 = processor.AddComponent<theme8_cut1_talk>();
			cut1.sceneObject = Hidden("talk", 0, 0);
			cut1.comicsPrefab = Comic();
			cut1.startDelay = 0.5f;

			var centre = processor.AddComponent<theme8_cut2_chesscentre>();
			centre.enabled = false;
			centre.sceneObjects = Hidden("chessboard_scene", 0, 0);
			var board = Tappable("chessboard", 0, 0, centre.sceneObjects);
			board.transform.localScale = new Vector3(8, 8, 1);
			centre.chessboardCollider = board.GetComponent<Collider2D>();
			centre.leftObjects = Hidden("arrow", -5, 0);
			centre.textDuration = 0.5f;
			// The order is left column then right, top then bottom, so indices 0 to 3 are left-up,
			// left-down, right-up and right-down, as assigned below.
			squares = new[] { -0.5f, 0.5f }.SelectMany(x => new[] { 0.5f, -0.5f }.Select(y =>
			{
				var square = Tappable("centre_square", x, y, centre.sceneObjects);
				// Each square is moved to z -1, in front of the board at z 0.
				square.transform.position += new Vector3(0, 0, -1);
				square.tag = "centre";
				return square;
			})).ToArray();
			centre.leftUpSquare = squares[0];
			centre.leftDownSquare = squares[1];
			centre.rightUpSquare = squares[2];
			centre.rightDownSquare = squares[3];
			centre.highLeftUp = Hidden("high_left_up", -0.5f, 0.5f);
			centre.highLeftDown = Hidden("high_left_down", -0.5f, -0.5f);
			centre.highRightUp = Hidden("high_right_up", 0.5f, 0.5f);
			centre.highRightDown = Hidden("high_right_down", 0.5f, -0.5f);
			centre.With("expectedSquareTagName", "centre");
			centre.hint = Hint(processor, "touch_centre");

			var lesson = processor.AddComponent<theme8_cut3_squares>();
			lesson.enabled = false;
			lesson.greenCentre = Hidden("green_centre", 0, 0);
			lesson.redSide = redSide = Hidden("red_side", -3, 0);
			lesson.betweenChangesDuration = 0.5f;
			lesson.redSidePositions = new[] { new Vector3(0, 3), new Vector3(3, 0), new Vector3(0, -3) };
		});

		Ask("touch_centre");
		Host.RunSeconds(1.5f);
		// (2.5, 2.5) lies on the 8 by 8 board but outside the four centre squares around the
		// origin; after this tap, four highlight clones exist.
		Host.Click(new Vector3(2.5f, 2.5f));
		Assert.Equal(4, Object.FindObjectsOfType<SpriteRenderer>().Count(r => r.name.StartsWith("high_") && r.name.EndsWith("(Clone)")));
		foreach (var square in squares) Host.Click(square.transform.position);

		Assert.True(Host.RunUntil(() => NextScene() != null, 30));
		Assert.Equal("gf_theme9", NextScene());
		Assert.Equal(new[] { "touch_centre", "small_centre", "large_centre", "two_rows", "lets_sit" }, AudioSource.requests.ToArray());
		Assert.True(RewardsService.isAlreadyRewarded(reward_enum.Game_18));
		// The red side ends on the last of its three positions.
		Assert.Equal(new Vector3(0, -3), redSide.transform.position);
	}
}
