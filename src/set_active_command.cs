using UnityEngine;

    /// <summary>
    /// Команда для установки активности указанного игрового объекта.
    /// </summary>
    public class set_active_command : MonoBehaviour
    {

	    [SerializeField]
	    private GameObject objectToEnable;
	    [SerializeField]
	    private bool active;

	    void OnEnable()
	    {
		// This runs on every enable. Turning itself off lets a later re-enable repeat the command.
		objectToEnable.SetActive(active);
		this.enabled = false;
	    }

    }
