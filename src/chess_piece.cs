using UnityEngine;

public class chess_piece : MonoBehaviour {

  public enum Colors {
    Unknown = 0,
    Black,
    White
  };

  public enum Types {
    Unknown = 0,
    King,
    Queen,
    Bishop,
    Pawn,
    Knight,
    Rook,
    Target,
    Obstacle,
    ForbiddenTarget
  };

  public Types type = Types.King;
  public Colors color = Colors.Black;
  public bool canBeSelected = true;

  //Название триггеров, переключающих анимацию шахматной фигуры
  public const string SELECTED_TRIGGER = "Selected";
  public const string DEFAULT_TRIGGER = "Default";

  //============================================================================
  //
  //  Метод возвращает true, если фигура - одна из стандартных шахматных фигур
  //
  public bool IsChessPiece() {
    // Only the six standard pieces count. Target, Obstacle, ForbiddenTarget and Unknown do not.
    if (type == Types.King ||
    type == Types.Queen||
    type == Types.Pawn  ||
    type == Types.Bishop||
    type == Types.Knight||
    type == Types.Rook) {
      return true;
    }

    return false;
  }
  /// <summary>
  /// Only one highlight is tracked per piece. Adding another without removing the first leaves the
  /// old one orphaned in the scene.
  /// </summary>
  private GameObject highlightedSquareForSelectedChessPiece;

  //============================================================================
  //
  //  Добавить подсветку под шахматной фигурой
  //
  public void AddHighlightedSquareUnderSelectedChessPiece(
    GameObject square, 
    GameObject highlightedSquarePrefabForSelectedChessPiece,
    GameObject parentGameObjectForCreatedHighlightOfSelectedChessPiece = null
  ) {

    if (square == null) {
      throw new UnityException(
        "Игровой объект клетки доски на которой находится шахматная " +
         "фигура и поверх которой необходимо добавить подсветку равен null!");
    }

    if (highlightedSquarePrefabForSelectedChessPiece == null) {
      throw new UnityException("Отсутстствует prefab для подсветки клетки " + 
        "доски под выбранной шахматной фигурой!");
    }

    //
    //  Попытаемся провести предарительное вычисление размера клетки с помощью
    //  спрайта
    var squareSpriteRenderer = square.GetComponent<SpriteRenderer>();

    if (squareSpriteRenderer == null 
    || squareSpriteRenderer.sprite == null) {
      throw new UnityException(
        "У игрового объекта клетки доски отсутствует компонент " +
        "SpriteRenderer или у этого компонента отсутствует спрайт!");
    }

    // Captured before the highlight is created and used only for centre alignment.
    var squareBounds = squareSpriteRenderer.bounds;

    // А теперь создадим игровой объект подсветки клетки
    highlightedSquareForSelectedChessPiece = 
      Instantiate(highlightedSquarePrefabForSelectedChessPiece) as GameObject;

    //А теперь убедимся в том, что объект подсветки имеет
    //действительно - имеет
    var highlightBox = highlightedSquareForSelectedChessPiece
      .GetComponent<SpriteRenderer>();

    if (highlightBox == null || highlightBox.sprite == null) {
      throw new UnityException(
        "У созданного игрового объекта подсветки отсутствует компонент " + 
        "SpriteRenderer или у этого компонента отсутствует спрайт!");
    }

    //
    //  А теперь провести выравнивание между клеткой доски и
    //  объектом подсветка клетки так, чтобы выровнялись по центру их клетки

    Vector2 pos = squareBounds.center - highlightBox.bounds.center;
    highlightedSquareForSelectedChessPiece.transform.position += new Vector3(pos.x, pos.y, 0);

    //А теперь создадим связь между игровым объектом подсветки
    //и родительским объектом, образовав иерархию в Transform
    
    if (parentGameObjectForCreatedHighlightOfSelectedChessPiece != null) {
      TransformService
        .MoveGameObjectIntoAnotherAsChildPlusParentOffset(
          highlightedSquareForSelectedChessPiece,
          parentGameObjectForCreatedHighlightOfSelectedChessPiece,
          false
      );
    }

  }

  //============================================================================
  //
  //  Снять подсветку под шахматной фигурой
  //
  public void RemoveHighlightedSquareUnderSelectedChessPiece() {
    // Destroy on a null reference is accepted by Unity, so calling this with no highlight is
    // harmless.
    Destroy(highlightedSquareForSelectedChessPiece);
  }

  //============================================================================
  //
  //  Сменить анимацию у шахматной фигуры
  //
  public void SwitchChessPieceAnimation(string trigger) {
    Animator chessPieceAnimator = GetComponent<Animator>();
    if (chessPieceAnimator == null) {
      throw new UnityException("У объекта шахматной фигуры отсутствует " + 
        "компонент Animator!");
    }

    chessPieceAnimator.SetTrigger(trigger);
  }

  //============================================================================
  //
  //  Этап 2.1.2.4.3    Тестирование анимации (объекты, Animation и
  //                                      объекты подсветки доски)
  //
  //  А теперь убрать подсветку клетки игровой доски, если подсвеченная
  //  фигура* была уничтожена
  //
  private void OnDestroy() {
    // The highlight is a separate object. Without this it would outlive the destroyed piece.
    RemoveHighlightedSquareUnderSelectedChessPiece();
  }

  //
  //  А теперь реализуем метод, отрисовывающий квадрат вокруг
  //  шахматной фигуры
  //
  private void OnDrawGizmos() {
    Gizmos.color = Color.black;
    Gizmos.DrawWireCube(transform.position, new Vector2(1, 1));
  }
};
