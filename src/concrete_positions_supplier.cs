using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Поставщик позиций, содержащихся в конкретной коллекции.
/// </summary>
public class concrete_positions_supplier : PositionsSupplier
{
	/// <summary>
	/// Коллекция позиций в шахматной нотации.
	/// </summary>
	[SerializeField] private List<string> positions;

	#region реализация методов PositionsSupplier

	/// <summary>
	/// Получить позиции.
	/// </summary>
	/// <returns>Позиции.</returns>
	public override List<string> GetPositions()
	{
		// Returns the serialized list itself, so callers that modify it change this supplier's
		// configuration.
		return positions;
	}

	#endregion
}
