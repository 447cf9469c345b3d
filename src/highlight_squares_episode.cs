/*
 * Applies one sprite-highlight change on the board, chosen by mode, during Start, and then
 * finishes at once. addToGameObject creates and configures the component from code. Unity calls
 * Start after AddComponent has returned, so the fields it assigns are in place when Start reads
 * them. With clearPreviousHighlights set, all sprite highlights are removed before the chosen
 * action.
 */
using UnityEngine;

public class highlight_squares_episode : AbstractEpisode
{
    [SerializeField] private board_2D_sprite_highlights_service highlightService;
    [SerializeField] private Mode mode;
    [SerializeField] private string fromPos;
    [SerializeField] private string toPos;
    [SerializeField] private GameObject highlightPrefab;
    [SerializeField] private bool clearPreviousHighlights;
    [SerializeField] private System.Collections.Generic.List<string> positions;

    /// <summary>
    /// Optional arguments default to null or false, so callers must pass whatever their mode reads:
    /// fromPos, toPos, positions or the prefab.
    /// </summary>
    public static highlight_squares_episode addToGameObject(GameObject gameObject, board_2D_sprite_highlights_service highlightService, Mode mode, string fromPos = null, string toPos = null, GameObject highlightPrefab = null, bool clearPreviousHighlights = false, System.Collections.Generic.List<string> positions = null)
    {
        highlight_squares_episode episode = gameObject.AddComponent<highlight_squares_episode>();
        episode.highlightService = highlightService;
        episode.mode = mode;
        episode.fromPos = fromPos;
        episode.toPos = toPos;
        episode.highlightPrefab = highlightPrefab;
        episode.clearPreviousHighlights = clearPreviousHighlights;
        episode.positions = positions;
        return episode;
    }

    private void Start()
    {
        if (clearPreviousHighlights)
            highlightService.RemoveSpriteHighlightForAllSquares();

        switch (mode)
        {
            case Mode.Horizontal:
                // The second element of the converted coordinates is the row index.
                highlightService.HighlightRowWithSprites(BoardCoordinatesConverter.ConvertToXYFormat(fromPos)[1],
                    highlightPrefab);
                break;
            case Mode.Vertical:
                // The first element of the converted coordinates is the column index.
                highlightService.HighlightColumnWithSprites(BoardCoordinatesConverter.ConvertToXYFormat(fromPos)[0],
                    highlightPrefab);
                break;
            case Mode.Diagonal:
                highlightService.HighlightDiagonalWithSpritesByPositionsInChessNotation(fromPos, toPos,
                    highlightPrefab);
                break;
            case Mode.Clear:
                // Clear ignores fromPos, toPos, positions and the prefab.
                highlightService.RemoveSpriteHighlightForAllSquares();
                break;
            case Mode.Single:
                highlightService.HighlightSquareWithSpriteByPositionInChessNotation(fromPos, highlightPrefab);
                break;
            case Mode.RemoveSingle:
                highlightService.RemoveSpriteHighlightForSquareByPositionInChessNotation(fromPos);
                break;
            case Mode.Several:
                // Several reads the whole positions list in chess notation and ignores fromPos.
                highlightService.HighlightSquaresWithSpritesByPositionsInChessNotation(positions, highlightPrefab);
                break;
        }

        FinishEpisode();
    }

    public enum Mode
    {
        Horizontal, // fromPos - in chess notation
        Vertical, // fromPos - in chess notation
        Diagonal, // fromPos and toPos - in chess notation
        Clear, // fromPos, toPos and highlightPrefab - not used
        Single, // fromPos and highlightPrefab - necessary
        RemoveSingle, // fromPos - necessary
        /// <summary>
        /// Uses the positions list instead of fromPos.
        /// </summary>
        Several
    }
}
