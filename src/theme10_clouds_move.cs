/*
 * Drifts the object along x at speed world units per second, leftward by default, while Fly leaves
 * flying enabled.
 */
using UnityEngine;

public class theme10_clouds_move : MonoBehaviour
{
    [SerializeField] private float speed = -0.25f;
    private bool doFly = true;
    public void Fly(bool fly = true)
    {
        doFly = fly;
    }
    void Update()
    {
        if (doFly)
        {
            transform.position += Time.deltaTime * new Vector3(speed, 0, 0);
        }
    }
}
