/*
 * Shows or hides the renderers of each listed object and its direct children, then finishes the
 * episode in the same Start.
 */
using UnityEngine;

public class objects_visible_episode : AbstractEpisode
{
    public GameObject[] objects;
    public bool visible;

    void Start()
    {
        foreach (var item in objects)
        {
            if (item.renderer != null)
            {
                item.renderer.enabled = visible;
            }
            
            // Only direct children; grandchildren keep their renderer state.
            foreach (Transform child in item.transform)
            {
                if (child.renderer != null)
                {
                    child.renderer.enabled = visible;
                }
            }
        }
        FinishEpisode();
    }
}
