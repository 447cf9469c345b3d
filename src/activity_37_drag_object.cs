/*
 * Judges where a dragged object is dropped. The expected object dropped within half a unit of the
 * target snaps onto it, loses dragging and marks completion. Any other drop sends the object back
 * to its first position and counts a failure. A third failure enables the hint and restarts the
 * count; earlier ones play a retry prompt and disable the hint.
 */
using UnityEngine;

public class activity_37_drag_object: MonoBehaviour {
    private float allowedDistance = .5f;
    private int failCount;
    private int maxFailCount = 3;
    private visual_manager visualManager;

    public bool IsCompleted {
        get;
        private set;
    }

    public GameObject ExpectedObject {
        get;
        set;
    }

    public Transform ExpectedPosition {
        get;
        set;
    }

    public AbstractHint FailHint {
        get;
        set;
    }

    void Start() {
        visualManager = GetComponent<visual_manager>();
    }

    public void OnLetterDrop(GameObject dropped) {
        if (dropped == ExpectedObject) {
            // Vector2 conversion means only x and y are compared.
            if (Vector2.Distance(dropped.transform.position, ExpectedPosition.position) < allowedDistance) {
                dropped.GetComponent<drag_and_drop_script>().enabled = false;
                // Snaps exactly onto the target once inside the tolerance.
                dropped.transform.position = ExpectedPosition.position;
                IsCompleted = true;
            } else {
                dropped.GetComponent<position_2D_monitor>().ReturnToFirstPosition();
                onFailDrag();
            }
        } else {
            dropped.GetComponent<position_2D_monitor>().ReturnToFirstPosition();
            onFailDrag();
        }
    }

    private void onFailDrag() {
        failCount++;
        // Example: failures one and two play the prompt, the third enables the hint and resets to
        // zero, so the fourth plays the prompt again.
        if (failCount < maxFailCount) {
            if (FailHint != null) {
                FailHint.Disable();
            }
            visualManager.play("try_again", 0, float.MaxValue);
        } else {
            if (FailHint != null) {
                FailHint.Enable();
            }
            failCount = 0;
        }
    }

    void OnDrawGizmosSelected() {
        Gizmos.color = Color.yellow;
        // Drawn in the editor only while selected; needs ExpectedPosition to be assigned.
        Gizmos.DrawSphere(ExpectedPosition.position, .5f);
    }
}
