/*
 * Moves its object right at speedInMeters world units per second.
 */
using UnityEngine;

public class move_snail_theme1 : MonoBehaviour {

	public float speedInMeters;


	void Start () {
	
	}
	
	void Update () {
        transform.Translate(new Vector3(Time.deltaTime * speedInMeters, 0, 0));
	}
}
