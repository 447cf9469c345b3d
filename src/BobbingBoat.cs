/*
 * Each frame sets height to cos(time)*0.06 - 0.15, between -0.21 and -0.09, and keeps pitch and
 * roll within 5 degrees either way.
 */
using UnityEngine;

public class BobbingBoat : MonoBehaviour
{
	void Update ()
	{
        Vector3 pos = transform.position;
        pos.y = Mathf.Cos(Time.time) * 0.06f - 0.15f;
        transform.position = pos;

        Vector3 euler = transform.eulerAngles;
        euler.x = Mathf.Sin(Time.time) * 5f;
        euler.z = Mathf.Sin(Time.time * 0.8f) * 5f;
        transform.eulerAngles = euler;
	}
}
