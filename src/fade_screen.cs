/*
 * Keeps one persistent screen-fader manager that stacks fade planes by the object that asked for
 * them. Only the newest holder's plane is active, and removing it reactivates the one below. The
 * static entry points do nothing until an instance has run Awake, and any later instance destroys
 * itself there.
 */
using UnityEngine;
using System.Collections.Generic;

public class fade_screen : MonoBehaviour
{
	[SerializeField]private GameObject menuFaderPrefab;
	[SerializeField]private GameObject rewardFaderPrefab;

	private static fade_screen Instance;

	/// <summary>
	/// Ordered oldest to newest, and the last pair's plane is the visible one. Holders are matched
	/// by reference.
	/// </summary>
	private List<KeyValuePair<object,GameObject>> fadersByHolders = new List<KeyValuePair<object, GameObject>>();

	public static void EnableNormal (object holder)
	{
		if (Instance) {
			Instance.Enable(holder, Instance.rewardFaderPrefab);
		}
	}

	public static void EnableForMenu (object holder)
	{
		if (Instance) {
			Instance.Enable (holder, Instance.menuFaderPrefab);
		}
	}

	public static void EnableS (object holder, GameObject prefab)
	{
		if (Instance) {
			Instance.Enable (holder, prefab);
		}
	}

	public static void Disable(object holder)
	{
		if (Instance) {
			Instance._Disable(holder);
		}
	}

	void Enable(object holder, GameObject prefab)
	{
		// Hides the current top plane before a new one is shown. If that plane was already
		// destroyed, its entry is dropped instead.
		if (0 < fadersByHolders.Count) {
			GameObject fader = fadersByHolders [fadersByHolders.Count - 1].Value;
			if (fader == null) {
				fadersByHolders.RemoveAt (fadersByHolders.Count - 1);
			} else {
				fader.SetActive (false);
			}
		}

		KeyValuePair<object, GameObject> presented = fadersByHolders.Find ((e) => {return e.Key == holder;});

		// Find returns a default pair, with a null key and a null plane, when the holder is
		// absent.
		if (presented.Equals (default(KeyValuePair<object, GameObject>))) {
			KeyValuePair<object, GameObject> pair = new KeyValuePair<object, GameObject> (holder, CreateFadePlane (prefab));
			
			fadersByHolders.Add (pair);
		} else {
			// A holder that already has a plane gets that plane moved to the top and shown again,
			// instead of getting a second plane.
			Debug.LogWarning ( holder + " already created fader" );
			
			fadersByHolders.Remove ( presented );
			fadersByHolders.Add ( presented );
			
			presented.Value.SetActive ( true );
		}
	}

	void _Disable (object holder)
	{
		KeyValuePair<object, GameObject> pair = fadersByHolders.Find( (e) => {return e.Key == holder;} );
		
		if ( pair.Equals( default(KeyValuePair<object, GameObject>) ) ) {
			return;
		}
		
		Destroy ( pair.Value );
		fadersByHolders.Remove ( pair );
		
		// Shows whichever plane is now on top, if any.
		if ( 0 < fadersByHolders.Count ) {
			fadersByHolders[ fadersByHolders.Count - 1 ].Value.SetActive ( true );
		}
	}

	void Awake ()
	{
		if (Instance) {
			DestroyImmediate (gameObject);
		} else {
			DontDestroyOnLoad (gameObject);
			Instance = this;
		}
	}

	
	
	GameObject CreateFadePlane (GameObject planePrefab)
	{
		if ( planePrefab == null )
		{
			throw new UnityException("Отсутствует ссылка на prefab плоскости, затемняющей экран!");
		}
		
		GameObject fadeScreenPlane = Instantiate ( planePrefab ) as GameObject;
		
		// Places the plane at the camera's x and y, 0.55 units beyond the near clip plane along z.
		fadeScreenPlane.transform.position = 
			new Vector3 ( 
			Camera.main.transform.position.x, 
			Camera.main.transform.position.y, 
			Camera.main.transform.position.z + Camera.main.nearClipPlane + 0.55f 
			);

		return fadeScreenPlane;
	}
}
