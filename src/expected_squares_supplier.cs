using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Класс, поставляющий объекты выделяемых клеток шахматной 2D доски, позиции которых ожидаются для размещения на них шахматных фигур.
/// </summary>
public class expected_squares_supplier : AbstractHighlightableObjectsSupplier
{
    /// <summary>
    /// Скрипт, позволяющий ожидать шахматные фигуры на доске и разрешающий перемещать их на нее, если это легитимно.
    /// </summary>
    [SerializeField]
    private expected_chess_pieces_script expectedPiecesScript;
    
    /// <summary>
    /// Скрипт, управляющий 2D игровой доской.
    /// </summary>
    [SerializeField]
    private board_2D_service boardService;

    #region реализация методов AbstractHighlightableObjectsSupplier

    /// <summary>
    /// Получить выделяемые игровые объекты.
    /// </summary>
    /// <returns>Выделяемые игровые объекты.</returns>
    public override List<IGameObjectHighlight> GetObjects()
    {
	    // Assumes every expected position maps to an existing square; a null square throws here. A
	    // square without the highlight interface adds a null entry.
	    var expectedSquares = expectedPiecesScript.GetExpectedPieces().Select(p => boardService.GetSquareByPositionInChessNotation(p.position).GetInterface<IGameObjectHighlight>());
	    // ToList runs the query now, so the result reflects the expected pieces at the time of the
	    // call.
	    return expectedSquares.ToList();
    }
    
	#endregion
}
