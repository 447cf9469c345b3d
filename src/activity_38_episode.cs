/*
 * Runs a board exercise where the player types a number into each empty square. Start requires a
 * numbered piece on every square and collects the squares holding 0 into positionsToCheck.
 * Selecting a piece opens the keyboard. Update checks the typed value against the square's
 * expected sum, locks correct answers, raises CorrectNumber or IncorrectNumber, and moves the
 * highlight to the next preferred square. Once positionsToCheck is empty, the selector and
 * keyboard are switched off and the episode finishes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class activity_38_episode : AbstractEpisode {
    [SerializeField] private board_2D_numbers_service numberService;
    [SerializeField] private board_2D_service boardService;
    [SerializeField] private frame_numbers frameNumbers;
    [SerializeField] private board_2D_material_highlight_service highlightService;
    [SerializeField] private Material highlightMaterial;


    /// <summary>
    /// Empty squares still to be filled; the episode ends when this set is empty.
    /// </summary>
    private HashSet<board_2D_position> positionsToCheck = new HashSet<board_2D_position>();
    private chess_piece_selector selector;
    private GameObject selectedPiece;
    private native_keyboard keyboard;
    /// <summary>
    /// Sorts by descending Y, then ascending X, so the preferred square is the bottom-left empty one
    /// (row 0 is the top row).
    /// </summary>
    private CompoundComparison<board_2D_position> positionComparer = new CompoundComparison<board_2D_position>(
        (a, b) => a.Y.CompareTo(b.Y) * -1, 
        (a, b) => a.X.CompareTo(b.X));

    public delegate void FilledNumber(board_2D_position position);
    /// <summary>
    /// Both events start with an empty delegate, so they can be raised even with no subscribers.
    /// </summary>
    public event FilledNumber CorrectNumber = delegate { };
    public event FilledNumber IncorrectNumber = delegate { };

	void Start () {
        for (uint x = 0; x < boardService.Width; ++x) {
            for (uint y = 0; y < boardService.Height; ++y) {
                var position = new board_2D_position(x, y);
                var piece = boardService.GetChessPieceAt(position);
                if (piece == null) throw new UnityException("at " + position + "there is no piece");
                var numberPiece = piece.GetComponent<chess_piece_with_number>();
                if(numberPiece == null) throw new UnityException("at " + position + " piece isn't number holder");
                // Pre-filled squares lose their collider; squares holding 0 are the ones the
                // player must fill.
                if (numberPiece.getNumber() != 0) piece.collider2D.enabled = false;
                else positionsToCheck.Add(position);
            }
        }
        keyboard = GetComponent<native_keyboard>();
        keyboard.enabled = true;
        selector = GetComponent<chess_piece_selector>();
        selector.enabled = true;
        selector.PieceSelected += onPieceSelected;
        selector.PieceUnselected += onPieceUnselected;
        HighlightPreferedPosition();
    }

    void Update() {
        if (selectedPiece != null && keyboard.inputDone()) {
            var str = keyboard.inputText();
            // An empty entry counts as 0, which never matches, since every expected sum is at
            // least 2.
            var input = str == string.Empty ? 0 : Convert.ToInt32(str);
            var position = GetPiecePosition(selectedPiece);
            if (input == CalculateExpectedNumber(position)) {
                // A correct answer leaves the set, is written onto the piece and has its collider
                // turned off like the pre-filled squares.
                positionsToCheck.Remove(position);
                selectedPiece.GetComponent<chess_piece_with_number>().changeNumber(input);
                selectedPiece.collider2D.enabled = false;
                CorrectNumber(position);
                highlightService.RemoveAllHighlights();
                HighlightPreferedPosition();
            }
            else IncorrectNumber(position);
            selectedPiece = null;
        }
        // Checked every frame, so a board with no zero squares finishes on the first Update.
        if (positionsToCheck.Count == 0) {
            selector.enabled = false;
            selector.PieceSelected -= onPieceSelected;
            selector.PieceUnselected -= onPieceUnselected;
            keyboard.enabled = false;
            FinishEpisode();
        }
    }

    /// <summary>
    /// Linear search of the board for the object; returns null when the piece is not on it.
    /// </summary>
    private board_2D_position GetPiecePosition(GameObject piece) {
        for (uint x = 0; x < boardService.Width; ++x) {
            for (uint y = 0; y < boardService.Height; ++y) {
                if(boardService.GetBoardObject(x, y) == piece) return new board_2D_position(x, y);
            }
        }
        return null;
    }

    private int CalculateExpectedNumber(board_2D_position position) {
        return CalculateExpectedNumber(position, boardService);
    }

    /// <summary>
    /// The expected value is the file number plus the rank number, the same as GetXNum + GetYNum.
    /// With Height 8, (0,7) gives 1 + 1 = 2 and (7,0) gives 8 + 8 = 16.
    /// </summary>
    public static int CalculateExpectedNumber(board_2D_position position, board_2D_service boardService) {
        return (int)(position.X + 1) + (int)(boardService.Height - 1 - position.Y + 1);
    }

    public int GetXNum (board_2D_position position) {
        return (int)position.X + 1;
    }

    /// <summary>
    /// Row 0 is the top, so Y is flipped: with Height 8, Y = 7 maps to 1.
    /// </summary>
    public int GetYNum (board_2D_position position) {
        return (int)boardService.Height - (int)position.Y;
    }

    private void onPieceSelected(GameObject piece) {
        selectedPiece = piece;
        if (selectedPiece != null) {
            keyboard.reset();
            keyboard.turnOn (1);
        }
    }

    private void onPieceUnselected(GameObject piece) {
        selectedPiece = null;
        keyboard.turnOff();
    }

    private List<board_2D_position> GetNotFilledPositions() {
        return new List<board_2D_position>(positionsToCheck);
    }

    /// <summary>
    /// Sorts a copy, so the set is untouched. On an 8-high board, (2,7) beats (0,6) because larger
    /// Y comes first.
    /// </summary>
    public board_2D_position GetPreferedPositionToFill() {
        var positions = GetNotFilledPositions();
        if (positions.Count == 0) return null;
        positions.Sort(positionComparer);
        return positions[0];
    }

    private void HighlightPosition(board_2D_position position) {
        var xNum = GetXNum(position);
        var yNum = GetYNum(position);
        frameNumbers.highlightLeftNumber(yNum);
        frameNumbers.highlightBottomNumber(xNum);
        highlightService.Highlight(position, highlightMaterial);
    }

    public void HighlightPreferedPosition() {
        var position = GetPreferedPositionToFill ();
        if (position != null) HighlightPosition (position);
    }
}
