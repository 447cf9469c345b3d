/*
 * A coroutine episode that first clears the board's material highlights. For each start/end pair
 * it then highlights that diagonal, plays a voice clip and waits delayBetweenDiagonals before
 * moving on. Highlights build up until the episode finishes, and diagonalEnds needs at least as
 * many entries as diagonalStarts.
 */
using System.Collections;
using UnityEngine;

public class p2t6_diagonal_sequence : AbstractEpisode
{
    [SerializeField] private string[] diagonalStarts;
    [SerializeField] private string[] diagonalEnds;
    [SerializeField] private visual_manager visualManager;
    [SerializeField] private board_2D_material_highlight_service highlightService;
    [SerializeField] private Material highlight;
    [SerializeField] private float delayBetweenDiagonals = 0.5f;

    IEnumerator Start()
    {
        highlightService.RemoveAllHighlights();
        for (int i = 0; i < diagonalStarts.Length; i++)
        {
            board_2D_position from = new board_2D_position(diagonalStarts[i]);
            board_2D_position to = new board_2D_position(diagonalEnds[i]);
            highlightService.HighlightDiagonal(from, to, highlight);
            // Only the last diagonal uses "and_here"; with three pairs the clips are "here",
            // "here", "and_here".
            yield return CoroutinesExtension.CoroutinesExtension.PlaySound(this, i == diagonalStarts.Length - 1 ? "and_here" : "here", visualManager);
            yield return new WaitForSeconds(delayBetweenDiagonals);
        }
        FinishEpisode();
    }
}
