/*
 * Jitters the object each frame by a random x/y step of up to tiltRadius times frame time per
 * axis, and undoes the whole accumulated offset once its length exceeds tiltRadius.
 */
using UnityEngine;

public class light_tilt : MonoBehaviour {

	[SerializeField] private float tiltRadius = 3.0f;

	private Vector3 accumulatedAddition = Vector3.zero;
	
	void Update () {
        Vector3 newPosition = tiltRadius * Time.deltaTime * new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), 0);
        transform.position += newPosition;
        accumulatedAddition += newPosition;

        if (accumulatedAddition.magnitude > tiltRadius)
        {
            transform.position -= accumulatedAddition;
            accumulatedAddition = Vector3.zero;
        }
	}
}
