using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class count_squares_hint : AbstractHint 
{
	#region members

	[SerializeField]
	private PositionsSupplier positionsSupplier;
    [SerializeField]
    private visual_manager visualManager;
    [SerializeField]
    private board_2D_service boardService;
		
	#endregion

	#region private_members
	
	private IGameObjectHighlight currentHighlight;
	
	#endregion

    protected override void OnEnabled()
	{
        // Started by name so StopCoroutine with the same string can stop it.
        StartCoroutine("Count");
	}
	
	protected override void OnDisabled ()
	{
        // A stopped coroutine leaves its last square highlighted, so that highlight is removed
        // here.
        StopCoroutine("Count");

        if (currentHighlight != null)
        {
            currentHighlight.RemoveHighlight();
        }
	}

    #region coroutines

    private IEnumerator Count()
	{
		List<string> positions = positionsSupplier.GetPositions();
		
		foreach (string position in positions)
		{
			GameObject square = boardService.GetSquareByPositionInChessNotation(position);
			
			if (currentHighlight != null)
			{
				currentHighlight.RemoveHighlight();
			}
			
			// Squares without an IGameObjectHighlight are skipped for highlighting but still
			// counted by the voice line.
			currentHighlight = square.GetInterface<IGameObjectHighlight>();
			
			if (currentHighlight != null)
			{
				currentHighlight.Highlight();
			}
			
			// Each square waits for the "quants" clip to end, so the count moves at the clip's
			// pace; the clip starts in visual_manager's next Update, so one frame passes first.
			// IsFinished is never set here, so only a deactivator or the button ends this hint.
			visualManager.play("quants");
			yield return null;
			while (visualManager.isPlaying("quants"))
			{
				yield return null;
			}
		}
	}

    #endregion
}
