using System.Collections.Generic;
using UnityEngine;

public class chess_move_validator : MonoBehaviour {

  [SerializeField]
  private board_2D_service boardService;

  [SerializeField]
  private bool debugPrints;

  /// <summary>
  /// Move rules per piece type, filled in Awake. isValid throws for any type missing from this map.
  /// </summary>
  private Dictionary<chess_piece.Types, abstract_piece_move> moves = 
    new Dictionary<chess_piece.Types, abstract_piece_move>();

  //другие методы этого класса
  //===========================================================================
  //
  //Метод возвращает массив всех фигур, на которые может напасть фигура,
  //переданная в качестве параметра
  public List<chess_piece> GetPotentialTargetsForChessPiece(
   chess_piece chessPiece
  ) {

    //А теперь перебираем все клетки игровой доски
    if (boardService == null || boardService.GetBoardObjects() == null) {
      throw new UnityException(
        "Не указана ссылка на скрипт, управляющий 2D " +
        "игровой доской или этот скрипт настроен некорректно!");
    }

    if (chessPiece == null || chessPiece.IsChessPiece() == false) {
      throw new UnityException("Отсутствует ссылка на скрипт chess_piece " +
        "шахматной фигуры, для которой осуществляется поиск потенциальных " +
        "целей, или этот скрипт принадлежит игровому объекту, не являющемуся " +
        "шахматной фигурой!");
    }

    var ret = new List<chess_piece>();
    var chessPiecePosInChessNotation = boardService
      .GetBoardObjectPositionInChessNotation(chessPiece.gameObject);

    // A piece that is not on the board has no targets. The result is empty rather than an
    // exception.
    if (chessPiecePosInChessNotation == string.Empty) {
      return ret;
    }

    //Объявляем и инициализируем объект, хранящий в себе позицию переданной фигуры
    var chessPiecePos = new board_2D_position(chessPiecePosInChessNotation);

    //  А теперь исследуем все возможные целевые клетки относительно позиции
    //  текущей шахматной фигуры
    //-------------------------------------------------------------
    //  Объявляем и инициализируем список с клетками, в которых все 
    //  находится хоть какая-нибудь фигура
    List<GameObject> squires = boardService.GetBoardObjectsAsList();
    // Every board object must carry chess_piece and sit on the board, or the method throws.
    foreach (var sq in squires) {
      //для каждой фигуры каждой клетк
      chess_piece cp = sq.GetComponent<chess_piece>();
      if (cp == null) {
        throw new UnityException("У одного из игровых объектов в массиве " +
          "всех игровых объектов на доске отсутствует скрипт chess_piece!");
      }
      var positionInChessNotation = boardService
        .GetBoardObjectPositionInChessNotation(cp.gameObject);

      if (positionInChessNotation == string.Empty) {
        throw new UnityException("Один из игровых объектов в массиве " +
          "всех игровых объектов на доске не находится на этой доске!");
      }

      //Объявляем и инициализируем объект, хранящий в себе позицию фигуры
      var target = new board_2D_position(positionInChessNotation);

      //А теперь определим, как пойдет фигура от исходной клетки, сможет ли она попасть в целевую
      if (isValid(chessPiecePos, target)) {
        //не будем проверять на занятость
        ret.Add(cp);
      }
    }

    return ret;
  }

  //============================================================================
  //
  //              А теперь реализуем метод, возвращающий список возможных
  //              целей для фигуры в указанной клетке в шахматной нотации
  //
  public List<string> GetPossibleMoves (board_2D_position from) {
    var l = new List<string>();

    // Unlike the analysers, this uses the board service's own width and height instead of a fixed
    // 8.
    for (uint x = 0; x < boardService.Width; x++) {
      for (var y = 0u; y < boardService.Height; y++) {
        var target = new board_2D_position(x, y);
        if (isValid(from, target)) {
          l.Add(target.PosInChessNotation);
        }
      }
    }

    return l;
  }

  /// <summary>
  /// Runs in Awake so the rules are registered before other objects call isValid from Start or
  /// later. Only the king's rule gets a back reference to this validator. Obstacles and targets
  /// never move.
  /// </summary>
  void Awake () {
    SetPieceMove(chess_piece.Types.Bishop, new bishop_move());
    SetPieceMove(chess_piece.Types.King, new king_move{
      MoveValidator = this
    });
    SetPieceMove(chess_piece.Types.Knight, new knight_move());
    SetPieceMove(chess_piece.Types.Pawn, new pawn_move());
    SetPieceMove(chess_piece.Types.Queen, new queen_move());
    SetPieceMove(chess_piece.Types.Rook, new rook_move());
    SetPieceMove(chess_piece.Types.Obstacle, new no_move());
    SetPieceMove(chess_piece.Types.Target, new no_move());
  }


  //============================================================================
  //
  //  А теперь реализуем метод, проверяющий, может ли фигура целиком
  //  пройти между target и source
  //
  //  Для этого приходиться проходить между target и source по всем
  //  клеткам, которые лежат по одной прямой. target и source по-прежнему
  //  параметры.
  public bool isValid( board_2D_position from, board_2D_position to ) {
    //if not enabled - ignore validation (debug mode)
    if (!enabled)
      return true;

    // Staying in place is never a move.
    if (from == to) {
      return false;
    }

    //Получаем шахматную фигуру в игровой клетке from
    chess_piece chessPiece= boardService.GetChessPieceAt(from);
    if (chessPiece == null) {
      //В клетке отсуствует фигура
      return false;
    }

    //А теперь определим, как пойдет фигура от исходной 
    //клетки, сможет ли она попасть в целевую
    var pieceMove = GetPieceMove(chessPiece.type);
    // Order matters: the piece's geometry is checked first, then the target occupant, then the
    // squares in between.
    if (pieceMove.isTargetPositionValid(from, to, chessPiece)) {
      if (debugPrints) {
        print (
          "from " + from + " to " 
          + to + " for " + chessPiece.type + " is valid");
      }

      var chessPieceAtTarget = boardService.GetChessPieceAt(to);
      // Capturing one's own colour, or any Obstacle, is refused. Enemy pieces and Target pieces
      // can be taken.
      if (chessPieceAtTarget != null) {
        if (chessPieceAtTarget.color == chessPiece.color  ||
          chessPieceAtTarget.type == chess_piece.Types.Obstacle) {
          if (debugPrints) {
            print (
              "попытка срубить фигуру своего цвета"
            );                    
          }
          return false;
        }
      }

      return isPathClear(from, to, chessPiece, pieceMove);
    }

    if (debugPrints) {
      print ("from " + from + " to " 
        + to + " for " + chessPiece.type + " is invalid");
    }

    return false;
  }

  /// <summary>
  /// Returns true on the first valid target found. An empty square never has moves.
  /// </summary>
  public bool isThereValidMoves(board_2D_position position) {
    GameObject[,] squares = boardService.GetSquares();

    var chessPiece = boardService.GetChessPieceAt(position);
    if(chessPiece == null) {
      return false;
    }

    for (uint i = 0; i < squares.GetLength(0); i++) {
      // Both loops use dimension 0, so this assumes a square board.
      for (uint j = 0; j < squares.GetLength(0); j++) {
        bool isValidMove = isValid(position, 
          new board_2D_position(i, j));
        if(isValidMove) {
          return true;
        }
      }
    }

    return false;
  }

  private abstract_piece_move GetPieceMove(chess_piece.Types pieceType) {
    abstract_piece_move move;
    if (moves.TryGetValue(pieceType, out move)) {
      return move;
    }

    throw new UnityException("не найден abstract_piece_move для " + pieceType);
  }

  /// <summary>
  /// Blocked if any intermediate square is occupied, whatever its colour. A null list means there
  /// are no squares in between, as with a knight or a one-step move.
  /// </summary>
  private bool isPathClear(
  board_2D_position from, board_2D_position to, chess_piece chessPiece, 
    abstract_piece_move pieceMove) 
    {

    //Получаем список плиток, лежащих по одной прямой между from и to
    List<board_2D_position> positions = pieceMove
      .getIntermediatePositions(from, to, chessPiece);

    if (positions != null) {
      foreach (board_2D_position position in positions) {
        if (boardService.GetChessPieceAt(position) != null) {
          if (debugPrints) {
            print (
                "путь от " + from + " к " + to 
                + " для " + chessPiece.type + " занят на " + position);
          }
          //found element
          return false;
        }
      }
    }

    //не найдено элементов на траектории движения шахматной фигуры
    return true;
  }

  /// <summary>
  /// A later call for the same type replaces the earlier rule. A move that already has its own
  /// boardService keeps it.
  /// </summary>
  public void SetPieceMove(chess_piece.Types pieceType, abstract_piece_move move){
    moves[pieceType] = move;
    if (move.boardService == null) {
      move.boardService = boardService;
    }
  }
}
