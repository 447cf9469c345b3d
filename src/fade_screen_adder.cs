/*
 * Keeps a fade plane from its prefab shown while this component is enabled.
 */
using UnityEngine;

public class fade_screen_adder : MonoBehaviour {
	[SerializeField]private GameObject prefab;

	void OnEnable ()
	{
		fade_screen.EnableS (this, prefab);
	}
	
	void OnDisable ()
	{
		fade_screen.Disable (this);
	}	
}
