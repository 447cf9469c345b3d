/*
 * On Awake, gives the renderer's i-th material the render queue m_queues[i], stopping at whichever
 * array is shorter.
 */
using UnityEngine;

[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour
{
    [SerializeField]
    protected int[] m_queues = new int[] { 3000 };

    protected void Awake()
    {
        Material[] materials = renderer.materials;

        for (int i = 0; i < materials.Length && i < m_queues.Length; i++)
        {
            materials[i].renderQueue = m_queues[i];
        }
    }
}
