/*
 * An episode that highlights the given column and row labels on bottle_holder in Start, optionally
 * clearing all label highlights first, and then finishes. Label numbers are 1-based, from 1 to 3.
 * Both arrays must be non-null; an empty one highlights nothing.
 */
using UnityEngine;
public class highlight_number : AbstractEpisode
{
    public bottle_holder bottleHolder;
    public bool clearPreviousHighlights;
    public int[] rowNumbers;
    public int[] columnNumbers;
    /// <summary>
    /// Sets the fields on the newly added component before its Start runs.
    /// </summary>
    public static highlight_number addToObject(GameObject gameObject, bool clearPreviousHighlights,
        int[] rowNumbers, int[] columnNumbers, bottle_holder bottleHolder
        )
    {
        highlight_number episode = gameObject.AddComponent<highlight_number>();
        episode.rowNumbers = rowNumbers;
        episode.columnNumbers = columnNumbers;
        episode.clearPreviousHighlights = clearPreviousHighlights;
        episode.bottleHolder = bottleHolder;
        return episode;
    }
    void Start()
    {
        if (clearPreviousHighlights)
        {
            bottleHolder.removeNumbersHighlight();
        }

        foreach (int col in columnNumbers)
        {
            bottleHolder.highlightColumnNumber(col);
        }

        foreach (int row in rowNumbers)
        {
            bottleHolder.highlightRowNumber(row);
        }
        FinishEpisode();
    }
}
