/*
 * Slides the object sideways each frame at speed units per second; the default moves it left.
 */
using UnityEngine;

public class theme5_clouds_move1 : MonoBehaviour
{

    [SerializeField]
    private float speed = -0.25f;
        
    void Update()
    {
        transform.position += Time.deltaTime * new Vector3(speed, 0);
    }
}
