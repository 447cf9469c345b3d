using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Array helpers for pixel data: rows of a fixed width stored one after another.
/// </summary>
public static class AdditionalMethodsForCollections
{
    // Element [x, y] is element y * width + x of the source.
    public static T[,] CreateTwoDimensionalArrayFromOneDimensionalArray<T>(T[] source, int width)
    {
        T[,] result = new T[width, source.Length / width];
        for (int i = 0; i < result.GetLength(0) * result.GetLength(1); i++)
        {
            result[i % width, i / width] = source[i];
        }
        return result;
    }

    // The reverse of CreateTwoDimensionalArrayFromOneDimensionalArray.
    public static T[] CreateOneDimensionalArrayFromTwoDimensionalArray<T>(T[,] source)
    {
        int width = source.GetLength(0);
        T[] result = new T[source.Length];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = source[i % width, i / width];
        }
        return result;
    }

    // The ranges of rangeLength elements come in reverse order, each keeping its own order.
    public static IEnumerable<T> ReverseCollectionByFixedRangesOfElements<T>(IEnumerable<T> source, int rangeLength)
    {
        T[] items = source.ToArray();
        for (int start = (items.Length - 1) / rangeLength * rangeLength; start >= 0; start -= rangeLength)
        {
            for (int i = start; i < start + rangeLength && i < items.Length; i++)
            {
                yield return items[i];
            }
        }
    }
}
