using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Highlights board squares by placing a copy of a sprite prefab over each of them. The copies are
/// kept in the board service's own collection of square highlight sprites, one per square.
/// Columns and rows are counted as in the board service: column 0 is the left one, row 0 the top one.
/// </summary>
public class board_2D_sprite_highlights_service : MonoBehaviour
{
    public board_2D_service boardService;

    public void HighlightSquareWithSprite(uint columnID, uint rowID, GameObject spritePrefab)
    {
        HighlightSquares(new List<GameObject>() { boardService.GetSquare(columnID, rowID) }, spritePrefab);
    }

    public void HighlightSquareWithSpriteByPositionInChessNotation(string position, GameObject spritePrefab)
    {
        HighlightSquares(new List<GameObject>() { boardService.GetSquareByPositionInChessNotation(position) }, spritePrefab);
    }

    public void HighlightSquaresWithSpritesByPositionsInChessNotation(List<string> positions, GameObject spritePrefab)
    {
        HighlightSquares(boardService.GetSquares(positions), spritePrefab);
    }

    public void HighlightRowWithSprites(uint rowID, GameObject spritePrefab)
    {
        HighlightSquares(boardService.GetSquaresInRow(rowID), spritePrefab);
    }

    public void HighlightColumnWithSprites(uint columnID, GameObject spritePrefab)
    {
        HighlightSquares(boardService.GetSquaresInColumn(columnID), spritePrefab);
    }

    public void HighlightDiagonalWithSpritesByPositionsInChessNotation(string initialPosition, string finalPosition, GameObject spritePrefab)
    {
        HighlightSquares(boardService.GetSquaresInDiagonalByPositionsInChessNotation(initialPosition, finalPosition), spritePrefab);
    }

    public void RemoveSpriteHighlightForSquare(uint columnID, uint rowID)
    {
        RemoveHighlights(new List<GameObject>() { boardService.GetSquare(columnID, rowID) });
    }

    public void RemoveSpriteHighlightForSquareByPositionInChessNotation(string position)
    {
        RemoveHighlights(new List<GameObject>() { boardService.GetSquareByPositionInChessNotation(position) });
    }

    public void RemoveSpriteHighlightForSquaresByPositionsInChessNotation(List<string> positions)
    {
        RemoveHighlights(boardService.GetSquares(positions));
    }

    public void RemoveSpriteHighlightForRow(uint rowID)
    {
        RemoveHighlights(boardService.GetSquaresInRow(rowID));
    }

    public void RemoveSpriteHighlightForColumn(uint columnID)
    {
        RemoveHighlights(boardService.GetSquaresInColumn(columnID));
    }

    public void RemoveSpriteHighlightForDiagonalByPositionsInChessNotation(string initialPosition, string finalPosition)
    {
        RemoveHighlights(boardService.GetSquaresInDiagonalByPositionsInChessNotation(initialPosition, finalPosition));
    }

    public void RemoveSpriteHighlightForAllSquares()
    {
        boardService.ClearSquareHighlightSprites();
    }

    private void HighlightSquares(List<GameObject> squares, GameObject spritePrefab)
    {
        // A new sprite replaces the one already on the square, so the last prefab given wins.
        RemoveHighlights(squares);

        GameObject[,] highlights = boardService.GetSquareHighlightSprites();
        foreach (GameObject square in squares) {
            if (square == null) {
                continue;
            }

            GameObject highlight = Instantiate(spritePrefab) as GameObject;

            // Centred on the square in x and y; z stays as the prefab has it.
            Vector2 offset = square.GetComponent<Renderer>().bounds.center - highlight.GetComponent<Renderer>().bounds.center;
            highlight.transform.position += new Vector3(offset.x, offset.y, 0f);

            uint[] pos = SquareIndices(square);
            highlights[pos[0], pos[1]] = highlight;
        }
    }

    private void RemoveHighlights(List<GameObject> squares)
    {
        GameObject[,] highlights = boardService.GetSquareHighlightSprites();

        foreach (GameObject square in squares) {
            // A position off the board gives no square; the board service has already said so.
            if (square == null) {
                continue;
            }

            uint[] pos = SquareIndices(square);

            // The slot is emptied at once, so the square can be highlighted again in this frame.
            Destroy(highlights[pos[0], pos[1]]);
            highlights[pos[0], pos[1]] = null;
        }
    }

    /// <summary>
    /// Column and row of a square, read from the chess position the board gave it.
    /// </summary>
    private uint[] SquareIndices(GameObject square)
    {
        return BoardCoordinatesConverter.ConvertToXYFormat(square.GetComponent<board_2D_square>().position);
    }
}
