/*
 * Holds a guide line's three serialized colliders and tells, by reference comparison, which part
 * of the line a given collider is. It also shows the line and turns it black when traced.
 */
using UnityEngine;

public class activity_37_line : MonoBehaviour {
    [SerializeField]
    private BoxCollider2D startCollider;
    [SerializeField]
    private BoxCollider2D bodyCollider;
    [SerializeField]
    private BoxCollider2D endCollider;

    public void Appear() {
        gameObject.SetActive(true);
    }

    public void MakeBlack() {
        GetComponent<SpriteRenderer>().color = Color.black;
    }

    public bool IsLineCollider(Collider2D collider) {
        // Matching any of the three parts is how activity_37 filters pointer hits down to expected
        // lines.
        return IsStartCollider(collider) || IsBodyCollider(collider) || IsEndCollider(collider);
    }

    public bool IsStartCollider(Collider2D collider) {
        return collider == startCollider;
    }

    public bool IsBodyCollider(Collider2D collider) {
        return collider == bodyCollider;
    }

    public bool IsEndCollider(Collider2D collider) {
        return collider == endCollider;
    }

    /// <summary>
    /// Set by the board when it creates the line.
    /// </summary>
    public bool IsVertical { get; set; }
}
