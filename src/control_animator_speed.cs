using UnityEngine;

public class control_animator_speed : MonoBehaviour {

	[SerializeField]
	float speed = 1;
	// Use this for initialization
	void Start () {
		// Needs an Animator on this object; speed applies only once, at Start.
		GetComponent<Animator>().speed = speed;
	}

}
