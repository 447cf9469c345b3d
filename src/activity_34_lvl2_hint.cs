/*
 * Hint for the second level that alternates what it highlights. Only expected pieces whose square
 * still waits for a piece count. When more than one is pending, each enabling switches between
 * matching pieces outside the board and matching pieces on the board; otherwise it always points
 * outside. It finishes at once and, when disabled, removes the highlight from exactly the pieces
 * it highlighted.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class activity_34_lvl2_hint : AbstractHint
{
    [SerializeField]
    private GameObject piecesOutsideParent;
    [SerializeField]
    private expected_chess_pieces_script expectedPiecesScript;
    [SerializeField]
    private chess_piece_highlight_service pieceHighlightService;
    [SerializeField]
    private board_2D_service boardService;

    private List<chess_piece> highlightedPieces;
    /// <summary>
    /// Starts false, so the first hint with several pending pieces shows the outside pieces: three
    /// pending pieces give outside, board, outside on successive hints.
    /// </summary>
    private bool highlightPiecesOnBoard = false;

    protected override void OnEnabled()
    {
        var expectedPieces = expectedPiecesScript.GetExpectedPieces();
        var expectedPiecesON = expectedPieces.Where(p => expectedPiecesScript.IsSquareExpectingChessPiece(p.position));
        List<chess_piece> piecesToHighlight;
        if (expectedPiecesON.Count() > 1)
        {
            if (highlightPiecesOnBoard)
            {
                piecesToHighlight = getPiecesToHighlightOnBoard(expectedPiecesON);
            }
            else
            {
                piecesToHighlight = getPiecesToHighlightOutsideBoard(expectedPiecesON);
            }
            highlightPiecesOnBoard = !highlightPiecesOnBoard;
        }
        else
        {
            piecesToHighlight = getPiecesToHighlightOutsideBoard(expectedPiecesON);
        }

        pieceHighlightService.HighlightPieces(piecesToHighlight);
        highlightedPieces = piecesToHighlight;
        IsFinished = true;
    }

    protected override void OnDisabled()
    {
        pieceHighlightService.RemoveHighlight(highlightedPieces);
        highlightedPieces = null;
    }

    /// <summary>
    /// For each pending piece, scans the board column of its target square and keeps the pieces
    /// matching the type and colour of any other pending piece. A piece can be added once for each
    /// pending piece that finds it.
    /// </summary>
    private List<chess_piece> getPiecesToHighlightOnBoard(IEnumerable<ExpectedChessPiece> expectedPieces)
    {
        var res = new List<chess_piece>();
        foreach (var expPiece in expectedPieces)
        {
            var pos = new board_2D_position(expPiece.position);
            var rowColumn = boardService.GetBoardObjectsInColumn(pos.X);
            var expectedPiecesExceptCurrent = expectedPieces.Except(new ExpectedChessPiece[] { expPiece });
            res.AddRange(rowColumn.Select(p => p.GetComponent<chess_piece>()).Where(
                p => expectedPiecesExceptCurrent.Any(ep => ep.type == p.type && ep.color == p.color)).ToList());
        }

        return res;
    }
    
    private List<chess_piece> getPiecesToHighlightOutsideBoard(IEnumerable<ExpectedChessPiece> expectedPieces)
    {        
        return GameObjectsFilters.FindChessPiecesInChildren(piecesOutsideParent, expectedPieces).ToList();
    }
}
