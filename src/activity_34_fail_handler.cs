/*
 * Plays a spoken correction when the player's attempt to place an expected chess piece fails.
 * Start picks one handler based on firstLevel and subscribes it to the TryFailed event of the
 * required checking script on this GameObject. Because the choice is made only once in Start,
 * changing firstLevel later has no effect.
 */
using UnityEngine;

[RequireComponent(typeof(expected_chess_pieces_script))]
public class activity_34_fail_handler : MonoBehaviour 
{
    const string SND_LVL1_WRONG_WHITE = "incorrect_patern1";
    const string SND_LVL1_WRONG_BLACK = "incorrect_patern2";
    const string SND_LVL2_WRONG_PIECE = "incorrect_patern3";
    const string SND_LVL2_WRONG_SQUARE = "incorrect_patern4";

    [SerializeField]
    private visual_manager visualManager;
    [SerializeField]
    private bool firstLevel = true;

    private expected_chess_pieces_script expectedPieceScript;

    void Start()
    {
        expectedPieceScript = GetComponent<expected_chess_pieces_script>();
        if (firstLevel)
            expectedPieceScript.TryFailed += HandleTryFailedInFirstLevel;
        else
            expectedPieceScript.TryFailed += HandleTryFailedInSecondLevel;
    }

    /// <summary>
    /// Reacts only to a wrong piece, choosing the clip by the piece's colour; other causes and
    /// other colours play nothing.
    /// </summary>
    void HandleTryFailedInFirstLevel(object sender, expected_chess_pieces_script.FailTryEventArgs e)
    {
        if (e.Cause == expected_chess_pieces_script.FailCause.WrongPiece)
        {
            chess_piece pieceScript = e.Piece;
            if (pieceScript.color == chess_piece.Colors.White)
                visualManager.play(SND_LVL1_WRONG_WHITE);
            else if (pieceScript.color == chess_piece.Colors.Black)
                visualManager.play(SND_LVL1_WRONG_BLACK);
        }
    }

    /// <summary>
    /// Picks a clip for each failure cause; causes other than a wrong piece or a wrong square stay
    /// silent.
    /// </summary>
    void HandleTryFailedInSecondLevel(object sender, expected_chess_pieces_script.FailTryEventArgs e)
    {
        if (e.Cause == expected_chess_pieces_script.FailCause.WrongPiece)
            visualManager.play(SND_LVL2_WRONG_PIECE);
        else if (e.Cause == expected_chess_pieces_script.FailCause.WrongSquare)
            visualManager.play(SND_LVL2_WRONG_SQUARE);
    }
}
