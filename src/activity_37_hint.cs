/*
 * Highlights the first line still expected by the linked activity when enabled, and removes that
 * highlight when disabled.
 */
using UnityEngine;

public class activity_37_hint : AbstractHint {
    public activity_37 activity;
    private IGameObjectHighlight highlightedLine;

    protected override void OnEnabled() {
        var lines = activity.GetExpectedLines();
        if (lines.Count > 0) {
            GameObject line = lines[0];
            highlightedLine = line.GetInterface<IGameObjectHighlight>();
            highlightedLine.Highlight();
        }

        // Marked finished at once, even when no line was left to highlight.
        IsFinished = true;
    }

    protected override void OnDisabled() {
        // Keeps the last highlighted line, so disabling clears it even if the activity has since
        // moved on.
        if (highlightedLine != null) {
            highlightedLine.RemoveHighlight();
        }
    }
}
