using System;
using UnityEngine;

/// <summary>
/// Lets the player pick one chess piece by clicking it. Only pieces whose collider is enabled can be
/// picked. Any click unselects the selected piece; a click on a piece, the same one too, then
/// selects that one.
/// </summary>
public class chess_piece_selector : MonoBehaviour
{
    public event Action<GameObject> PieceSelected = delegate { };
    public event Action<GameObject> PieceUnselected = delegate { };

    private GameObject selectedPiece;

    void Update()
    {
        if (!Input.GetMouseButtonDown(0))
        {
            return;
        }

        Vector2 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Collider2D clickedCollider = Physics2D.OverlapPoint(worldPoint);
        GameObject clickedPiece = null;
        if (clickedCollider != null && clickedCollider.GetComponent<chess_piece>() != null)
        {
            clickedPiece = clickedCollider.gameObject;
        }

        GameObject previousPiece = selectedPiece;
        if (previousPiece != null)
        {
            selectedPiece = null;
            PieceUnselected(previousPiece);
        }

        if (clickedPiece != null)
        {
            selectedPiece = clickedPiece;
            PieceSelected(clickedPiece);
        }
    }
}
