/*
 * Keeps sprite highlights in step with piece moves while the component is enabled. When the board
 * objects service starts a move, the highlight on the source square is removed. When the move
 * completes, the highlight prefab is placed on the destination square.
 */
using UnityEngine;

public class highlight_pieces_on_move : MonoBehaviour 
{    
    public board_2D_objects_service boardObjectsService;
    public board_2D_sprite_highlights_service highlightService;
    public GameObject highlightPrefab;
    
    // Use this for initialization
    void Start () 
    {

    }
    
    void OnEnable()
    {                
        boardObjectsService.MoveStarted += HandleMoveStarted;
        boardObjectsService.MoveCompleted += HandleMoveCompleted;
    }
    
    
    void OnDisable()
    {                
        // Unsubscribing here pairs with OnEnable, so a disabled component stops reacting and
        // repeated enable cycles don't attach the handlers twice.
        boardObjectsService.MoveStarted -= HandleMoveStarted;
        boardObjectsService.MoveCompleted -= HandleMoveCompleted;
    }
        
    void HandleMoveStarted (object sender, board_2D_objects_service.MoveEventArgs e)
    {                              
        highlightService.RemoveSpriteHighlightForSquare(e.From.X, e.From.Y);
    }
    
    void HandleMoveCompleted (object sender, board_2D_objects_service.MoveEventArgs e)
    {                                                                       
        highlightService.HighlightSquareWithSprite(e.To.X, e.To.Y, highlightPrefab);
    }
}
