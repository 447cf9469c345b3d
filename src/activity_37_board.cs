/*
 * Builds a hidden grid from a prefab, with seven horizontal and seven vertical guide lines spaced
 * by an eighth of the lines area width. It returns their line components by zero-based index. Each
 * copy gets an activity_37_line that records its orientation, and callers show the lines they
 * need.
 */
using UnityEngine;
using System.Collections.Generic;

public class activity_37_board : MonoBehaviour {
    [SerializeField]
    private GameObject feintLine;
    [SerializeField]
    private GameObject linesArea;

    private GameObject[] horizontalLines;
    private GameObject[] verticalLines;
    private int colCount = 8;
    private int rowCount = 8;

    void Start() {
        // Arrays are one shorter than the counts, so valid indices run 0 to 6.
        horizontalLines = new GameObject[colCount - 1];
        verticalLines = new GameObject[rowCount - 1];

        float linesBoard = linesArea.GetRendererBounds().size.x;
        // Example: an area 8 units wide gives offset 1, so line i sits at i - 3, from -3 up to 3,
        // with index 3 at the centre.
        float offset = linesBoard / colCount;

        for (int i = 0; i < colCount - 1; i++) {
            // Horizontal lines vary in local y and vertical lines in local x, both relative to
            // this board's transform.
            var line = createLine(0, i * offset - offset * 3, false);
            horizontalLines[i] = line;
        }
        for (int i = 0; i < rowCount - 1; i++) {
            var line = createLine(i * offset - offset * 3, 0, true);
            verticalLines[i] = line;
        }

        // All lines start inactive; activity_37_line.Appear shows the chosen ones.
        foreach (var line in verticalLines) {
            line.SetActive(false);
        }
        foreach (var line in horizontalLines) {
            line.SetActive(false);
        }
    }

    public void disable() {
        gameObject.SetActive(false);
    }

    private GameObject createLine(float x, float y, bool vertical) {
        var line = Instantiate(feintLine) as GameObject;
        line.transform.parent = gameObject.transform;
        line.transform.localPosition = new Vector3(x, y);
        if (!vertical) {
            // Only horizontal copies are rotated 90 degrees, so the prefab's unrotated orientation
            // serves as vertical.
            line.transform.localEulerAngles = new Vector3(0, 0, 90);
        }
        var logic = line.AddComponent<activity_37_line>();
        logic.IsVertical = vertical;
        return line;
    }

    public List<activity_37_line> getHorizontalLines(params int[] lineIds) {
        var lines = new List<activity_37_line>();
        foreach (var lineId in lineIds) {
            // An index outside 0 to 6 throws IndexOutOfRangeException.
            lines.Add(horizontalLines[lineId].GetComponent<activity_37_line>());
        }
        return lines;
    }

    public List<activity_37_line> getVerticalLines(params int[] lineIds) {
        var lines = new List<activity_37_line>();
        foreach (var lineId in lineIds) {
            lines.Add(verticalLines[lineId].GetComponent<activity_37_line>());
        }
        return lines;
    }
}
