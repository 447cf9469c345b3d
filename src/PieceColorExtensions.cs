/*
 * Maps a piece color to the opposing side; any value other than White or Black gives Unknown.
 */
using UnityEngine;

public static class PieceColorExtensions
{
	public static chess_piece.Colors OpponentColor(this chess_piece.Colors color)
	{
		if(color == chess_piece.Colors.White) return chess_piece.Colors.Black;
		if(color == chess_piece.Colors.Black) return chess_piece.Colors.White;
		return chess_piece.Colors.Unknown;
	}

	public static bool IsWhite(this chess_piece.Colors color)
	{
		return color == chess_piece.Colors.White;
	}
}
