using UnityEngine;

/// <summary>
/// Sets the target's state on enable, then activates the others once the mouse button is up.
/// </summary>
public class close_profiles : MonoBehaviour
{
	[SerializeField]
	private GameObject targetToDeactivate;
	[SerializeField]
	private bool active;
	[SerializeField]
	private GameObject[] whatToActivateAlso;

	// Use this for initialization
	void OnEnable()
	{
		targetToDeactivate.SetActive(active);
	}

	// Update is called once per frame
	void Update()
	{
		// Waits for release so the same click does not reach the objects that get activated.
		if(!Input.GetMouseButton(0))
		{
			foreach (var obj in whatToActivateAlso)
			{
				obj.SetActive(true);
			}
			enabled = false;
		}
	}
}
