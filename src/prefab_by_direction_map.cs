/*
 * Maps each direction to a prefab by pairing the two serialized lists index by index, and returns
 * the prefab for a direction, throwing when none is mapped.
 */
using UnityEngine;
using System.Collections.Generic;

public class prefab_by_direction_map : MonoBehaviour {

	[SerializeField]private List<Directions> directions;
	[SerializeField]private List<GameObject> objects;

	Dictionary<Directions, GameObject> map = null;

	void Start () 
	{
		map = new Dictionary<Directions, GameObject>();
		for (int i = 0, j = directions.Count; i < j; i++)
		{
			// Both lists must be in matching order; a duplicate direction makes Dictionary.Add
			// throw.
			map.Add(directions[i], objects[i]);
		}
	}

	public GameObject GetObject(Directions direction)
	{
		GameObject gameObject;
		if (map.TryGetValue(direction, out gameObject))
		{
			return gameObject;
		}
		throw new UnityException("there is no direction " + direction + " in map");
	}
}
