/*
 * Instantiates a piece prefab and places it on the board square named by position, under
 * pieceParent, finishing at once; disabling removes the object from that same square through the
 * board objects service.
 */
using UnityEngine;

public class create_piece_hint : AbstractHint 
{
	#region members
	
    [SerializeField]
    private GameObject piecePrefab;
    [SerializeField]
    private string position;
    [SerializeField]
    private board_2D_objects_service boardObjectsService;
    [SerializeField]
    private GameObject pieceParent;
	
	#endregion
	
	#region overrides
	
	protected override void OnEnabled ()
	{
        boardObjectsService.AddGameObjectOnSquare(Instantiate(piecePrefab) as GameObject, position, pieceParent);

        IsFinished = true;
	}
	
	protected override void OnDisabled ()
	{
		boardObjectsService.RemoveGameObjectFromSquare(position, true);
	}
	
	#endregion
}
