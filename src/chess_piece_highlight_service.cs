/*
 * Highlights chess pieces by attaching, on first use, a highlight object chosen for each piece,
 * then switching it on or off through the piece's IGameObjectHighlight component. Every piece ever
 * highlighted is remembered. Removing a highlight leaves the piece on that list, which
 * RemoveAllHighlights walks.
 */
using System.Collections.Generic;
using UnityEngine;

public class chess_piece_highlight_service : MonoBehaviour
{

    [SerializeField]
    private prefab_by_piece_map highlightMap;

    private List<GameObject> highlightedObjects = new List<GameObject>();

    public void HighlightPiece(chess_piece pieceScript)
    {
        GameObject highlightObj = highlightMap.GetPrefab(pieceScript);
        IGameObjectHighlight highlightScript = pieceScript.gameObject.GetInterface<IGameObjectHighlight>();
        var go = pieceScript.gameObject;
        if (highlightScript == null)
        {
            GameObject highlightInstance = Instantiate(highlightObj) as GameObject;
            highlightInstance.SetActive(false);
            // Setting parent keeps the world placement, so the prefab's own local position and
            // rotation are saved and reapplied to place it at the same offset from the piece.
            var lpos = highlightInstance.transform.localPosition;
            var lrot = highlightInstance.transform.localRotation;
            highlightInstance.transform.parent = go.transform;
            highlightInstance.transform.localPosition = lpos;
            highlightInstance.transform.localRotation = lrot;
            highlightScript = highlight_switcher.AddToGameObject(go, highlightInstance);
        }
        highlightScript.Highlight();
        if (highlightedObjects.Contains(go) == false)
        {
            highlightedObjects.Add(go);
        }
    }

    public void HighlightPieces(IEnumerable<chess_piece> pieces)
    {
        foreach (var pieceScript in pieces)
            HighlightPiece(pieceScript);
    }

    public void RemoveHighlight(chess_piece pieceScript)
    {
        IGameObjectHighlight highlightScript = pieceScript.gameObject.GetInterface<IGameObjectHighlight>();
        if (highlightScript != null)
        {
            print("remove highlight");
            highlightScript.RemoveHighlight();
        }
    }

    public void RemoveHighlight(IEnumerable<chess_piece> pieces)
    {
        foreach (var pieceScript in pieces)
            RemoveHighlight(pieceScript);
    }

    /// <summary>
    /// Covers every piece highlighted by this service that still exists, including ones already cleared.
    /// </summary>
    public void RemoveAllHighlights()
    {
        // Destroyed pieces compare equal to null in Unity, so they are dropped before GetComponent
        // is called on them.
        highlightedObjects.RemoveAll(o => o == null);
        foreach (var obj in highlightedObjects)
            RemoveHighlight(obj.GetComponent<chess_piece>());
    }
}
