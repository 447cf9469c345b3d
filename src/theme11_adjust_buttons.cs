/*
 * Moves this object so that the combined renderer bounds of its direct children sit just inside
 * the top-left corner of the main camera's view.
 */
using UnityEngine;

public class theme11_adjust_buttons : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		Bounds childrenBounds = GameObjectService.calculateRendererBoundsOfDirectChildren(gameObject);
		transform.position = new Vector3(Camera.main.transform.position.x - camera_utils.getCameraWidth() * 0.5f + childrenBounds.extents.x,
			Camera.main.transform.position.y + Camera.main.orthographicSize - childrenBounds.extents.y,
			transform.position.z);
	}
}
