using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Подсказка, подсвечивающая клетки шахматной доски.
/// </summary>
[Obsolete("use highlight_game_objects_hint + AbstractHighlightableObjectsSupplier instead")]
public class highlight_board_squares_hint : AbstractHint
{
	#region members
	
	[SerializeField]
	private highlight_game_objects_hint highlightGameObjectsHint;
	[SerializeField]
	private board_2D_service boardService;
    [SerializeField]
    private List<string> positions;
	
	#endregion

	#region public_methods
	
    /// <summary>
    /// Добавление новой позиции клетки на шахматной доске, которую нужно подсветить 
    /// при следующем вызове подсказки.
    /// </summary>
    /// <param name="position">Позиция клетки на шахматной доске.</param>
    public void AddPosition(string position)
    {
        if (positions == null)
        {
            positions = new List<string>();
        }

        positions.Add(position);
    }

    /// <summary>
    /// Удаление всех позиций клеток на шахматной доске, которые используются для
    /// подсветки.
    /// </summary>
    public void ClearPositions()
    {
        if (positions != null)
        {
            positions.Clear();
        }
    }
	
	#endregion

	#region overrides
	
	protected override void OnEnabled()
	{
        // With no list assigned, nothing is highlighted and IsFinished stays false, so the hint
        // stays running until disabled from outside.
        if (positions == null)
        {
            return;
        }

		if (boardService == null)
		{
			throw new UnityException("Отсутствует ссылка на скрипт, управляющий 2D игровой доской!");
		}
		
		ValidateScriptSettings();
		
		//clearing collection of target game objects of hints script about highlighting game objects 
		highlightGameObjectsHint.ClearCollectionOfTargetGameObjects();

        foreach (string position in positions)
        {
            // AddNewTargetGameObject throws when a position does not resolve to a square.
            highlightGameObjectsHint.AddNewTargetGameObject(boardService.GetSquareByPositionInChessNotation(position));
        }

		//enabling hints script about highlighting game objects 
		highlightGameObjectsHint.Enable();
	}
	
	protected override void OnDisabled()
	{
		// Disabling this hint also stops the inner one even if it is still inside its own delay.
		ValidateScriptSettings();
		
		//disabling hints script about highlighting game objects
		highlightGameObjectsHint.Disable();
	}
	
	protected override void OnUpdate()
	{
		ValidateScriptSettings();
		
		if (!highlightGameObjectsHint.enabled)
		{
			IsFinished = true;
		}
	}
	
	#endregion

	#region private_methods
	
	private void ValidateScriptSettings()
	{
		if (highlightGameObjectsHint == null)
		{
			throw new UnityException("Отсутствует ссылка на скрипт подсказки, подсвечивающей игровые объекты!");
		}
	}
	
	#endregion
}
