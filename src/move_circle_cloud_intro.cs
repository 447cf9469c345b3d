using UnityEngine;

/// <summary>
/// Moves a cloud away from the centre until it is fully past its side of the sky, then switches
/// itself off.
/// </summary>
public class move_circle_cloud_intro : MonoBehaviour
{
    public GameObject skyObject;
    public float moveSpeedInMetersInScreen; //скорость движения наверное в пикселях в секунду

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        float skyWidth = skyObject.renderer.bounds.size.x; //ширина небесного участка
        float cloudWidth = renderer.bounds.size.x; //ширина облака
        // A cloud at exactly x = 0 counts as left and moves left.
        float sign = (transform.position.x > 0 ? 1 : -1); //левое облако движется влево, правое - вправо
        bool condition = false;
        if (sign < 0)
        {
            condition = transform.position.x + cloudWidth * 0.5f > -skyWidth * 0.5f;
        }
        else
        {
            condition = transform.position.x - cloudWidth * 0.5f < skyWidth * 0.5f;
        }
        if (condition)
        {
            transform.Translate(new Vector3(sign * Time.deltaTime * moveSpeedInMetersInScreen, 0, 0));
        }
        else
        {
            GetComponent<move_circle_cloud_intro>().enabled = false;
        }
    }
}
