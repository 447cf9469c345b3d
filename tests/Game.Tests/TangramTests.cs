using UnityEngine;
using Xunit;

// Drag and drop: the tangram (puzzle_activity) takes the pieces the child drags onto their places,
// and a piece with self_return_script and position_2D_monitor glides back where it was once let go,
// when drag_and_drop_control_script has let the pieces of its tray move.
public class TangramTests : StorySceneTest
{
	static GameObject Piece(string name, float x, float y)
	{
		var piece = Tappable(name, null, x, y);
		piece.AddComponent<drag_and_drop_script>().enabled = false;
		return piece;
	}

	static Transform Place(float x, float y)
	{
		var place = new GameObject("place").transform;
		place.position = new Vector3(x, y, 0);
		return place;
	}

	// The child presses on the piece, moves the finger to the place and lets go.
	static void Drag(Vector3 from, Vector3 to)
	{
		Host.Drag(from, to);
	}

	[Fact]
	public void ThePiecesDroppedOnTheirPlacesFinishTheTangramWhileAPieceDroppedElsewhereAsksAgain()
	{
		puzzle_activity tangram = null;
		GameObject[] pieces = null;
		Host.Build(() =>
		{
			MainCamera();
			var go = new GameObject("scene_processor");
			var narrator = Narrator(go, "18");
			narrator.partNumber = 2;
			pieces = new[] { Piece("triangle", -6, -3), Piece("square", -3, -3) };
			tangram = go.AddComponent<puzzle_activity>().With("pieces", pieces)
				.With("expectedPositions", new[] { Place(2, 2), Place(4, 2) }).With("visualManager", narrator);
		});
		Host.RunFrames(2);

		Drag(pieces[0].transform.position, new Vector3(4, 2));
		Assert.True(Host.RunUntil(() => AudioSource.requests.Contains("incorrect_puzzle"), 2));
		Assert.False(tangram.IsEpisodeFinished());

		Drag(pieces[0].transform.position, new Vector3(2.3f, 1.8f));
		Assert.Equal(new Vector3(2, 2, 0), pieces[0].transform.position);
		Assert.False(pieces[0].GetComponent<drag_and_drop_script>().enabled);
		Drag(pieces[1].transform.position, new Vector3(4, 2.5f));
		Assert.True(tangram.IsEpisodeFinished());
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Error"));
	}

	[Fact]
	public void APieceLetGoGlidesBackToWhereItWasOnceItsTrayLetsItMove()
	{
		GameObject piece = null, tray = null;
		Host.Build(() =>
		{
			MainCamera();
			tray = new GameObject("tray");
			tray.AddComponent<drag_and_drop_control_script>();
			piece = Piece("knight", -3, -2);
			piece.transform.parent = tray.transform;
			piece.AddComponent<position_2D_monitor>();
			piece.AddComponent<self_return_script>();
		});
		Host.RunFrames(2);
		var start = piece.transform.position;

		// Before the tray lets the pieces move, a drag leaves the piece where it is.
		Drag(start, new Vector3(3, 2));
		Assert.Equal(start, piece.transform.position);

		tray.SendMessage("EnableDragAndDropForChildrenObjects");
		Drag(start, new Vector3(3, 2));
		Assert.NotEqual(start, piece.transform.position);
		Assert.False(piece.GetComponent<drag_and_drop_script>().enabled);
		Assert.True(Host.RunUntil(() => piece.transform.position == start, 5));
		Host.Frame();
		Assert.True(piece.GetComponent<drag_and_drop_script>().enabled);
		Assert.Equal(1, piece.GetComponent<position_2D_monitor>().GetAmountOfPositionsInMemory());
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Error"));
	}
}
