/*
 * Highlights board squares by merging a fixed list of chess-notation positions with the positions
 * from each supplier and passing them to the sprite highlight service with the given prefab. The
 * merged list is kept so OnDisabled removes exactly those highlights. The hint finishes at once,
 * and when its flag is set it also disables itself as soon as any piece starts to move.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class highlight_board_squares_via_highlight_service_hint : AbstractHint 
{
	#region members

	[SerializeField]
	private board_2D_sprite_highlights_service highlightService;
	[SerializeField]
	private board_2D_objects_service boardObjectsService;
	[SerializeField]
	private List<string> positions;
	[SerializeField]
	private List<PositionsSupplier> positionsSuppliers;
	[SerializeField]
	private GameObject highlightPrefab;
	[SerializeField]
	private bool shouldHintBeDisabledAfterAnyChessPieceMovement;
	
	#endregion

	#region private_members

	private List<string> positionsOfHighlightedSquares;

	#endregion

	#region overrides

	protected override void OnEnabled ()
	{
		if (positions == null && positionsSuppliers == null)
		{
			return;
		}
		
		if (highlightPrefab == null)
		{
			throw new UnityException("Отсутствует ссылка на prefab игрового объекта подсветки!");
		}
		
		ValidateScriptSettings();

		if (shouldHintBeDisabledAfterAnyChessPieceMovement)
		{
			boardObjectsService.MoveStarted += OnAnyChessPieceMoveStarted;
		}
		
		// Copies positions so that clearing the kept list in OnDisabled leaves the serialized list
		// intact; duplicates are kept, for example [e4] plus a supplier's [d5, e5] gives [e4, d5,
		// e5].
		List<string> resultPostions = positions == null ? new List<string>() : new List<string>(positions);

		foreach (PositionsSupplier positionsSupplier in positionsSuppliers)
		{
			resultPostions = Enumerable.Concat(resultPostions, positionsSupplier.GetPositions()).ToList();
		}
		
		highlightService.HighlightSquaresWithSpritesByPositionsInChessNotation(resultPostions, highlightPrefab);
		
		positionsOfHighlightedSquares = resultPostions;

		IsFinished = true;
	}

	protected override void OnDisabled ()
	{
		ValidateScriptSettings();

		if (shouldHintBeDisabledAfterAnyChessPieceMovement)
		{
			boardObjectsService.MoveStarted -= OnAnyChessPieceMoveStarted;
		}
		
		if (positionsOfHighlightedSquares != null)
		{
			highlightService.RemoveSpriteHighlightForSquaresByPositionsInChessNotation(positionsOfHighlightedSquares);
			
			positionsOfHighlightedSquares.Clear();
		}
	}

	#endregion

	#region private_methods

	private void OnAnyChessPieceMoveStarted(object chessPiece, System.EventArgs e)
	{
		if (shouldHintBeDisabledAfterAnyChessPieceMovement)
		{
			// Disable runs OnDisabled, which removes this handler and the highlights; the base
			// class guard makes it a no-op if the hint is already disabled.
			Disable();
		}
	}

	private void ValidateScriptSettings()
	{
		if (highlightService == null)
		{
			throw new UnityException("Отсутствует ссылка на скрипт, управляющий подсветкой игровой доски с помощью спрайтов, накладываемых поверх клеток доски!");
		}
		
		if (boardObjectsService == null)
		{
			throw new UnityException("Отсутствует ссылка на скрипт, управляющий игровыми объектами на доске!");
		}
	}

	#endregion
}
