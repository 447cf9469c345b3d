using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Класс, поставляющий позиции целей на клетках шахматной 2D доски, которые могут быть захвачены на линии атаки графой шахматной фигуры.
/// </summary>
public class targets_in_lines_of_attack_positions_supplier : PositionsSupplier
{
    /// <summary>
    /// Скрипт, управляющий 2D игровой доской.
    /// </summary>
    [SerializeField]
    private board_2D_service boardService;

    /// <summary>
    /// Скрипт проверки возможных ходов шахматной графой на 2D игровой доске.
    /// </summary>
    [SerializeField]
    private chess_move_validator chessMoveValidatorScript;
    
    #region реализация методов PositionsSupplier

    /// <summary>
    /// Получить позиции.
    /// </summary>
    /// <returns>Позиции.</returns>
    public override List<string> GetPositions()
    {
	    ValidateScriptSettings();
        var positions = new List<string>();
        // Every selectable piece contributes its targets, not just the first.
        var selectedChessPieces = GameObjectsFilters.ExtractChessPiecesThatCanBeSelected(boardService.GetBoardObjectsAsList()).Select(x => x.GetComponent<chess_piece>()).ToList();
        foreach (var selectedPiece in selectedChessPieces) {
            var potentialTargetsOfSelectedPiece = chessMoveValidatorScript.GetPotentialTargetsForChessPiece(selectedPiece).Select(x => boardService.GetBoardObjectPositionInChessNotation(x.gameObject)).ToList();
            positions.AddRange(potentialTargetsOfSelectedPiece);
        }

        // Distinct removes squares that more than one piece can attack.
        return positions.Distinct().ToList();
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

		if (chessMoveValidatorScript == null)
		{
			throw new UnityException("Отсутствует ссылка на скрипт, проверяющий корректность ходов шахматными фигурами!");
		}
	}
}
