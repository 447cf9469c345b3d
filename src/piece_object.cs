/*
 * Describes chess pieces for the rest of the program. A container ties a scene object to a board
 * cell and a piece kind. Static helpers classify a kind by color, list its standard starting
 * squares in algebraic notation, and map a white kind to its black counterpart. The helpers are
 * static and hold no state.
 */
using UnityEngine;
using System.Collections.Generic;

public class piece_object {

	public class container {
		public GameObject gameObject;
		public chessboard_object.ChessboardPos position;
		public Piece piece;
	}

	/// <summary>
	/// None, Target and Obstacle are neither white nor black, so isWhite and isBlack both return
	/// false for them.
	/// </summary>
	public enum Piece {
		WhitePawn,
		WhiteRook,
		WhiteKnight,
		WhiteBishop,
		WhiteQueen,
		WhiteKing,

		BlackPawn,
		BlackRook,
		BlackKnight,
		BlackBishop,
		BlackQueen,
		BlackKing,

		None,
		Target,
		Obstacle
	}	//defines piece type

	//just distinguish white from black
	public static bool isWhite(Piece piece) {
		return (piece == Piece.WhiteBishop || piece == Piece.WhiteKing || 
			piece == Piece.WhiteKnight || piece == Piece.WhitePawn || 
			piece == Piece.WhiteQueen || piece == Piece.WhiteRook);
	}
	
	public static bool isBlack(Piece piece) {
		return (piece == Piece.BlackBishop || piece == Piece.BlackKing ||
			piece == Piece.BlackKnight || piece == Piece.BlackPawn ||
			piece == Piece.BlackQueen || piece == Piece.BlackRook);
	}

	/// <summary>
	/// Returns a new list on each call. Kinds with no starting square (None, Target, Obstacle)
	/// yield an empty list, so callers that read element 0 must not pass them.
	/// </summary>
	public static List<string> initialPosition(Piece piece) {
		List<string> positions = new List<string>();
		if (piece == Piece.WhitePawn) {
			for(int i=0; i<8; i++) { 
				// Builds the files a to h by offsetting from 'a', giving a2, b2, and so on up to
				// h2.
				positions.Add(((char)('a' + i)).ToString() + "2"); }
		} else if (piece == Piece.WhiteRook) {
			positions.Add("a1"); positions.Add("h1");
		} else if (piece == Piece.WhiteKnight) {
			positions.Add("b1"); positions.Add("g1");
		} else if (piece == Piece.WhiteBishop) {
			positions.Add("c1"); positions.Add("f1");
		} else if (piece == Piece.WhiteQueen) {
			positions.Add("d1");
		} else if (piece == Piece.WhiteKing) {
			positions.Add("e1");
		} else if (piece == Piece.BlackPawn) {
			for(int i=0; i<8; i++) { 
				positions.Add(((char)('a' + i)).ToString() + "7"); }
		} else if (piece == Piece.BlackRook) {
			positions.Add("a8"); positions.Add("h8");
		} else if (piece == Piece.BlackKnight) {
			positions.Add("b8"); positions.Add("g8");
		} else if (piece == Piece.BlackBishop) {
			positions.Add("c8"); positions.Add("f8");
		} else if (piece == Piece.BlackQueen) {
			positions.Add("d8");
		} else if (piece == Piece.BlackKing) {
			positions.Add("e8");
		}
		return positions;
	}

	public static Piece blackForWhite(Piece white) {
		if (white == Piece.WhitePawn) { return Piece.BlackPawn; }
		if (white == Piece.WhiteRook) { return Piece.BlackRook; }
		if (white == Piece.WhiteKnight) { return Piece.BlackKnight; }
		if (white == Piece.WhiteBishop) { return Piece.BlackBishop; }
		if (white == Piece.WhiteQueen) { return Piece.BlackQueen; }
		if (white == Piece.WhiteKing) { return Piece.BlackKing; }
		// Black kinds and the non-piece kinds all map to None rather than to themselves.
		return Piece.None;
	}
}
