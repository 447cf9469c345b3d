/*
 * Runs a game of two rooks against a king on a randomly chosen setup. Turns alternate between
 * moves applied from the decision maker and moves made through move_service. Update drives the
 * game: it waits for the board's MoveCompleted event, asks ChessMoveDecisionMaker for the next
 * move, and plays the check and stalemate clips. A capture or the end of play sets waitOK and
 * leads to a yes/no window. OK sets restarted, so Update rebuilds the board once no clip is
 * playing; No finishes the episode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class rooks_vs_king_chessgame : AbstractEpisode
{
    [SerializeField]
    private GameObject yesNoWindowPrefab;

    [SerializeField]
    List<GameObject> whatToDisableIfSkipAndLost;

    [SerializeField]
    private board_2D_objects_service objects_service;

    [SerializeField]
    private move_pieces_service move_service;

    [SerializeField]
    private board_2D_setup_script initialSetup;

    [SerializeField]
    private ChessMoveDecisionMaker decisionMakerScript;

    [SerializeField]
    private visual_manager visualManager;

    [SerializeField]
    private string playOnCheck;

    [SerializeField]
    private string playOnCapture;

    [SerializeField]
    private string playOnStale;

    [SerializeField]
    private board_2D_setup_script[] setups;

    /// <summary>
    /// True means the decision's move is applied here; false hands the turn to move_service.
    /// </summary>
    private bool currentWhite = true;
    /// <summary>
    /// Cleared when a turn starts and set again by the MoveCompleted handler. Update skips the game
    /// logic while it is false.
    /// </summary>
    private bool currentMoveComplete = true;
    private bool restarted=false;
    private bool playerIsWinner;
    /// <summary>
    /// Set while a capture prompt or the end-of-game window is pending. Once the current move
    /// completes, it sends Update into its end branch every frame until a window button clears it.
    /// </summary>
    private bool waitOK = false;
    // Use this for initialization
    void Start ()
    {
        objects_service.MoveCompleted += HandleCurrentMoveCompleted;
        objects_service.PieceCaptured += HandlePieceCaptured;
        // Input stays off until Update first hands a turn to move_service.
        move_service.enabled=false;
        shuffleSetup();
    }

    void HandlePieceCaptured(object sender, board_2D_objects_service.MoveEventArgs e)
    {
        visualManager.play(playOnCapture, 0, float.MaxValue);

        // The prompt is delayed by the capture clip's length so that it appears after the clip.
        StartCoroutine(askCoroutine());
        
    }

    IEnumerator askCoroutine()
    {
        waitOK = true;

        yield return new WaitForSeconds(visualManager.length(playOnCapture));
        yes_no_window.create(yesNoWindowPrefab, OnOKWindow, OnNoWindow, visualManager);
    }

    void restart()
    {
        // Only flags the restart; Update performs it once no clip is playing.
        playerIsWinner = false;
        restarted = true;
    }

    void HandleCurrentMoveCompleted(object sender, board_2D_objects_service.MoveEventArgs e)
    {
        currentMoveComplete = true;
    }
	
    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so any index of setups can come
    /// up. The array must not be empty.
    /// </summary>
    void shuffleSetup()
    {

        objects_service.boardService.SetupBoard(setups[Random.Range(0, setups.Length)]);
    }

    void shuffleSetup_obsolete()
    {
        chess_piece whiteKing=null;
        chess_piece[] blackRooks = new chess_piece[2];
        int k=0;

        for (uint i = 0; i < 8u; i++)
        {
            for (uint j = 0; j < 8u; j++)
            {
                var piece = objects_service.boardService.GetChessPieceAt(new board_2D_position(i, j));
                if (piece != null)
                {
                    if (piece.type == chess_piece.Types.King)
                    {
                        whiteKing = piece;
                    }
                    if(piece.type == chess_piece.Types.Rook)
                    {
                        blackRooks[k++] = piece;
                    }
                }
            }
        }
        if (whiteKing == null || blackRooks[0] == null || blackRooks[1] == null)
            return;

        bool ready = false;

        board_2D_position kingMoveTo = null;
        board_2D_position rook0MoveTo = null;
        board_2D_position rook1MoveTo = null;

        while (!ready)
        {
            kingMoveTo = new board_2D_position((uint)Random.Range(0, 7), (uint)Random.Range(0, 7));
            rook0MoveTo = new board_2D_position((uint)Random.Range(0, 7), (uint)Random.Range(0, 7));
            rook1MoveTo = new board_2D_position((uint)Random.Range(0, 7), (uint)Random.Range(0, 7));

            ready = Mathf.Abs(kingMoveTo.X - rook0MoveTo.X) > 1 && Mathf.Abs(kingMoveTo.X - rook1MoveTo.X) > 1 &&
                Mathf.Abs(kingMoveTo.Y - rook0MoveTo.Y) > 1 && Mathf.Abs(kingMoveTo.Y - rook1MoveTo.Y) > 1 &&
                rook0MoveTo!=rook1MoveTo;
        }
        board_2D_position whiteKingPos = new board_2D_position(objects_service.boardService.GetBoardObjectPositionInChessNotation(whiteKing.gameObject));

        board_2D_position blackRookPos0 = new board_2D_position(objects_service.boardService.GetBoardObjectPositionInChessNotation(blackRooks[0].gameObject));
        board_2D_position blackRookPos1 = new board_2D_position(objects_service.boardService.GetBoardObjectPositionInChessNotation(blackRooks[1].gameObject));


        GameObject tempPiece = objects_service.boardService.GetBoardObjects()[whiteKingPos.X, whiteKingPos.Y];
        objects_service.boardService.GetBoardObjects()[whiteKingPos.X, whiteKingPos.Y] = null;
        objects_service.boardService.GetSquareByPositionInChessNotation(kingMoveTo.PosInChessNotation).GetComponent<board_2D_square>().locked = false;
        objects_service.AddGameObjectOnSquare(whiteKing.gameObject, kingMoveTo.PosInChessNotation, whiteKing.gameObject.transform.parent.gameObject);

        GameObject tempPiece1 = objects_service.boardService.GetBoardObjects()[blackRookPos0.X, blackRookPos0.Y];
        objects_service.boardService.GetBoardObjects()[blackRookPos0.X, blackRookPos0.Y] = null;
        objects_service.boardService.GetSquareByPositionInChessNotation(rook0MoveTo.PosInChessNotation).GetComponent<board_2D_square>().locked = false;
        objects_service.AddGameObjectOnSquare(blackRooks[0].gameObject, rook0MoveTo.PosInChessNotation, blackRooks[0].gameObject.transform.parent.gameObject);

        GameObject tempPiece2 = objects_service.boardService.GetBoardObjects()[blackRookPos1.X, blackRookPos1.Y];
        objects_service.boardService.GetBoardObjects()[blackRookPos1.X, blackRookPos1.Y] = null;
        objects_service.boardService.GetSquareByPositionInChessNotation(rook1MoveTo.PosInChessNotation).GetComponent<board_2D_square>().locked = false;
        objects_service.AddGameObjectOnSquare(blackRooks[1].gameObject, rook1MoveTo.PosInChessNotation, blackRooks[1].gameObject.transform.parent.gameObject);
    }

    // Update is called once per frame
    void Update ()
    {
        if (waitOK)
        {
            // Keeps move_service from taking moves while a prompt is pending.
            move_service.enabled = false;
        }
        if (restarted && visualManager.isPlaying())
        {
            return;
        }
        if(restarted && !visualManager.isPlaying())
        {
            // initialSetup is applied first, then shuffleSetup loads one of setups over it, and
            // the turn state returns to its start.
            objects_service.boardService.SetupBoard(initialSetup);
            shuffleSetup();
            currentMoveComplete = true;
            currentWhite = true;
            restarted = false;
            return;
        }
        if (!currentMoveComplete)
            return;
        // Requested on every frame that reaches this line, including the move_service turns and
        // the frames spent waiting in the branch below.
        ChessMoveDecision decision = decisionMakerScript.getNextMove(currentWhite);

        

        // No move is made here and the turn stays complete, so this branch repeats each frame
        // until a window button clears waitOK.
        if (decision.noMoves || waitOK)
        {
            // The stale clip starts once, as the game ends, so that the prompt can follow it.
            bool ending = decision.noMoves && !waitOK;
            if (decision.noMoves)
            {
                waitOK = true;
            }

            // A mate against white counts as the player's win. Any other ending, or a pending
            // capture prompt, counts as a loss for OnNoWindow.
            if (decision.gameState == ChessMoveDecision.GameState.MATE_TO_WHITE)
            {
                playerIsWinner = true;
                yes_no_window.create(yesNoWindowPrefab, OnOKWindow, OnNoWindow, visualManager);
            }
            else
            {
                playerIsWinner = false;
                if(ending && playOnStale != string.Empty)
                    visualManager.play(playOnStale, 0, float.MaxValue);
                if (!visualManager.isPlaying())
                {
                    yes_no_window.create(yesNoWindowPrefab, OnOKWindow, OnNoWindow, visualManager);
                }
            }
            currentMoveComplete = true;
            return;
        }
        // A king move onto a rook gets no check clip; HandlePieceCaptured plays the capture clip
        // for such moves.
        if (decision.gameState == ChessMoveDecision.GameState.CHECK_TO_WHITE && !checkCapture(decision.fromPosition, decision.toPosition))
        {
            visualManager.play(playOnCheck, 0, 3.5f);
        }

        // On the decision maker's turn, input is off and the move is sent to the board here. On
        // the other turn, input is on and the decision's squares go unused.
        move_service.enabled = !currentWhite;
        if (!move_service.enabled)
        {
            objects_service.MoveObjectFromSquareToSquare(decision.fromPosition, decision.toPosition);
        }

        // The turn flips now, but Update waits for MoveCompleted before asking for the next move.
        currentWhite = !currentWhite;
        currentMoveComplete = false;
    }

    bool checkCapture(string fromPosition, string toPosition)
    {
        board_2D_position from = new board_2D_position(fromPosition);
        board_2D_position to = new board_2D_position(toPosition);
        chess_piece pieceFrom = objects_service.boardService.GetChessPieceAt(from);
        chess_piece pieceTo = objects_service.boardService.GetChessPieceAt(to);
        // True only when both squares hold pieces, with a king on the first and a rook on the
        // second.
        return pieceFrom != null && pieceFrom.type == chess_piece.Types.King && pieceTo != null && pieceTo.type == chess_piece.Types.Rook;
    }


    void OnOKWindow(object sender, System.EventArgs eventArgs)
    {
        waitOK = false;
        restart();
    }

    void OnNoWindow(object sender, System.EventArgs eventArgs)
    {
        waitOK = false;

        // After a loss or stalemate, the objects in whatToDisableIfSkipAndLost are deactivated;
        // after a win they stay active.
        if (!playerIsWinner)
        {
            foreach(GameObject go in whatToDisableIfSkipAndLost)
            {
                go.SetActive(false);
            }
        }

        FinishEpisode();
    }
}
