using UnityEngine;

/// <summary>
/// Scrolls a cloud left and wraps it round to the right side so the motion loops.
/// </summary>
public class move_simple_cloud_intro : MonoBehaviour
{

    public GameObject skyObject;
    public float moveSpeedInMetersInSecond; //скорость движения метров в секунду

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        float skyWidth = skyObject.renderer.bounds.size.x;
        float cloudWidth = renderer.bounds.size.x;
        if (transform.position.x + cloudWidth * 0.5f > -skyWidth * 0.5f)
        {
            transform.Translate(new Vector3(-Time.deltaTime * moveSpeedInMetersInSecond, 0, 0));
        }
        else  //если облако левее или на краю экрана
        {
            // A jump of sky width plus cloud width puts the cloud just beyond the right edge.
            transform.Translate(new Vector3(skyWidth + cloudWidth, 0, 0));
        }
    }
}
