using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Поставщик позиций на шахматной 2D доске в игровом сценарии "Дополни шахматную партию по существующим ходам.".
/// </summary>
public class expected_movement_positions_supplier : PositionsSupplier
{
    /// <summary>
    /// Скрипт, управляющий 2D игровой доской.
    /// </summary>
    [SerializeField]
    private board_2D_service boardService;

    /// <summary>
    /// Ожидаемые позиции перемещения шахматной фигуры
    /// </summary>
    [SerializeField]
    private List<string> expectedMovementsPositions;

    /// <summary>
    /// Скрипт обработки логики выбранной шахматной фигуры.
    /// </summary>
    private chess_piece currentChessPieceScript;

    #region реализация методов PositionsSupplier

    /// <summary>
    /// Получить позиции.
    /// </summary>
    /// <returns>Позиции.</returns>
    public override List<string> GetPositions()
    {
	    // Throws when the expected sequence is empty or holds an invalid position, before the
	    // board is read.
	    ValidateScriptSettings();
        var selectedChessPieces = GameObjectsFilters.ExtractChessPiecesThatCanBeSelected(boardService.GetBoardObjectsAsList()).Select(x => x.GetComponent<chess_piece>()).ToList();
        if (selectedChessPieces.Count > 0)
        {
	        // Only the first selectable piece is used; any other selected pieces are ignored.
	        var indexOfCurrentChessPositionInExpectedPositions = expectedMovementsPositions.IndexOf(boardService.GetBoardObjectPositionInChessNotation(selectedChessPieces[0].gameObject));
	        // A position not in the sequence, or the last one, has no next step, so an empty list
	        // is returned.
	        if (indexOfCurrentChessPositionInExpectedPositions != -1 && indexOfCurrentChessPositionInExpectedPositions < expectedMovementsPositions.Count - 1)
	        {
		        // For example, with sequence e2, e4, e5 and the piece on e4, this returns e5.
		        return new List<string> { expectedMovementsPositions[indexOfCurrentChessPositionInExpectedPositions + 1] };
	        }
        }
        
        return new List<string>();
    }

	#endregion

    /// <summary>
    /// Проверить валидацию настроек сцены.
    /// </summary>
    private void ValidateScriptSettings()
    {
	    if (boardService == null)
	    {
		    throw new UnityException("Отсутствует ссылка на скрипт, управляющий 2D игровой доской!");
	    }

	    // Expects at least one position, or there is no sequence to step through.
	    if (expectedMovementsPositions == null || expectedMovementsPositions.Count < 1)
	    {
		    throw new UnityException("Отсутствует коллекция позиций клеток доски в шахматной нотации, на которых ожидается последовательное завершение игроком ходов шахматной фигурой!");
	    }
        
	    foreach (var expectedMovementPosition in expectedMovementsPositions)
	    {
		    if (!BoardCoordinatesConverter.ValidatePositionInChessNotation(expectedMovementPosition))
		    {
			    throw new UnityException("Некорректно указана одна из позиций клеток доски в шахматной нотации, на которых ожидается последовательное завершение игроком ходов шахматной фигурой!");
		    }
	    }
    }
}
