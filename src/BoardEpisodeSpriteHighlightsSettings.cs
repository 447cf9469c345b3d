using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Настройки эпизода отображения 2х2 спрайтов-подсветок лежащих под клетками игрового поля.
/// </summary>
[System.Serializable]
public class BoardEpisodeSpriteHighlightsSettings
{
    /// <summary>
    /// Строки для выделений.
    /// </summary>
	public List<int> rowsWithAddedHighlights;
    /// <summary>
    /// Убираемые строки подсветки.
    /// </summary>
	public List<int> rowsWithRemovedHighlights;
    /// <summary>
    /// Столбцы с добавляемыми игровыми объектами к области игрового поля, т.е. доски.
    /// </summary>
	public List<int> columnsWithAddedHighlights;
    /// <summary>
    /// Столбцы для удаления выделений.
    /// </summary>
	public List<int> columnsWithRemovedHighlights;
    /// <summary>
    /// Диагонали для добавлений выделений. Строка типа d0_0 - относится к диагоналям в левом-верхнем углу, d1_0 - к диагоналям в правом-верхнем углу.
    /// </summary>
	public List<string> diagonalsWithAddedHighlights;
    /// <summary>
    /// Диагонали для удаления выделений в виде строк: d0_0 - относится к диагоналям в левом-верхнем углу, d1_0 - к диагоналям в правом-верхнем углу.
    /// </summary>
	public List<string> diagonalsWithRemovedHighlights;
    /// <summary>
    /// Добавляемые квадраты следующей очередной сложности к 2х2 - 4х4, пример строки для квадрата из 16 квадратиков: 0_0_3. Этот квадарат будет начинаться
    /// с позиции квадрата ru0_0 в выделении 0 и его размер будет 4х4 клетки.
    /// </summary>
	public List<string> additionalSquaresWithAddedHighlights;
    /// <summary>
    /// Удаляемые добавленные квадраты следующей очередной сложности к 2х2 - 4х4, пример строки для квадрата из 16 квадратиков: 0_0_3. Этот квадарат будет 
    /// удалён начиная с позиции квадрата ru0_0 в выделении 0 и его размер будет 4х4 клетки.
    /// </summary>
    public List<string> additionalSquaresWithRemovedHighlights;
    /// <summary>
    /// Префаб игрового объекта с подсветкой.
    /// </summary>
	public GameObject highlightPrefab;
    /// <summary>
    /// Цвет добавленных подсвеченных объектов.
    /// </summary>
	public Color highlightColor;
}
