/*
 * Shows pressedIcon while the left mouse button is held over the sprite and the original sprite
 * otherwise, pausing any Animator during a press.
 */
using UnityEngine;

public class button_pressed_sprite_change : MonoBehaviour
{
    Sprite originalIcon;
    SpriteRenderer spriteRenderer;

    [SerializeField]
    Sprite pressedIcon;
    Animator animator;
    // Use this for initialization
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();
        originalIcon = spriteRenderer.sprite;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Copies the sprite's depth into the pointer position, so Bounds.Contains effectively
        // tests only x and y.
        mousePosition.z = spriteRenderer.bounds.center.z;
        if (Input.GetMouseButton(0))
        {
            if (spriteRenderer.bounds.Contains(mousePosition))
            {
                spriteRenderer.sprite = pressedIcon;
                // Returning here skips the reset below, so the pressed sprite stays while the held
                // pointer is inside.
                return;
            }
        }
        spriteRenderer.sprite = originalIcon;
    }

    void OnMouseDown()
    {
        spriteRenderer.sprite = pressedIcon;
        if (animator)
            animator.enabled = false;
    }

    void OnMouseUp()
    {
        spriteRenderer.sprite = originalIcon;
        if (animator)
            animator.enabled = true;
    }
}
