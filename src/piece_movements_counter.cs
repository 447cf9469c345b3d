/*
 * Counts MoveCompleted events from the board objects service while enabled; reset sets the count
 * back to zero.
 */
using UnityEngine;

public class piece_movements_counter : MonoBehaviour
{
    [SerializeField]
    private board_2D_objects_service boardObjectsService;

    private int counter;

    /// <summary>
    /// Subscribing in OnEnable and unsubscribing in OnDisable means moves are not counted while the
    /// component is disabled, and repeated enabling does not add duplicate handlers.
    /// </summary>
    void OnEnable()
    {
        boardObjectsService.MoveCompleted += HandleMoveCompleted;
    }

    void OnDisable()
    {
        boardObjectsService.MoveCompleted -= HandleMoveCompleted;
    }

    void HandleMoveCompleted(object sender, System.EventArgs e)
    {
        ++counter;
    }

    public void reset()
    {
        counter = 0;
    }

    public int getCounter()
    {
        return counter;
    }
}
