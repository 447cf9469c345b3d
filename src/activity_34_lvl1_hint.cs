/*
 * Hint that highlights the pieces among pieceParent's children that the checking script still
 * expects. It reports itself finished as soon as it is enabled. On disabling, it removes the
 * highlight through each recorded object's highlight component, which the highlight service
 * attaches.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class activity_34_lvl1_hint : AbstractHint
{
    [SerializeField]
    private GameObject pieceParent;
    [SerializeField]
    private expected_chess_pieces_script expectedPiecesScript;
    [SerializeField]
    private chess_piece_highlight_service pieceHighlightService;

    private List<GameObject> highlightedPieces;

    protected override void OnEnabled()
    {
        var expectedChessPieces = GameObjectsFilters.FindChessPiecesInChildren(pieceParent, expectedPiecesScript.GetExpectedPieces());
        pieceHighlightService.HighlightPieces(expectedChessPieces);
        highlightedPieces = expectedChessPieces.Select(p => p.gameObject).ToList();
        IsFinished = true;
    }

    protected override void OnDisabled()
    {
        foreach (var p in highlightedPieces)
            p.GetInterface<IGameObjectHighlight>().RemoveHighlight();
        highlightedPieces = null;
    }
}
