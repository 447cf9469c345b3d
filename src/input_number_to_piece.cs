/*
 * Lets the player type a number into the selected numbered piece through an on-screen keyboard.
 * While a piece is selected, each frame copies the keyboard's current text to the piece; once
 * input is done the final text is applied and the piece is released. Choosing a new piece resets
 * and reopens the keyboard first.
 */
using UnityEngine;

public class input_number_to_piece : MonoBehaviour
{
    [SerializeField]
    private native_keyboard keyboard;
    [SerializeField]
    private int maxDigits = 2;
    private chess_piece_with_number selectedPiece;

    void Start ()
    {
        keyboard.turnOn(maxDigits);
    }
	
	/// <summary>
	/// Nothing is written while no piece is selected, so typing then has no target.
	/// </summary>
	void Update ()
    {
        if(selectedPiece != null)
        {
            if(keyboard.inputDone())
            {
                changeSelectedPieceNumber(keyboard.inputText());
                selectedPiece = null;
            }
            else
            {
                // Writes the partial text every frame so the piece shows each digit as it is
                // typed.
                changeSelectedPieceNumber(keyboard.currentText());
            }
        }
    }

    private int changeSelectedPieceNumber(string inputText)
    {
        // Empty text becomes 0; other text goes through Convert.ToInt32, which throws
        // FormatException for non-numeric text.
        int num = inputText == string.Empty ? 0 : System.Convert.ToInt32(inputText);
        selectedPiece.changeNumber(num);
        return num;
    }

    /// <summary>
    /// Reset comes before the assignment so the previous piece's text is not copied onto the new
    /// piece on the next frame.
    /// </summary>
    public void changeSelectedPiece(chess_piece_with_number newSelectedPiece)
    {
        keyboard.reset();
        keyboard.turnOn(maxDigits);
        selectedPiece = newSelectedPiece;
    }

    public void unSelectPiece()
    {
        selectedPiece = null;
    }
}
