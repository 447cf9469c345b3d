/*
 * Runs a board mini-game in which the player moves pieces until no targets remain. Start validates
 * the settings, skipping the episode when they are invalid, then sets up the board and registers
 * hints. Update polls the move counter and the board each frame. It finishes when the targets are
 * gone and rebuilds the setup when moves run out, a forbidden target disappears, no piece can
 * move, or, with the extended check on, no remaining target is reachable by white pawns. Handlers
 * on the move and board services play sounds and set the flags Update reads.
 */
using System;
using System.Linq;
using UnityEngine;

public class expected_targets_episode : AbstractEpisode
{
    /// <summary>
    /// When set, each capture plays a fixed coin sound effect through the visual manager.
    /// </summary>
    [SerializeField] private bool playCoinSound;
    [SerializeField] private BoardEpisodeExpectedTargetsSettings settings;
    [SerializeField] private AbstractHint[] hints;
    /// <summary>
    /// Turns on the pawn-reachability analysis in OnMoveCompleted and the matching restart branch
    /// in Update.
    /// </summary>
    [SerializeField] private bool extendedCheckForTargetsThatCanNotBeCaptured;

    /// <summary>
    /// Number of forbidden targets right after setup. Any later count below it means one was
    /// removed.
    /// </summary>
    private int forbiddenTargetsAmount;
    /// <summary>
    /// Last counter value already shown, so the remaining-moves text is redrawn only when the
    /// counter rises.
    /// </summary>
    private int elapsedMovements;
    /// <summary>
    /// Set by MoveStarted and cleared at the end of MoveCompleted. While it is true, Update returns
    /// early, so the board checks never see a move in progress.
    /// </summary>
    private bool chessPieceMoving;
    /// <summary>
    /// Recomputed after every completed move. It is true when no chess piece on the board has a
    /// valid move.
    /// </summary>
    private bool noValidMovements;
    /// <summary>
    /// Only set when the extended check is on and every selectable piece is a white pawn.
    /// </summary>
    private bool targetsCanNotBeCaptured;

    private void __I_AM_IOS_LINQ_HACK_FUNC()
    {
        var list = new System.Collections.Generic.List<int>();
    }

    private void Start()
    {
        // Bad settings are logged and the episode finishes at once instead of throwing.
        if (!ValidateInputParametersToThisScript())
        {
            print("Эпизод настроен некорректно! Эпизод пропущен!");
            FinishEpisode();
            return;
        }

        InitMiniGameWithTargets();

        // Hints are optional. A null or empty array leaves the hint system untouched.
        if (hints != null && hints.Length > 0)
            hint_system.SetHints(hints);
    }

    private void Update()
    {
        if (chessPieceMoving)
            return;

        // Example: with maxMovements 5, when the counter goes from 2 to 3, elapsedMovements
        // becomes 3 and the text shows 2.
        var pieceMovementsAmount = settings.pieceMovementsCounter.getCounter();
        if (pieceMovementsAmount > elapsedMovements)
        {
            elapsedMovements = pieceMovementsAmount;
            ShowExpectedMovementsAsText(settings.maxMovements - elapsedMovements);
        }

        // Targets are re-read from the board every frame, so a capture is noticed on the next
        // unpaused frame.
        var targets = GameObjectsFilters.ExtractTargets(settings.boardService.GetBoardObjectsAsList());

        // On a win, the movement scripts are disabled, the listeners removed, the counter reset
        // and the hints cleared before finishing, so the board stops reacting.
        if (targets.Count <= 0)
        {
            DisableScriptsForMoveChessPieces();
            RemoveEventListeners();

            settings.pieceMovementsCounter.reset();
            hint_system.ClearHints();
            FinishEpisode();
            return;
        }

        // Only the first matching branch runs in a frame. The win check above comes first, so
        // capturing the last target on the final allowed move counts as a win. A maxMovements of 0
        // or less means no limit.
        if (settings.maxMovements > 0 && pieceMovementsAmount >= settings.maxMovements)
        {
            PlaySound(settings.exceededMovementsSoundID);
            RestartMiniGameWithTargets();
        }
        else if (GameObjectsFilters.ExtractForbiddenTargets(settings.boardService.GetBoardObjectsAsList()).Count < forbiddenTargetsAmount)
        {
            // A forbidden-target count lower than the baseline taken at setup means one was
            // removed.
            RestartMiniGameWithTargets();
        }
        else if (noValidMovements)
        {
            // No piece on the board had a valid move after the last completed move.
            PlaySound(settings.exceededMovementsSoundID);
            RestartMiniGameWithTargets();
        }
        else if (extendedCheckForTargetsThatCanNotBeCaptured && targetsCanNotBeCaptured)
        {
            // The extended analysis found that no remaining target can be reached by the white
            // pawns.
            RestartMiniGameWithTargets();
        }
    }

    public void RestartMiniGameWithTargets()
    {
        // Listeners are removed before InitMiniGameWithTargets adds them again, so each handler
        // stays subscribed only once.
        DisableScriptsForMoveChessPieces();
        RemoveEventListeners();

        settings.pieceMovementsCounter.reset();
        // Resetting the local copy together with the counter lets the next rise redraw the
        // remaining-moves text.
        elapsedMovements = 0;

        InitMiniGameWithTargets();
    }

    public void PauseGame()
    {
        enabled = false;
        settings.movePiecesService.enabled = false;
    }

    public void ResumeGame()
    {
        settings.movePiecesService.enabled = true;
        enabled = true;
    }

    private void InitMiniGameWithTargets()
    {
        // The board is set up first, so the forbidden-target baseline below is taken from the
        // fresh layout.
        settings.boardService.SetupBoard(settings.boardSetupScript);

        // Extra objects are optional. Each entry is instantiated as a new copy and placed on its
        // square under its parent.
        if (settings.additionalGameObjectsOnBoard != null)
        {
            foreach (var additionGameObjectInfo in settings.additionalGameObjectsOnBoard)
            {
                settings.boardObjectsService
                    .AddGameObjectOnSquare(Instantiate(additionGameObjectInfo.additionGameObject) as GameObject,
                        additionGameObjectInfo.position, additionGameObjectInfo.parentGameObject);
            }
        }

        ShowExpectedMovementsAsText(settings.maxMovements);
        forbiddenTargetsAmount = GameObjectsFilters.ExtractForbiddenTargets(settings.boardService.GetBoardObjectsAsList()).Count;
        // The flags are cleared so that results from the previous attempt cannot cause an
        // immediate restart.
        noValidMovements = false;
        targetsCanNotBeCaptured = false;

        // Listeners are attached before the movement scripts are enabled, so the events of the
        // first move are caught.
        AddEventListeners();
        EnableScriptsForMoveChessPieces();
    }

    private void OnMovementFailed(object sender, move_pieces_service.MoveEventArgs e)
    {
        // A blocked move onto an obstacle plays the collision sound. No destination, an empty
        // square or any other object plays the generic failure sound.
        if (e.To != null)
        {
            var obj = settings.boardService.GetBoardObjectAt(e.To);

            if (obj != null)
            {
                var chessPiece = obj.GetComponent<chess_piece>();

                if (chessPiece != null && chessPiece.type == chess_piece.Types.Obstacle)
                {
                    PlaySound(settings.collisionWithObstacleSoundID);
                    return;
                }
            }
        }

        PlaySound(settings.failedMovementSoundID);
    }

    private void OnSelectionFailed(object chessPiece, EventArgs e)
    {
        var chessPieceObject = (chessPiece as GameObject).GetComponent<chess_piece>();
        // Failed selections of objects that are not chess pieces stay silent.
        if (chessPieceObject == null || !chessPieceObject.IsChessPiece())
            return;

        PlaySound(settings.failedSelectionSoundID);
    }

    private void OnMoveStarted(object chessPiece, EventArgs e)
    {
        chessPieceMoving = true;
    }

    private void OnPieceCaptured(object chessPiece, board_2D_objects_service.MoveEventArgs e)
    {
        if (playCoinSound && settings.visualManager != null)
        {
            settings.visualManager.playSoundEffect("maze_coin", 0.25f);
        }
    }

    private void OnMoveCompleted(object chessPieceWhichFinishedMovement, board_2D_objects_service.MoveEventArgs e)
    {
        var board = settings.boardService;
        var validator = settings.chessMoveValidator;

        // Starts as true and is cleared by the first piece found with a valid move, and the loop
        // stops there.
        noValidMovements = true;
        var boardObjects = board.GetBoardObjectsAsList();
        var chessPieces = GameObjectsFilters.ExtractChessPieces(boardObjects);

        foreach (var boardObject in chessPieces)
        {
            var position = new board_2D_position(board.GetBoardObjectPositionInChessNotation(boardObject));

            if (settings.chessMoveValidator.isThereValidMoves(position))
            {
                noValidMovements = false;
                break;
            }
        }

        // The analysis runs only when some move exists and every selectable piece is a white pawn.
        // All is true for an empty sequence, so no selectable pieces also triggers it.
        if (!noValidMovements && extendedCheckForTargetsThatCanNotBeCaptured)
        {
            if (chessPieces.Select(boardObject => boardObject.GetComponent<chess_piece>()).Where(chessPiece => chessPiece != null && chessPiece.canBeSelected).All(chessPiece => chessPiece.type == chess_piece.Types.Pawn && chessPiece.color == chess_piece.Colors.White))
                targetsCanNotBeCaptured = !CanAnyTargetBeCapturedLater();
        }

        // Cleared last, so Update resumes with both flags already recomputed.
        chessPieceMoving = false;
    }

    /// <summary>
    /// For each selectable white pawn that can still move, gathers targets in the neighbouring
    /// columns and returns true if any lies between the row of the nearest piece at lower Y in the
    /// pawn's own column and the row just ahead of the pawn. Throws if the board or validator
    /// reference is missing.
    /// </summary>
    private bool CanAnyTargetBeCapturedLater()
    {
        ValidateScriptSettingsForAnalyzePossibleMovements();

        var board = settings.boardService;
        var validator = settings.chessMoveValidator;
        var chessPieces = board.GetBoardObjectsAsList().Select(boardObject => boardObject.GetComponent<chess_piece>()).Where(chessPiece => chessPiece != null && chessPiece.canBeSelected).Where(chessPiece => chessPiece.type == chess_piece.Types.Pawn && chessPiece.color == chess_piece.Colors.White).ToList();

        foreach (var chessPiece in chessPieces)
        {
            var position = new board_2D_position(board.GetBoardObjectPositionInChessNotation(chessPiece.gameObject));
            if (!validator.isThereValidMoves(position))
                continue;
            
            var columns = new System.Collections.Generic.List<GameObject>();
            // Edge columns have one neighbour: X 0 only looks right and X 7 only looks left.
            if (position.X > 0)
                columns.AddRange(board.GetBoardObjectsInColumn(position.X - 1));
            if (position.X < 7)
                columns.AddRange(board.GetBoardObjectsInColumn(position.X + 1));

            var targets = columns.Select(boardObject => boardObject.GetComponent<chess_piece>()).Where(candidate => candidate != null && candidate.type == chess_piece.Types.Target).ToList();

            // If no piece is found at lower Y, top stays 0, top - 1 is -1, and every row up to
            // position.Y - 1 qualifies.
            var top = 0;
            // Walks Y downward. When the uint wraps past 0 to uint.MaxValue, the loop stops. The
            // first blocker found is the nearest, so top ends up just past it.
            for (uint i = position.Y - 1; i < uint.MaxValue; i--)
            {
                var piece = board.GetBoardObject(position.X, i);

                if (piece != null && piece.GetComponent<chess_piece>() != null)
                {
                    top = (int)i + 1;
                    break;
                }
            }

            foreach (var target in targets)
            {
                var targetPosition = new board_2D_position(board.GetBoardObjectPositionInChessNotation(target.gameObject));
                // Example: a pawn at Y 5 with a piece at Y 2 gives top 3, so targets in the
                // adjacent columns at Y 2, 3 or 4 count as reachable.
                if (targetPosition.Y >= top - 1 && targetPosition.Y <= position.Y - 1)
                    return true;
            }
        }

        return false;
    }

    private void PlaySound(string soundID)
    {
        // A null or empty sound id plays nothing, which lets an unconfigured sound be left blank.
        if (soundID == null || soundID == string.Empty)
            return;

        var manager = settings.visualManager;
        if (manager == null)
        {
            print("Отсутствует ссылка на скрипт, управляющий воспроизведением звуковых файлов! Звук проигран не будет!");
            return;
        }

        manager.play(soundID, 0, float.MaxValue);
    }

    private void ShowExpectedMovementsAsText(int expectedMovements)
    {
        // The text is left unchanged when there is no move limit or the remaining count is
        // negative.
        if (settings.expectedMovesPresenter == null || settings.maxMovements <= 0 || expectedMovements < 0)
            return;

        settings.expectedMovesPresenter.text = expectedMovements.ToString();
    }

    private void EnableScriptsForMoveChessPieces()
    {
        ChangeActivationStateOfScriptsForMoveChessPieces(true);
    }

    private void DisableScriptsForMoveChessPieces()
    {
        ChangeActivationStateOfScriptsForMoveChessPieces(false);
    }

    /// <summary>
    /// The three components are switched together, so movement, validation and counting stay in
    /// step.
    /// </summary>
    private void ChangeActivationStateOfScriptsForMoveChessPieces(bool activationState)
    {
        settings.movePiecesService.enabled = activationState;
        settings.chessMoveValidator.enabled = activationState;
        settings.pieceMovementsCounter.enabled = activationState;
    }

    /// <summary>
    /// Each subscription here must be matched in RemoveEventListeners, or a restart would attach
    /// the handler twice.
    /// </summary>
    private void AddEventListeners()
    {
        settings.movePiecesService.InvalidSelectAttempt += OnSelectionFailed;
        settings.movePiecesService.InvalidMoveAttempt += OnMovementFailed;
        settings.boardObjectsService.MoveStarted += OnMoveStarted;
        settings.boardObjectsService.MoveCompleted += OnMoveCompleted;
        settings.boardObjectsService.PieceCaptured += OnPieceCaptured;
    }

    private void RemoveEventListeners()
    {
        settings.movePiecesService.InvalidSelectAttempt -= OnSelectionFailed;
        settings.movePiecesService.InvalidMoveAttempt -= OnMovementFailed;
        settings.boardObjectsService.MoveStarted -= OnMoveStarted;
        settings.boardObjectsService.MoveCompleted -= OnMoveCompleted;
        settings.boardObjectsService.PieceCaptured -= OnPieceCaptured;
    }

    /// <summary>
    /// Throws instead of logging, because it runs mid-game where an episode cannot simply be
    /// skipped.
    /// </summary>
    private void ValidateScriptSettingsForAnalyzePossibleMovements()
    {
        if (settings == null)
            throw new UnityException("Отсутствует ссылка на класс с настройками скрипта!");

        if (settings.boardService == null)
            throw new UnityException("Отсутствует ссылка на скрипт, управляющий игровой доской!");

        if (settings.chessMoveValidator == null)
            throw new UnityException("Отсутствует ссылка на скрипт, проверяющий возможность совершения хода!");
    }

    /// <summary>
    /// Проверяет входные параметры скрипта.
    /// </summary>
    /// <returns>Возвращает true, если все проверки пройдены. Возвращает false, если найдены ошибки.</returns>
    private bool ValidateInputParametersToThisScript()
    {
        // Checks run in order and only the first missing reference is reported. The visual
        // manager, the moves presenter and the hints are not required because every use of them is
        // guarded.
        if (settings == null)
        {
            print("Отсутствует структура с настройками эпизода!");
            return false;
        }

        if (settings.boardService == null)
        {
            print("Отсутствует ссылка на скрипт, управляющий игровой доской!");
            return false;
        }

        if (settings.boardObjectsService == null)
        {
            print("Отсутствует ссылка на скрипт, управляющий игровыми объектами на доске!");
            return false;
        }

        if (settings.movePiecesService == null)
        {
            print("Отсутствует ссылка на скрипт, управляющий перемещением фигур на доске!");
            return false;
        }

        if (settings.chessMoveValidator == null)
        {
            print("Отсутствует ссылка на скрипт, проверяющий возможность совершения хода!");
            return false;
        }

        if (settings.pieceMovementsCounter == null)
        {
            print("Отсутствует ссылка на скрипт, управляющий подсчетом совершенных всеми фигурами ходов игрока!");
            return false;
        }

        if (settings.boardSetupScript == null)
        {
            print("Отсутствует ссылка на скрипт с настройками доски!");
            return false;
        }

        return true;
    }
}
