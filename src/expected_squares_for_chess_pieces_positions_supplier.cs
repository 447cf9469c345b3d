using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Класс, поставляющий коллекцию позиций ожидаемых клеток шахматной 2D доски.
/// </summary>
public class expected_squares_for_chess_pieces_positions_supplier : PositionsSupplier
{
    /// <summary>
    /// Скрипт позиций ожидаемых шахматных фигур.
    /// </summary>
    [SerializeField]
    private expected_chess_pieces_script expectedChessPiecesScript;

    /// <summary>
    /// Коллекция информации об ожидаемых шахматных фигурах.
    /// </summary>
    [SerializeField]
    private List<ExpectedChessPieceInfo> expectedChessPiecesInfo;

    #region реализация методов PositionsSupplier

    /// <summary>
    /// Получить позиции.
    /// </summary>
    /// <returns>Позиции.</returns>
    public override List<string> GetPositions()
    {
	    // Also checks that the expected pieces collection is not null, since the loops below read
	    // it.
	    ValidateScriptSettings();
	    var expectedSquarePositions = new List<string>();
	    foreach (var pieceInfo in expectedChessPiecesInfo)
	    {
		    // Reads the expected pieces again for each info entry, so a piece matching two entries
		    // is added twice.
		    foreach (var p in expectedChessPiecesScript.GetExpectedPieces())
		    {
			    // Only type and color are compared; all expected pieces of that kind are included.
			    if (pieceInfo.type == p.type && pieceInfo.color == p.color)
			    {
				    expectedSquarePositions.Add(p.position);
			    }
		    }
	    }

	    return expectedSquarePositions;
    }
    
	#endregion
    
	/// <summary>
	/// Проверить валидацию настроек скрипта.
	/// </summary>
	private void ValidateScriptSettings()
	{
		if (expectedChessPiecesInfo == null)
		{
			throw new UnityException("Отсутствует коллекция записей с информацией по ожидаемым шахматным фигурам!");
		}
		
		if (expectedChessPiecesScript == null)
		{
			throw new UnityException("Отсутствует ссылка на скрипт, позволяющий ожидать шахматные фигуры на доске и разрешающий перемещать их на нее, если это легитимно!");
		}

		// Guards the loop below against a null collection from the script.
		if (expectedChessPiecesScript.GetExpectedPieces() == null)
		{
			throw new UnityException("В скрипте, позволяющем ожидать шахматные фигуры на доске и разрешающем перемещать их на нее, если это легитимно, отсутствует коллекция записей с информацией по ожидаемым на доске фигурам!");
		}
	}
    /// <summary>
    /// Запись с информацией об ожидаемой шахматной фигуре.
    /// </summary>
    [Serializable]
    class ExpectedChessPieceInfo
    {
        /// <summary>
        /// Тип шахматной фигуры.
        /// </summary>
        public chess_piece.Types type;

        /// <summary>
        /// Цвет шахматной фигуры.
        /// </summary>
        public chess_piece.Colors color;
    }
}
