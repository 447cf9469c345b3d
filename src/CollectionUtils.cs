/*
 * Builds dictionaries from parallel key and value arrays and composes comparers for multi-key
 * sorting. CompoundComparer and CompoundComparison both try their members in the given order and
 * return the first nonzero result. FieldComparer compares one IComparable value taken from each
 * object.
 */
using System;
using System.Collections.Generic;

public class CollectionUtils
{
	public static Dictionary<TK, TV> CreateDictionary<TK, TV>(TK[] keys, TV[] values)
	{
		// The lengths are checked before any entry is added, so a mismatch leaves no partial
		// dictionary.
		if (keys.Length != values.Length)
		{
			throw new Exception("different length");
		}

		var dictionary = new Dictionary<TK, TV>();
		
		for (var i = 0; i < keys.Length; i++)
		{
			// Dictionary.Add throws on a repeated key.
			dictionary.Add(keys[i], values[i]);
		}

		return dictionary;
	}
}


class CompoundComparer<T> : IComparer<T>
{
	private IComparer<T>[] comparers;

	public CompoundComparer(params IComparer<T>[] comparers)
	{
		this.comparers = comparers;
	}

	public int Compare(T x, T y)
	{
		// With no comparers passed, every pair compares as equal and 0 is returned.
		foreach (var comparer in comparers)
		{
			int result = comparer.Compare(x, y);
			if (result != 0)
			{
				return result;
			}
		}

		return 0;
	}

}

class CompoundComparison<T> : IComparer<T>
{
	private Comparison<T>[] comparisons;

	public CompoundComparison(params Comparison<T>[] comparisons)
	{
		this.comparisons = comparisons;
	}

	public int Compare(T x, T y)
	{
		foreach (var comparison in comparisons)
		{
			int result = comparison(x, y);
			if (result != 0)
			{
				return result;
			}
		}

		return 0;
	}
}

class FieldComparer<T> : IComparer<T>
{

	public delegate IComparable FieldSupplier<T1>(T1 obj);

	private FieldSupplier<T> fieldSupplier;
	private bool descending;

	public FieldComparer(FieldSupplier<T> fieldSupplier, bool descending = false)
	{
		this.fieldSupplier = fieldSupplier;
		this.descending = descending;
	}

	public int Compare(T x, T y)
	{
		IComparable fieldX = fieldSupplier(x);
		IComparable fieldY = fieldSupplier(y);

		int modifier = descending ? -1 : 1;
		// For example, fields 3 and 5 give a negative result, and descending makes it positive, so
		// 5 sorts first.
		return fieldX.CompareTo(fieldY) * modifier;
	}
}
