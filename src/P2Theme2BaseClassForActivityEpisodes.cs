/*
 * Base for activity episodes that prepares the mini-game board when an episode starts.
 * StartEpisode takes the sound manager from the shared mini-game manager and clears all square
 * colour highlights. It then tints the configured rows, columns, pieces outside the board and
 * pieces on the board. Subclasses call StartEpisode before using visualManager, which stays null
 * until then.
 */
using System;
using UnityEngine;

/// <summary>
/// Класс содержит публичные поля для того, чтобы можно было их редактировать из инспектора движка Unity. Кроме того,
/// их значения должны быть установлены пользователем.
/// </summary>
public class P2Theme2BaseClassForActivityEpisodes : AbstractEpisode
{
    public Color highlightColor = Color.yellow;
    public int[] highlightedRows;
    public int[] highlightedColumns;
    public GameObject[] highlightedChessPiecesOutside;
    public Color chessPiecesOutsideHighlightColor = Color.yellow;
    public int[] highlightedChessPiecesOnBoard;
    public Color chessPiecesOnBoardHighlightColor = Color.yellow;
    public P2Theme2MiniGameManager miniGameManager;

    protected visual_manager visualManager;


    protected void StartEpisode()
    {
        print(episodePrintText);

        // This is the only place visualManager is set, so it must run before subclasses play any
        // sound.
        visualManager = miniGameManager.visualManager;
        // Clearing first keeps squares tinted by an earlier episode from staying coloured.
        miniGameManager.highlightService.RemoveColorHighlightForAllSquares();
        HighlightRows();
        HighlightColumns();
        HighlightChessPiecesOutside();
        HighlightChessPiecesOnBoard();
    }

    private void HighlightChessPiecesOnBoard()
    {
        GameObject[,] squaresBoard = miniGameManager.boardService.GetBoardObjects();
        foreach (int pieceID in highlightedChessPiecesOnBoard)
        {
            // A piece ID is a flat index in which the column varies fastest: on a board whose
            // first dimension is 8, ID 10 maps to [2, 1].
            GameObject chessPiece = squaresBoard[pieceID % squaresBoard.GetLength(0), pieceID / squaresBoard.GetLength(0)];
            chessPiece.GetComponent<SpriteRenderer>().color = chessPiecesOnBoardHighlightColor;
        }
    }

    private void HighlightChessPiecesOutside()
    {
        foreach (var chessPiece in highlightedChessPiecesOutside)
        {
            if (chessPiece.GetComponent<SpriteRenderer>() == null)
                throw new Exception("У игрового объекта шахматной фигуры из коллекции highlightedChessPiecesOutside отсутствует компонент SpriteRenderer!");

            chessPiece.GetComponent<SpriteRenderer>().color = chessPiecesOutsideHighlightColor;
        }
    }

    private void HighlightRows()
    {
        if (highlightedRows == null) { return; }

        GameObject[,] squaresBoard = miniGameManager.boardService.GetSquares();

        // Rows are taken from the second dimension, so listed indices outside the board are
        // ignored: rows {0, 9} on an eight-row board tint only row 0.
        for (int row = 0; row < squaresBoard.GetLength(1); row++)
        {
            if (Array.IndexOf(highlightedRows, row) > -1)
            {
                miniGameManager.highlightService.HighlightRowWithColor((uint)row, highlightColor);
                continue;
            }
        }
    }

    private void HighlightColumns()
    {
        if (highlightedColumns == null) { return; }
        
        GameObject[,] squaresBoard = miniGameManager.boardService.GetSquares();

        for (int column = 0; column < squaresBoard.GetLength(0); column++)
        {
            if (Array.IndexOf(highlightedColumns, column) > -1)
            {
                miniGameManager.highlightService.HighlightColumnWithColor((uint)column, highlightColor);
                continue;
            }
        }
    }
}
