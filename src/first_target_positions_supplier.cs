using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Класс, поставляющий позицию цели на клетке шахматной 2D доски, которая ожидается на нее для захвата.
/// </summary>
public class first_target_positions_supplier : PositionsSupplier
{
    /// <summary>
    /// Скрипт, управляющий 2D игровой доской.
    /// </summary>
    [SerializeField]
    private board_2D_service boardService;

    /// <summary>
    /// Позиции в шахматной нотации клеток доски с целями в последовательности, в которой ожидается их захват.
    /// </summary>
    [SerializeField]
    private List<string> positions;

    #region реализация методов PositionsSupplier

    /// <summary>
    /// Получить позиции.
    /// </summary>
    /// <returns>Позиции.</returns>
    public override List<string> GetPositions()
    {
	    // Throws when the ordered list is empty or holds an invalid position.
	    ValidateScriptSettings();
	    // Targets still on the board, as chess-notation positions.
	    var existingTargetPositions = GameObjectsFilters.ExtractTargets(boardService.GetBoardObjectsAsList()).Select(x => boardService.GetBoardObjectPositionInChessNotation(x)).ToList();
	    foreach (var p in positions)
	    {
		    // Walks the configured order, so the earliest target not yet captured is returned. For
		    // example, with a3, b5, c7 and a3 captured, this returns b5.
		    if (existingTargetPositions.Contains(p))
		    {
			    return new List<string>() { p };
		    }
	    }
        // Empty when every target in the sequence has been captured.
        return new List<string>();
    }

	#endregion

	/// <summary>
	/// Проверить валидацию настроек скрипта.
	/// </summary>
	private void ValidateScriptSettings()
	{
		if (boardService == null)
		{
            throw new UnityException("Отсутствует ссылка на скрипт, управляющий 2D игровой доской!");
		}

		if (positions == null || positions.Count < 1)
		{
            throw new UnityException("Отсутствует коллекция позиций в шахматной нотации клеток доски с целями в последовательности, в которой ожидается их захват!");
        }
        
        foreach (var position in positions)
        {
	        if (!BoardCoordinatesConverter.ValidatePositionInChessNotation(position))
	        {
                throw new UnityException("Некорректно указана одна из позиций в шахматной нотации клеток доски с целями в последовательности, в которой ожидается их захват");
	        }
        }
	}
}
