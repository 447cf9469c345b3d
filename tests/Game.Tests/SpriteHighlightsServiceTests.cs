using UnityEngine;
using Xunit;

public class SpriteHighlightsServiceTests : SceneTest
{
	[Fact]
	public void ASquareUnhighlightedAndHighlightedAgainInOneFrameStaysHighlighted()
	{
		board_2D_service board = null;
		board_2D_sprite_highlights_service highlights = null;
		GameObject highlightPrefab = null;
		Host.Build(() =>
		{
			var square = new GameObject("square");
			square.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("square");
			highlightPrefab = new GameObject("highlight");
			highlightPrefab.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("highlight");
			var boardObject = new GameObject("board");
			board = boardObject.AddComponent<board_2D_service>();
			boardObject.AddComponent<board_2D_script>().squaresPrefabs = new[] { square };
			highlights = boardObject.AddComponent<board_2D_sprite_highlights_service>();
			highlights.boardService = board;
		});
		board.CreateBoard(board.GetComponent<board_2D_script>());

		highlights.HighlightRowWithSprites(7, highlightPrefab);
		Host.Frame();
		highlights.RemoveSpriteHighlightForRow(7);
		highlights.HighlightSquareWithSpriteByPositionInChessNotation("c1", highlightPrefab);
		Host.Frame();

		var highlighted = board.GetSquareHighlightSpritesInRow(7).FindAll(h => h != null);
		Assert.Single(highlighted);
		Assert.Equal(board.GetSquareByPositionInChessNotation("c1").transform.position.x, highlighted[0].transform.position.x, 3);
	}
}
