/*
 * Checks board_2D_position against chess notation in both directions. It also checks that squares
 * built from notation or from column and row match as configuration keys and in the direction
 * service.
 */
using UnityEngine;
using Xunit;

public class BoardPositionTests : SceneTest
{
	[Fact]
	public void NotationAndColumnRowAgreeBothWaysWithRowZeroAtRankEight()
	{
		var a8 = new board_2D_position("a8");
		var h1 = new board_2D_position("h1");

		Assert.Equal(new uint[] { 0, 0, 7, 7 }, new[] { a8.X, a8.Y, h1.X, h1.Y });
		// Column 4 is file e, and row 6 is rank 2 because row 0 is rank 8: 8 - 6 = 2.
		Assert.Equal("e2", new board_2D_position(4, 6).PosInChessNotation);
	}

	[Fact]
	public void TheSameSquareBuiltTwoWaysIsOneKeyAndNoMove()
	{
		var piece = new GameObject("king").AddComponent<chess_piece>();
		var configuration = new ChessConfiguration();
		configuration.setPiece(new board_2D_position("e4"), piece);

		Assert.Same(piece, configuration.getPiece(new board_2D_position(4, 4)));
		Assert.Null(configuration.getPiece(new board_2D_position("e5")));

		Directions? direction;
		int? distance;
		Assert.False(BoardCoordinatesService.GetDirectionAndDistance(new board_2D_position("e4"), new board_2D_position(4, 4), out direction, out distance));
		// From e2 to e4 is two squares north, while the same square on both ends gives no
		// direction at all.
		Assert.True(BoardCoordinatesService.GetDirectionAndDistance(new board_2D_position("e2"), new board_2D_position("e4"), out direction, out distance));
		Assert.Equal(Directions.N, direction);
		Assert.Equal(2, distance);
	}
}
