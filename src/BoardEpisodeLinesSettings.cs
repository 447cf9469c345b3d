using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Данный класс предназначен для сохранения параметров задачи для прямых линий и их взаимного создания и исчезновения.
/// </summary>
[System.Serializable]
public class BoardEpisodeLinesSettings
{
	/// <summary>
	/// Добавленные линии. Номер строки или столбца, начиная с 0.
	/// </summary>
	public List<int> addedHorizontalLines;
	/// <summary>
	/// Удаляемые линии. Номер строки или столбца, начиная с 0.
	/// </summary>
	public List<int> removedHorizontalLines;
	/// <summary>
	/// Добавленные линии. Номер строки или столбца, начиная с 0.
	/// </summary>
	public List<int> addedVerticalLines;
    /// <summary>
    /// Удаляемые линии. Номер строки или столбца, начиная с 0.
    /// </summary>
    public List<int> removedVerticalLines;
	/// <summary>
	/// Префаб горизонтальной линии и её игровой объект.
	/// </summary>
	public GameObject horizontalLinePrefab;
	/// <summary>
	/// Префаб вертикальной линии и её игровой объект.
	/// </summary>
	public GameObject verticalLinePrefab;
}
