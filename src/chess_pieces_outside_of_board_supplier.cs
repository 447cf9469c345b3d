using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Класс, поставляющий игровые объекты шахматных фигур, которые находятся вне шахматной 2D доски.
/// </summary>
public class chess_pieces_outside_of_board_supplier : AbstractHighlightableObjectsSupplier
{
    /// <summary>
    /// Скрипт, управляющий 2D игровой доской.
    /// </summary>
    [SerializeField]
    private board_2D_service boardService;

    /// <summary>
    /// Коллекция фильтруемых игровых объектов.
    /// </summary>
    [SerializeField]
    private System.Collections.Generic.List<GameObject> filterableGameObjects;

    #region реализация методов AbstractHighlightableObjectsSupplier

    /// <summary>
    /// Получить выделяемые игровые объекты.
    /// </summary>
    /// <returns>Выделяемые игровые объекты.</returns>
    public override List<IGameObjectHighlight> GetObjects()
    {
	    // Validates on every call, so a scene missing its references fails at first use instead of
	    // returning an empty list.
	    ValidateScriptSettings();
	    var pieceObjects = new List<IGameObjectHighlight>();
	    foreach (var gameObject in filterableGameObjects)
	    {
	        var chessPieceScript = gameObject.GetComponent<chess_piece>();
	        var gameObjectHighlight = gameObject.GetInterface<IGameObjectHighlight>();
	        
	        // An empty string position from the board service means the piece is off the board;
	        // only such pieces that also expose a highlight interface are returned.
	        if (chessPieceScript != null && chessPieceScript.IsChessPiece() && boardService.GetBoardObjectPositionInChessNotation(gameObject) == string.Empty && gameObjectHighlight != null)
	        {
	            pieceObjects.Add(gameObjectHighlight);
	        }
	    }

	    return pieceObjects;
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
	    
	    if (filterableGameObjects == null)
	    {
		    throw new UnityException("Отсутствует коллекция фильтруемых игровых объектов!");
	    }
    }
}
