using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Абстрактный подставщик позиций клеток 2D шахматной доски в шахматной нотации.
/// </summary>
public abstract class PositionsSupplier : MonoBehaviour
{
	/// <summary>
	/// Получить позиции.
	/// </summary>
	/// <returns>Позиции.</returns>
	public abstract List<string> GetPositions();
}
