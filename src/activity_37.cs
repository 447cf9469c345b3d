/*
 * Checks that the player traces each expected line with the mouse or touch. A stroke must begin on
 * the line's start collider, stay on its body collider and be released on its end collider, while
 * a stroke is drawn through a renderer added to the main camera. Update reads the button state
 * each frame and sends it to the begin, move or end handler, and only colliders that belong to
 * expected lines are considered. A finished line turns black and leaves the list; any misstep
 * plays a spoken prompt and drops the stroke. SetExpectedLines must be called before a press
 * reaches Update, because the collider filter reads that list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class activity_37: MonoBehaviour {
    private const string SND_DIVIDE_HALF = "divide_half";
    private const string SND_CAN_YOU = "can_you";

    private List<activity_37_line> expectedLines;
    private activity_37_line currentLine;
    private visual_manager visualManager;
    private bool vertical;

    private screen_100_renderer line_renderer;

    void Start() {
        visualManager = GetComponent<visual_manager>();
        // The renderer goes on the camera's object, not this one, and is removed in OnTouchEnd
        // only after the last expected line is finished.
        line_renderer = Camera.main.gameObject.AddComponent<screen_100_renderer>();
    }
	
	void Update() {
        // Copied every frame because Vertical can be set after Start has run.
        line_renderer.vertical = vertical;
        if (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0)) {
            var touchedColliders = getTouchedLineColliders();
            // Input over no expected line is ignored, so dragging or releasing away from all lines
            // neither fails nor completes the stroke.
            if (touchedColliders.Count() == 0) {
                return;
            }

            // GetMouseButton is also true on the press frame, so the press check comes first to
            // keep a begin from being handled as a move.
            if (Input.GetMouseButtonDown(0)) {
                OnTouchBegin(touchedColliders);
            } else if (Input.GetMouseButton(0) && currentLine != null) {
                OnTouchMove(touchedColliders);
            } else if (Input.GetMouseButtonUp(0) && currentLine != null) {
                OnTouchEnd(touchedColliders);
            }
        }
	}

    private IEnumerable<Collider2D> getTouchedLineColliders() {
        Collider2D[] touchedColliders = InputUtils.getAllCollidersAtMousePosition();
        // P.S. Its better make line's colliders like a shared resources, not as an object's components
        return touchedColliders.Where(c => expectedLines.Any(l => l.IsLineCollider(c)));
    }

    public void SetExpectedLines(List<activity_37_line> lines) {
        expectedLines = lines;
    }

    public bool IsCompleted() {
        return expectedLines.Count == 0;
    }

    private void OnTouchBegin(IEnumerable<Collider2D> touchedColliders) {
        // Takes the first expected line whose start collider is under the pointer; pressing only
        // on a body or end collider fails.
        currentLine = expectedLines.FirstOrDefault(line => touchedColliders.Any(c => line.IsStartCollider(c)));
        if (currentLine == null) {
            onFail();
        } else {
            line_renderer.drawingLine = new screen_100_renderer.Line();
            line_renderer.drawingLine.start = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Start and end coincide, so the stroke has zero length until the first move.
            line_renderer.drawingLine.end = line_renderer.drawingLine.start;
        }
    }

    private void OnTouchMove(IEnumerable<Collider2D> touchedColliders) {
        // The pointer must stay over the current line's body collider; being over only its start
        // or end collider, or only another line's collider, fails.
        if (touchedColliders.Any(c => currentLine.IsBodyCollider(c))) {
            if (line_renderer.drawingLine != null) {
                line_renderer.drawingLine.end = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
        } else {
            onFail();
        }
    }

    private void OnTouchEnd(IEnumerable<Collider2D> touchedColliders) {
        // Release counts only over the current line's end collider.
        if (touchedColliders.Any(c => currentLine.IsEndCollider(c))) {
            currentLine.MakeBlack();
            expectedLines.Remove(currentLine);
            currentLine = null;
            line_renderer.drawingLine = null;

            if (expectedLines.Count == 0) {
                // With no lines left the camera renderer is removed, which ends stroke drawing for
                // this activity.
                Destroy(line_renderer);
            }
        } else {
            onFail();
        }
    }

    /// <summary>
    /// Clears the stroke so the player must begin again from a start collider; the prompt depends
    /// on orientation.
    /// </summary>
    private void onFail() {
        if (vertical) {
            visualManager.play(SND_DIVIDE_HALF, 0, float.MaxValue);
        } else {
            visualManager.play(SND_CAN_YOU, 0, float.MaxValue);
        }
        currentLine = null;
        line_renderer.drawingLine = null;
    }

    public bool Vertical {
        set { this.vertical = value; }
    }

    /// <summary>
    /// Remaining lines as game objects, in list order; the hint highlights the first one.
    /// </summary>
    public List<GameObject> GetExpectedLines() {
        return expectedLines.Select(l => l.gameObject).ToList();
    }
}
