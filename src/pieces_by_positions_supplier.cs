using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Класс, поставляющий игровые объекты шахматных фигур по позициям на 2D шахматной доске.
/// </summary>
public class pieces_by_positions_supplier : AbstractHighlightableObjectsSupplier
{
    /// <summary>
    /// Поставщик позиций в шахматной нотации.
    /// </summary>
    [SerializeField]
    private PositionsSupplier positionsSupplier;
    
    /// <summary>
    /// Скрипт, управляющий 2D игровой доской.
    /// </summary>
    [SerializeField]
    private board_2D_service boardService;
    
    #region Реализация методов AbstractHighlightableObjectsSupplier
    
    /// <summary>
    /// Получить выделяемые объекты.
    /// </summary>
    /// <returns>Выделяемые объекты.</returns>
    public override List<IGameObjectHighlight> GetObjects()
    {
        // Positions with no board object are dropped below, so the result can be shorter than this
        // list.
        var positions = positionsSupplier.GetPositions();
        // An object without the highlight interface still adds a null entry.
        var gameObjects = positions.Select(p => boardService.GetBoardObjectByPositionInChessNotation(p)).Where(p => p != null).Select(p => p.GetInterface<IGameObjectHighlight>());
        return gameObjects.ToList();
    }

	#endregion
}
