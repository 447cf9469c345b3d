/*
 * An episode that makes one board_2D_numbers_service call in Start and then finishes. The call
 * highlights the number at a chess-notation position, highlights the numbers along a diagonal,
 * clears all highlights, or sets the number at a position. Positions are strings, parsed into
 * board_2D_position when Start runs.
 */
using UnityEngine;

public class highlight_number_on_board_episode : AbstractEpisode
{
    [SerializeField] private board_2D_numbers_service boardService;
    [SerializeField] private Mode mode;
    /// <summary>
    /// Used by Highlight and SetNumber, and as the diagonal's start.
    /// </summary>
    [SerializeField] private string position;
    /// <summary>
    /// Read only by HighlightDiagonal, as the diagonal's end.
    /// </summary>
    [SerializeField] private string additionalPosition;
    /// <summary>
    /// Read only by SetNumber.
    /// </summary>
    [SerializeField] private int number;
    [SerializeField] private bool clearPreviousHighlights;

    public static highlight_number_on_board_episode addToGameObject(GameObject gameObject,
        board_2D_numbers_service boardService, Mode mode, string position = "a1", string additionalPosition = "a1",
        int number = 1, bool clearPreviousHighlights = false)
    {
        var episode = gameObject.AddComponent<highlight_number_on_board_episode>();
        episode.boardService = boardService;
        episode.mode = mode;
        episode.position = position;
        episode.additionalPosition = additionalPosition;
        episode.number = number;
        episode.clearPreviousHighlights = clearPreviousHighlights;
        return episode;
    }

    void Start()
    {
        // Clearing happens first, so with this flag the new highlight replaces any earlier ones.
        if (clearPreviousHighlights)
        {
            boardService.removeHighlights();
        }
        switch (mode)
        {
            case Mode.Highlight:
                boardService.highlightNumber(new board_2D_position(position));
                break;
            case Mode.HighlightDiagonal:
                boardService.highlightNumbersOnDiagonal(new board_2D_position(position), new board_2D_position(additionalPosition));
                break;
            case Mode.Clear:
                boardService.removeHighlights();
                break;
            case Mode.SetNumber:
                boardService.setNumber(new board_2D_position(position), number);
                break;
        }
        FinishEpisode();
    }

    public enum Mode
    {
        Highlight,
        HighlightDiagonal,
        Clear,
        SetNumber
    }
}
