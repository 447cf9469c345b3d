using UnityEngine;

/// <summary>
/// Makes the bubble a subtitle is shown in: a copy of the background prefab stretched round the
/// text, with the text in front of it. Destroying the returned bubble removes both.
/// </summary>
public class BubbleFactory : MonoBehaviour
{
    public GameObject backgroundPrefab;
    /// <summary>
    /// Space between the text and each edge of the background, in world units.
    /// </summary>
    public Vector2 padding;

    /// <summary>
    /// The alignment names the point of the bubble put at the given position: TopCenter hangs the
    /// bubble below it, BottomCenter stands it on it, and any other value centres it there.
    /// </summary>
    public GameObject CreateBubble(Vector3 position, GameObject text, SpriteAlignment alignment)
    {
        Bounds textBounds = text.GetComponent<Renderer>().bounds;
        Vector2 size = new Vector2(textBounds.size.x + 2 * padding.x, textBounds.size.y + 2 * padding.y);

        Vector3 center = position;
        if (alignment == SpriteAlignment.TopCenter)
        {
            center.y -= size.y / 2;
        }
        else if (alignment == SpriteAlignment.BottomCenter)
        {
            center.y += size.y / 2;
        }

        GameObject bubble = new GameObject("bubble");
        bubble.transform.position = center;

        GameObject background = Instantiate(backgroundPrefab) as GameObject;
        Vector3 backgroundSize = background.GetComponent<Renderer>().bounds.size;
        Vector3 scale = background.transform.localScale;
        background.transform.localScale = new Vector3(scale.x * size.x / backgroundSize.x, scale.y * size.y / backgroundSize.y, scale.z);
        background.transform.position += center - background.GetComponent<Renderer>().bounds.center;
        background.transform.parent = bubble.transform;

        // The text keeps its own depth; the sorting order of its renderer puts it in front.
        text.transform.position += new Vector3(center.x - textBounds.center.x, center.y - textBounds.center.y, 0f);
        text.transform.parent = bubble.transform;

        return bubble;
    }
}
