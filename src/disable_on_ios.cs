using UnityEngine;

/// <summary>
/// Does nothing at present: Start is empty.
/// </summary>
public class disable_on_ios : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	}
}
