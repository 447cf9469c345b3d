/*
 * Applies one material-based highlight change on the board, chosen by mode, during Start, and then
 * finishes at once. Every square comes from the positions list. The first entry is used for row,
 * column and single removal, the first two for a diagonal, and the whole list for Several. An
 * empty list in an indexing mode throws ArgumentOutOfRangeException.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class highlight_squares_via_material_episode : AbstractEpisode
{
    [SerializeField] private board_2D_material_highlight_service highlightService;
    [SerializeField] private Mode mode;
    [SerializeField] private Material material;
    [SerializeField] private bool clearPreviousHighlights;
    [SerializeField] private List<string> positions;

    private void __I_AM_IOS_LINQ_HACK_FUNC()
    {
        var list = new System.Collections.Generic.List<int>();
    }

    private void Start()
    {
        if (clearPreviousHighlights)
            highlightService.RemoveAllHighlights();

        switch (mode)
        {
            case Mode.Horizontal:
                // Only the Y of the first position is used for the row.
                highlightService.HihglightRow(new board_2D_position(positions[0]).Y, material);
                break;
            case Mode.Vertical:
                // Only the X of the first position is used for the column.
                highlightService.HighlightColumn(new board_2D_position(positions[0]).X, material);
                break;
            case Mode.Diagonal:
                highlightService.HighlightDiagonal(new board_2D_position(positions[0]), new board_2D_position(positions[1]), material);
                break;
            case Mode.Clear:
                highlightService.RemoveAllHighlights();
                break;
            case Mode.Remove:
                highlightService.RemoveHighlight(new board_2D_position(positions[0]));
                break;
            case Mode.Several:
                // Select is lazy, so each string is converted only as the service enumerates the
                // sequence.
                highlightService.Highlight(positions.Select(p => new board_2D_position(p)), material);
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
        Remove, // fromPos - necessary
        Several,
    }
}
