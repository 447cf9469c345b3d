/*
 * An episode that performs one bottle_holder highlighting step in Start and then finishes at once.
 * The step is chosen by mode and uses the 1-based row and column fields. addToGameObject lets code
 * attach a configured instance whose fields are set before its Start runs.
 */
using UnityEngine;

public class highlight_cell : AbstractEpisode
{
    [SerializeField] private bottle_holder bottleHolder;
    [SerializeField] private Mode mode = Mode.Frame;
    [SerializeField] private int row = 1;
    [SerializeField] private int column = 1;

    public static highlight_cell addToGameObject(GameObject gameObject, Mode mode,
        bottle_holder bottleHolder, int row, int col)
    {
        highlight_cell episode = gameObject.AddComponent<highlight_cell>();
        episode.mode = mode;
        episode.bottleHolder = bottleHolder;
        episode.row = row;
        episode.column = col;
        return episode;
    }


    void Start()
    {
        switch (mode)
        {
            case Mode.Cell:
                bottleHolder.highlightCell(row, column);
                break;
            case Mode.ColumnCells:
                // ColumnCells lights rows 1 to row in the given column; row 3, column 2 lights
                // (1,2), (2,2) and (3,2). RowCells does the same along a row.
                for (int i = 1; i <= row; i++)
                {
                    bottleHolder.highlightCell(i, column);
                }
                break;
            case Mode.RowCells:
                for (int i = 1; i <= column; i++)
                {
                    bottleHolder.highlightCell(row, i);
                }
                break;
            case Mode.CellsInArea:
                bottleHolder.highlightArea(row, column);
                break;
            // Earlier frames are hidden first, so only this cell is framed.
            case Mode.Frame:
                bottleHolder.hideAllCellFrames();
                bottleHolder.frameCell(row, column);
                break;
            // Clears cell highlights, frames and number highlights, but leaves products as they
            // are.
            case Mode.Clear:
                bottleHolder.removeCellHighlights();
                bottleHolder.hideAllCellFrames();
                bottleHolder.removeNumbersHighlight();
                break;
        }
        FinishEpisode();
    }

    public enum Mode
    {
        ColumnCells,
        RowCells,
        CellsInArea,
        Frame,
        Clear,
        Cell
    }
}
