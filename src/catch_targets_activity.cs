/*
 * Runs a board puzzle in which the player must capture every Target piece within maxMoves moves.
 * Start turns on the move counter and move input, subscribes to capture and move-completed events,
 * and builds the board through init, which gathers the Target pieces. Captures remove targets from
 * the list and play feedback. After each move, HandleMoveCompleted sets movesExpired if the moves
 * are used up with targets left, or if the validator finds no valid move from the destination.
 * Each frame, Update shows the moves left and restarts on overuse or expiry. Once no live targets
 * remain, it unsubscribes, turns input off and finishes the episode.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class catch_targets_activity : AbstractEpisode
{
    /// <summary>
    /// Per-capture feedback; when animationPrefab is null, a capture plays the fixed "maze_coin"
    /// sound instead.
    /// </summary>
    [Serializable]
    public class CapturedTargetAnimationSettings
    {
        public GameObject animationPrefab;
        public string soundEffectID;
        /// <summary>
        /// Seconds before the spawned animation instance is destroyed.
        /// </summary>
        public float animationTime = 1.0f;
    }

    [SerializeField]
    private board_2D_service boardService;

    [SerializeField]
    private piece_movements_counter movementCounter;

    [SerializeField]
    private move_pieces_service movePiecesService;

    [SerializeField]
    private board_2D_objects_service boardObjectsService;

    [SerializeField]
    private board_2D_setup_script setupScript;

    [SerializeField]
    private int maxMoves;

    [SerializeField]
    private MonoBehaviour failScript;

    [SerializeField]
    private TextMesh expectedMovesPresenter;

    [SerializeField]
    private chess_move_validator moveValidator;

    [SerializeField]
    private AbstractHint hint;

    [SerializeField]
    private visual_manager visualManager;

    [SerializeField]
    private CapturedTargetAnimationSettings capturedTargetSettings;

    /// <summary>
    /// Target pieces not yet captured; an entry may also become null once Unity destroys its
    /// object, and Update counts that as gone.
    /// </summary>
    private List<GameObject> targets = new List<GameObject>();

    /// <summary>
    /// Set inside the move event and consumed by Update, so the restart happens on a later frame
    /// rather than inside the event handler.
    /// </summary>
    private bool movesExpired;

    // Use this for initialization
    void Start()
    {
        movementCounter.enabled = true;
        movePiecesService.enabled = true;

        boardObjectsService.PieceCaptured += HandlePieceCaptured;

        boardObjectsService.MoveCompleted += HandleMoveCompleted;

        init();

        if(hint)
        {
            hint_system.SetHints(new AbstractHint[] { hint });
        }
    }

    void OnDisable()
    {
        boardObjectsService.PieceCaptured -= HandlePieceCaptured;
        boardObjectsService.MoveCompleted -= HandleMoveCompleted;
    }

    /// <summary>
    /// Used both at Start and on every restart: the board is rebuilt from setupScript and the
    /// target list is refilled from it.
    /// </summary>
    private void init()
    {
        boardService.SetupBoard(setupScript);

        List<GameObject> boardObjects = boardService.GetBoardObjectsAsList();

        // Targets still listed from the previous attempt are destroyed after the new setup, then
        // the list is refilled from the fresh board objects.
        foreach (GameObject targetObject in targets)
        {
            Destroy(targetObject);
        }

        targets.Clear();

        foreach (GameObject boardObject in boardObjects)
        {
            // Every board object must carry a chess_piece, since its type is read without a null
            // check.
            chess_piece chessPiece = boardObject.GetComponent<chess_piece>();
            if (chessPiece.type == global::chess_piece.Types.Target)
            {
                targets.Add(boardObject);
            }
        }

        // The reset makes the display show the full maxMoves again.
        movementCounter.reset();
        updateExpectedMovesPresenter();


    }

	// Update is called once per frame
	void Update ()
    {
		updateExpectedMovesPresenter();

        // Strictly greater: with maxMoves 3, a fourth move restarts here, while a third move that
        // leaves targets is caught by HandleMoveCompleted through movesExpired.
        if(movementCounter.getCounter() > maxMoves)
        {
            restart();
        }

        // An empty list counts as complete; otherwise the puzzle is complete only when every
        // remaining entry is null.
        bool complete = targets.Count == 0;

        if(!complete)
        {
            complete = true;
            foreach(var target in targets)
            {
                if(target != null)
                {
                    complete = false;
                }
            }
        }

        if (complete)
        {
            // Unsubscribing here as well stops further events after completion; removing a handler
            // a second time in OnDisable is a no-op.
            boardObjectsService.PieceCaptured -= HandlePieceCaptured;
            boardObjectsService.MoveCompleted -= HandleMoveCompleted;

            movementCounter.enabled = false;
            movePiecesService.enabled = false;

            if(hint)
            {
                hint_system.ClearHints();
            }

            FinishEpisode();
        }
        else if(movesExpired)
        {
            // Cleared before restarting so that one expiry causes only one restart.
            movesExpired = false;
            restart();
        }
	}


    void HandlePieceCaptured (object sender, board_2D_objects_service.MoveEventArgs e)
    {
        // The captured piece arrives as the sender, not in the event args.
        GameObject captured = sender as GameObject;

        if(targets.Contains(captured))
        {
            targets.Remove(captured);

            // The default coin sound plays only without an animation prefab; with a prefab, the
            // configured soundEffectID plays instead.
            if (visualManager != null && capturedTargetSettings.animationPrefab == null)
            {
                visualManager.playSoundEffect("maze_coin", 0.25f);
            }

            if (capturedTargetSettings.animationPrefab != null)
            {
                Destroy(Instantiate(capturedTargetSettings.animationPrefab, captured.transform.position, Quaternion.identity), capturedTargetSettings.animationTime);

                if (visualManager != null)
                {
                    visualManager.playSoundEffect(capturedTargetSettings.soundEffectID, 0.25f);
                }
            }
        }
    }

    void HandleMoveCompleted (object sender, board_2D_objects_service.MoveEventArgs e)
    {
        // The check uses >=, so reaching exactly maxMoves with targets left expires the attempt:
        // for example, maxMoves 3, counter 3, one target left.
        if(movementCounter.getCounter() >= maxMoves && targets.Count > 0)
        {
            movesExpired = true;
        }

        if (moveValidator != null)
        {
            // Being stuck with no valid move from the destination square e.To also expires the
            // attempt, even with moves to spare.
            if (!moveValidator.isThereValidMoves(e.To))
            {
                movesExpired = true;
            }
        }
        else
        {
           Debug.LogWarning("move validator is null");
        }
    }

	private void restart()
    {
		// Deselects first so that no selection is left on pieces that init is about to rebuild.
		movePiecesService.DeselectChessPiece();
        init();

        if(failScript != null)
        {
            // failScript can be any MonoBehaviour; enabling it is the only signal this class gives
            // that an attempt failed.
            failScript.enabled = true;
        }
    }

    private void updateExpectedMovesPresenter()
    {
        if(expectedMovesPresenter != null)
        {
            // The display shows the moves left: maxMoves 5 with counter 2 shows "3".
            expectedMovesPresenter.text = (maxMoves - movementCounter.getCounter()).ToString();
        }
    }
}
