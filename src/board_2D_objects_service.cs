/*
 * Places, removes and animates game objects on board squares, keeping three things in step: the
 * object's transform, the square's board_2D_square.locked flag and the boardService object array.
 * A move updates the array and the locks immediately, then hands the animation to an
 * object_movement_script, or to a knight_movement_script for knights. A one-shot
 * MoveCompletedHandler runs when that animation ends: it records the move, raises MoveCompleted,
 * destroys any captured piece and clears the moving flag. MoveStarted is raised right after the
 * animation is started, so for one move it comes before MoveCompleted.
 */
using UnityEngine;
using System;

public class board_2D_objects_service : MonoBehaviour
{
    /// <summary>
    /// True from the moment a move animation is started until its completion callback runs;
    /// IsChessPieceMoving reads it.
    /// </summary>
    private bool chessPieceMoving = false;

    public board_2D_service boardService;
    public float moveDuration = 0.5f;

    /// <summary>
    /// Each event starts with an empty handler, so raising it with no subscribers does not throw on
    /// a null delegate.
    /// </summary>
    public event EventHandler<MoveEventArgs> MoveStarted = new EventHandler<MoveEventArgs>((s, e) => { });
    public event EventHandler<MoveEventArgs> MoveCompleted = new EventHandler<MoveEventArgs>((s, e) => { });
    public event EventHandler<MoveEventArgs> PieceCaptured = new EventHandler<MoveEventArgs>((s, e) => { });

    public class MoveEventArgs : EventArgs
    {
        public MoveEventArgs(board_2D_position from, board_2D_position to)
        {
            this.From = from;

            this.To = to;
        }

        public board_2D_position From { get; private set; }

        public board_2D_position To { get; private set; }

        /// <summary>
        /// Set only by CapturePiece, just before PieceCaptured is raised; it stays null when
        /// nothing is taken.
        /// </summary>
        public GameObject CapturedPiece { get; internal set; }
    }

    /// <summary>
    /// One-shot adapter that detaches itself from the movement script on the first completion, so a
    /// later move on the same script does not re-run this move's action.
    /// </summary>
    private class MoveCompletedHandler
    {
        private Action<GameObject> additionalAction;

        private board_2D_position from;
        private board_2D_position to;

        private object_movement_script senderScript;

        public MoveCompletedHandler(object_movement_script senderScript, board_2D_position from = null, board_2D_position to = null, Action<GameObject> additionalAction = null)
        {
            this.from = from;
            this.to = to;

            this.senderScript = senderScript;
            this.additionalAction = additionalAction;
        }

        public void HandleMoveCompleted(object sender, EventArgs e)
        {
            senderScript.MoveCompleted -= HandleMoveCompleted;

            if(additionalAction != null)
            {
                // The sender goes through an as-cast, so the action receives null if the movement
                // script raises the event with anything other than a GameObject.
                additionalAction(sender as GameObject);
            }
        }
    }

    // Размещает объект на квадрате по номеру при указании родительского объекта размещает объект внутри него, если его не указывать, то объект устанавливается в координату Z - 1 - чтобы объект не перекрывался квадратом при отрисовке
    public void AddGameObjectOnSquare(GameObject gameObject, string position, GameObject parentGameObjectForMovedObject)
    {
        // A missing boardService, a null object or a malformed position aborts with a printed
        // message, and nothing is placed.
        if (!ValidateInputParameters() || gameObject == null || !BoardCoordinatesConverter.ValidatePositionInChessNotation(position))
        {
            print("Проверка входных параметров для метода " + "AddGameObjectOnSquare()" + " провалена! Размещение игрового объекта в клетке доски прервано!");

            return;
        }

        var square = boardService.GetSquareByPositionInChessNotation(position);

        if (square == null)
        {
            print("Отсутствует клетка в указанной позиции! " + "Размещение" + " на ней объекта прервано!");

            return;
        }

        var transform = gameObject.transform;

        var squareTransform = square.transform;

        var squareScript = square.GetComponent<board_2D_square>();

        if (squareScript == null)
        {
            print("У клетки, на которую перемещается объект, отсутствует скрипт " + "board_2D_square" + ". " + "Размещение" + " на ней объекта прервано!");

            return;
        }

        if (squareScript.locked)
        {
            print("Клетка, на которую перемещается объект, заблокирована. Размещение на ней объекта прервано!");

            return;
        }

        if (boardService.GetBoardObjectByPositionInChessNotation(position) != null)
        {
            print("На клетке, на которую перемещается объект, уже находится другой объект! Размещение в этой клетке объекта прервано!");

            return;
        }

        // Without a parent the object sits one unit below the square's Z so the square does not
        // cover it; with a parent, Z is set to 0 before the object is reparented.
        transform.position = new Vector3(squareTransform.position.x, squareTransform.position.y, parentGameObjectForMovedObject == null ? squareTransform.position.z - 1 : 0);

        transform.rotation = Quaternion.identity;

        if (parentGameObjectForMovedObject != null)
        {
            TransformService.MoveGameObjectIntoAnotherAsChildPlusParentOffset(transform.gameObject, parentGameObjectForMovedObject, false);
        }

        // All checks have passed by this point, so a failed call never leaves a locked square or a
        // stale array entry.
        squareScript.locked = true;

        var parsedPositions = BoardCoordinatesConverter.ConvertToXYFormat(position);

        var boardObjects = boardService.GetBoardObjects();

        // The converter's result is used as [x, y], the first and second index of the board array.
        boardObjects[parsedPositions[0], parsedPositions[1]] = gameObject;
    }

    // Убирает объект с клетки доски и снимает с клетки блокировку, при необходимости уничтожает объект
    public void RemoveGameObjectFromSquare(string position, bool destroy = true)
    {
        if (!ValidateInputParameters() || !BoardCoordinatesConverter.ValidatePositionInChessNotation(position))
        {
            print("Проверка входных параметров для метода RemoveGameObjectFromSquare() провалена! Удаление игрового объекта прервано!");

            return;
        }

        var boardObject = boardService.GetBoardObjectByPositionInChessNotation(position);

        if (boardObject != null)
        {
            // Unity's Destroy takes effect at the end of the frame; the array slot and the lock
            // are cleared right away either way.
            if (destroy)
            {
                Destroy(boardObject);
            }

            var square = boardService.GetSquareByPositionInChessNotation(position);

            var boardPosition = new board_2D_position(position);

            boardService.GetBoardObjects()[boardPosition.X, boardPosition.Y] = null;

            // The array slot is already cleared here, so a missing square only leaves its lock
            // untouched.
            if (square == null)
            {
                print("В указанной позиции отсутствует квадрат доски! Невозможно изменить для него состояние блокировки!");

                return;
            }

            var squareScript = square.GetComponent<board_2D_square>();

            if (squareScript != null)
            {
                squareScript.locked = false;
            }
            else
            {
                print("У квадрата доски в указанных координатах отсутствует скрипт board_2D_sqyare! Невозможно изменить для него состояние блокировки!");
            }
        }
    }

    // Перемещает объект на клетке доски по позиции с учетом правил перемещения фигур  и вызывает триггер ,события начала перемещения и события конца перемещения
    public void MoveObjectFromSquareToSquare(string currentPosition, string targetPosition)
    {
        if (!BoardCoordinatesConverter.ValidatePositionInChessNotation(currentPosition) || !BoardCoordinatesConverter.ValidatePositionInChessNotation(targetPosition) || !ValidateInputParameters())
        {
            print("Некорректные входные параметры в методе MoveObjectFromSquareToSquare()! Перемещение объекта прервано");

            return;
        }

        var pieceToBeMoved = boardService.GetBoardObjectByPositionInChessNotation(currentPosition);

        if(pieceToBeMoved == null)
        {
            return;
        }

        var targetSquare = boardService.GetSquareByPositionInChessNotation(targetPosition);

        var currentSquare = boardService.GetSquareByPositionInChessNotation(currentPosition);

        if (targetSquare == null)
        {
            print("В указанной для перемещения позиции отсутствует клетка! " + "Перемещение объекта" + " прервано!");

            return;
        }

        if (currentSquare == null)
        {
            print("В исходной позиции отсутствует клетка! " + "Перемещение объекта" + " прервано!");

            return;
        }

        var targetSquareScript = targetSquare.GetComponent<board_2D_square>();

        var currentSquareScript = currentSquare.GetComponent<board_2D_square>();

        if (targetSquareScript == null || currentSquareScript == null)
        {
            print("У целевого или исходного квадрата доски отсутствует скрипт board_2D_script! Перемещение прервано!");

            return;
        }

        bool isKnight = false;

        // Only a chess_piece of type Knight takes the two-leg path; objects without chess_piece
        // move like any other piece.
        var pieceComponent = pieceToBeMoved.GetComponent<chess_piece>();

        if(pieceComponent != null && pieceComponent.type == chess_piece.Types.Knight)
        {
            isKnight = true;
        }

        object_movement_script movementScript;

        if (isKnight)
        {
            movementScript = pieceToBeMoved.AddComponentIfAbsent<knight_movement_script>();
        }
        else
        {
            movementScript = pieceToBeMoved.AddComponentIfAbsent<object_movement_script>();
        }

        // The duration is applied on every move, so a change to moveDuration here also reaches
        // scripts already on the piece.
        movementScript.moveDuration = moveDuration;

        // Locks and the object array change before the animation starts, so queries made during
        // the animation already see the piece on its target.
        currentSquareScript.locked = false;

        targetSquareScript.locked = true;

        MoveInformation moveInformation = new MoveInformation();

        moveInformation.initialize(boardService, new board_2D_position(currentPosition), new board_2D_position(targetPosition));

        var parsedTargetPosition = BoardCoordinatesConverter.ConvertToXYFormat(targetPosition);

        var parsedCurrentPosition = BoardCoordinatesConverter.ConvertToXYFormat(currentPosition);

        var boardObjects = boardService.GetBoardObjects();

        // Read before the target slot is overwritten; otherwise a normal capture on the target
        // square would fetch the moving piece itself.
        var pieceToCapture = boardObjects[moveInformation.capturedPosition.X, moveInformation.capturedPosition.Y];

        boardObjects[parsedTargetPosition[0], parsedTargetPosition[1]] = pieceToBeMoved;

        boardObjects[parsedCurrentPosition[0], parsedCurrentPosition[1]] = null;

        // En passant takes a pawn beside the target: its slot is cleared and its square unlocked too.
        if (moveInformation.capturedPosition != moveInformation.to)
        {
            boardObjects[moveInformation.capturedPosition.X, moveInformation.capturedPosition.Y] = null;
            boardService.GetSquare(moveInformation.capturedPosition.X, moveInformation.capturedPosition.Y).GetComponent<board_2D_square>().locked = false;
        }

        var moveEventArgs = new MoveEventArgs(new board_2D_position(currentPosition), new board_2D_position(targetPosition));

        // The completion action records the move, raises MoveCompleted, then raises PieceCaptured
        // and destroys the taken piece, so the captured piece stays on screen until the mover
        // arrives.
        var handler = new MoveCompletedHandler(movementScript, new board_2D_position(currentPosition), new board_2D_position(targetPosition), (sender) =>
        {
            boardService.UpdateLastMoveInformation(moveInformation);

            MoveCompleted(sender, moveEventArgs);

            CapturePiece(pieceToCapture, moveEventArgs);

            chessPieceMoving = false;
        });

        movementScript.MoveCompleted += handler.HandleMoveCompleted;

        chessPieceMoving = true;

        if (isKnight)
        {
            // Конь при такой позиции перемещится сначала на +2
            var newKnightTargetPos = new board_2D_position(targetPosition);

            var newKnightPreTargetPos = new board_2D_position(currentPosition);

            // Разница между текущей и целевой позицией
            var deltaX = (int)(newKnightTargetPos.X - newKnightPreTargetPos.X);

            var deltaY = (int)(newKnightTargetPos.Y - newKnightPreTargetPos.Y);

            // Any displacement that is not an L shape is animated as a single straight leg to the
            // target.
            if ((Math.Abs(deltaX) == 2 && Math.Abs(deltaY) == 1) || (Math.Abs(deltaX) == 1 && Math.Abs(deltaY) == 2))
            {
                board_2D_position intermediatePos;

                // The first leg covers the two-square axis. From (1,0) to (2,2), deltaX is 1 and
                // deltaY is 2, so the corner is (1,2); from (1,0) to (3,1) the corner is (3,0).
                if(Math.Abs(deltaX) > Math.Abs(deltaY))
                {
                    intermediatePos = new board_2D_position((uint)(newKnightPreTargetPos.X + 2 * Math.Sign(deltaX)), newKnightPreTargetPos.Y);
                }
                else
                {
                    intermediatePos = new board_2D_position(newKnightPreTargetPos.X, (uint)(newKnightPreTargetPos.Y + 2 * Math.Sign(deltaY)));
                }

                var path = new Vector2[] {boardService.GetSquareByPositionInChessNotation(intermediatePos.PosInChessNotation).transform.position,
                    targetSquare.transform.position };

                (movementScript as knight_movement_script).MoveToPositions(path);
            }
            else
            {
                (movementScript as knight_movement_script).MoveToPositions(new Vector2[]{ targetSquare.transform.position });
            }
        }
        else
        {
            movementScript.MoveToPosition(targetSquare.transform.position);
        }

        // Raised after the animation has been started, with the moving piece as sender.
        MoveStarted(pieceToBeMoved, moveEventArgs);
    }

    //  Перемещает объект на клетке доски по позиции на новую клетку по позиции, которая указана в параметрах метода
    public void MoveObjectOutsideBoard(board_2D_position currentPosition, int newX, int newY)
    {
        // Узнаём размер одного поля
        var a1GameObject = boardService.GetSquare(0, 0);
        var b1GameObject = boardService.GetSquare(1, 1);
        // Squares (0,0) and (1,1) are one step apart on both axes, so their world-space difference
        // gives the width and height of one square.
        var offset = new Vector2(b1GameObject.transform.position.x - a1GameObject.transform.position.x, b1GameObject.transform.position.y - a1GameObject.transform.position.y);

        var pieceToBeMoved = boardService.GetBoardObjectByPositionInChessNotation(currentPosition.PosInChessNotation);

        if (pieceToBeMoved == null)
        {
            throw new Exception("Нет объекта на " + currentPosition);
        }

        // Casting X to long keeps newX - X signed. A piece at X 7 sent to newX 9 moves two square
        // widths to the right, and negative or off-board targets are allowed.
        var newPosition = (Vector2)pieceToBeMoved.transform.position + new Vector2((newX - (long)currentPosition.X) * offset.x, (newY - (long)currentPosition.Y) * offset.y);

        // The piece leaves the board array and its square is unlocked, without being destroyed,
        // before it animates away.
        RemoveGameObjectFromSquare(currentPosition.PosInChessNotation, false);

        var movementScript = pieceToBeMoved.GetComponent<object_movement_script>();

        // A knight_movement_script already on the piece is found here because it is an
        // object_movement_script; moveDuration is set only when the script is added here.
        if (movementScript == null)
        {
            pieceToBeMoved.AddComponent<object_movement_script>();

            movementScript = pieceToBeMoved.GetComponent<object_movement_script>();

            movementScript.moveDuration = moveDuration;
        }

        Action<GameObject> onMoveCompleted = (sender) =>
        {
            // Both events carry null arguments on this path, so handlers must cope with a null
            // MoveEventArgs.
            MoveCompleted(sender, null);

            chessPieceMoving = false;
        };

        var handler = new MoveCompletedHandler(movementScript, null, null, onMoveCompleted);

        movementScript.MoveCompleted += handler.HandleMoveCompleted;

        chessPieceMoving = true;

        movementScript.MoveToPosition(newPosition);

        MoveStarted(pieceToBeMoved, null);
    }

    // Производит захват фигуры
    private void CapturePiece(GameObject piece, MoveEventArgs moveEventArgs)
    {
        if (piece != null)
        {
            moveEventArgs.CapturedPiece = piece;

            // PieceCaptured is raised before Destroy, so handlers can still read the piece and the
            // CapturedPiece set just above.
            PieceCaptured(piece, moveEventArgs);

            Destroy(piece);
        }
    }

    // Метод для сранения работы текущих скриптов, проверяет не равен ли initialied переменной на null
    private bool ValidateInputParameters()
    {
        // Only boardService is checked; callers print their own failure message after this one.
        if (boardService == null)
        {
            print("Отсутствует ссылка на скрипт, управляющий игровой доской!");

            return false;
        }

        return true;
    }

    public bool IsChessPieceMoving()
    {
        return chessPieceMoving;
    }
}
