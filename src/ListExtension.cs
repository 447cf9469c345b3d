/*
 * Picks a random element of a list, or the type's default value when the list is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class ListExtension{
	public static TValue GetRandomItem<TValue>(this IList<TValue> list) {
		return list.Count <= 0 ? default(TValue) : list[UnityEngine.Random.Range(0, list.Count)];
	}
}
