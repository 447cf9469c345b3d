/*
 * Builds and populates a square board in Start. It writes one setup entry per square, a
 * chess-notation position followed by "|0", then creates the board from boardScript and fills it
 * from that setup.
 */
using UnityEngine;

public class p2t6_init_board : MonoBehaviour
{
    [SerializeField] private board_2D_service boardService;
    [SerializeField] private board_2D_script boardScript;
    [SerializeField] private board_2D_setup_script boardSetupScript;

    void Start()
    {
        int squaresAmount = boardScript.horizontalSquaresAmount;
        boardSetupScript.boardObjectsPositions = new string[squaresAmount * squaresAmount];
        for (uint x = 0; x < squaresAmount; x++)
        {
            for (uint y = 0; y < squaresAmount; y++)
            {
                // The index x*squaresAmount + y fills the array column by column; with 8 squares,
                // x=1 and y=2 go to index 10.
                boardSetupScript.boardObjectsPositions[x*squaresAmount + y] = new board_2D_position(x, y).PosInChessNotation + "|0";
            }
        }
        // The setup array is complete before SetupBoard reads it, and the board exists before it
        // is set up.
        boardService.CreateBoard(boardScript);
        boardService.SetupBoard(boardSetupScript);
    }
}
