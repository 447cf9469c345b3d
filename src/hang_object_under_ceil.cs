/*
 * Once at start, sets this object's y to the background's y plus half its height minus half this
 * object's own height, keeping x and z.
 */
using UnityEngine;

public class hang_object_under_ceil : MonoBehaviour 
{
	[SerializeField] private GameObject backgroundObject;
	
	// Use this for initialization
	void Start () 
	{
		transform.position = new Vector3(transform.position.x, backgroundObject.transform.position.y + backgroundObject.renderer.bounds.size.y * 0.5f - renderer.bounds.size.y * 0.5f, transform.position.z);
	}
}
