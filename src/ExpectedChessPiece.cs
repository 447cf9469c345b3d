/*
 * Serializable record of a piece type, a color and a square string, filled in through the
 * constructor.
 */
using System;
using UnityEngine;

[Serializable]
public class ExpectedChessPiece
{
	public chess_piece.Types type;
	public chess_piece.Colors color;
	public string position;
	
	public ExpectedChessPiece(chess_piece.Types type, chess_piece.Colors color, string position)
	{
		this.type = type;
		this.color = color;
		this.position = position;
	}
}
