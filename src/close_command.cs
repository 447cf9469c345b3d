using UnityEngine;

public class close_command : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // The object removes itself as soon as it starts, so placing it acts as a one-shot close.
        Destroy(gameObject);
	}
	
}
