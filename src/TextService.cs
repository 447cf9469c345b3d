using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Класс для работы с текстовыми данными.
/// </summary>
public class TextService {
    /// <summary>
    /// Найти индекс первой строки, которая содержит подстроку для поиска.
    /// </summary>
    /// <param name="text">Текст, в котором осуществляется поиск.</param>
    /// <param name="substringSearchFor">Подстрока для поиска в тексте.</param>
    /// <param name="indexToStartSearchFrom">Индекс строки, с которой начинается поиск строки, содержащей подстроку поиска.</param>
    /// <returns>Индекс строки, который содержит подстроку для поиска.</returns>
    public static int findIndexOf1stLineContainingString(string[] text, String substringSearchFor, int indexToStartSearchFrom)
    {
        // A negative start index works like zero with Skip; one past the end gives an empty array.
        string[] textSkipped = text.Skip(indexToStartSearchFrom).ToArray();

        // FindIndex is relative to the skipped array and is -1 when nothing matches. A null line
        // throws.
        int indexOfLineContainsSubstringSearchFor = Array.FindIndex(textSkipped, x => x.Contains(substringSearchFor));
        
        // With no match this returns -1. For example, start 5 and a
        // match at offset 2 gives 7.
        int lineNumberToStartProcessingFrom = indexOfLineContainsSubstringSearchFor == -1 ? -1 : indexToStartSearchFrom + indexOfLineContainsSubstringSearchFor;
        
        return lineNumberToStartProcessingFrom;
    }
}
