/*
 * Waits until the player has placed every expected chess piece, then plays a closing clip and ends
 * the episode. Start runs as a coroutine: it enables the piece-checking script and installs the
 * optional hint, then polls once per frame. When no piece is pending, it clears the hint before
 * the clip plays.
 */
using System.Collections;
using UnityEngine;

public class P2Theme2ActivityEpisodeChessPieceWaiting : P2Theme2BaseClassForActivityEpisodes
{
    public string sound;
    [SerializeField]
    expected_chess_pieces_script expectedChessPiecesScript;
    [SerializeField]
    AbstractHint hint;

    IEnumerator Start()
    {
        StartEpisode();
        expectedChessPiecesScript.enabled = true;
        if (hint != null)
        {
            hint_system.SetHints(new AbstractHint[] { hint });
        }
        
        while (expectedChessPiecesScript.IsAnySquareExpectingChessPiece())
            yield return null;

        if (hint != null)
        {
            hint_system.ClearHints();
        }

        yield return StartCoroutine(Coroutines.PlaySound(sound, visualManager));
        FinishEpisode();
    }

    /// <summary>
    /// Hides the base method with new, so the checking script is disabled only when this method is
    /// called through this type, as Start does.
    /// </summary>
    new void FinishEpisode()
    {
        base.FinishEpisode();
        expectedChessPiecesScript.enabled = false;
    }
}
