/*
 * Pairs chess pieces with prefabs at Awake and returns a prefab whose piece has the requested
 * type, or null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class prefab_by_piece_map : MonoBehaviour {

	[SerializeField]
	private chess_piece[] pieces;

	[SerializeField]
	private GameObject[] prefab;

	Dictionary<chess_piece, GameObject> dictionary;

	void __I_AM_IOS_LINQ_HACK_FUNC()
	{
		List<int> list = new List<int> ();
	}

	void Awake()
	{
		dictionary = CollectionUtils.CreateDictionary (pieces, prefab);
	}

	public GameObject GetPrefab(chess_piece piece)
	{
		// Matches on piece type only, not on the piece object itself.
		var matches = dictionary.Where ((pair) => pair.Key.type == piece.type).ToList ();

		return matches.Count > 0 ? matches[0].Value : null;
	}
}
