using UnityEngine;

public class board_2D_script : MonoBehaviour {

  public Vector2 boardPosition;
  public Vector2 paddings;
  public bool revertSquaresPrefabsPerRow;
  public GameObject[] squaresPrefabs;
  public GameObject parentGameObjectForCreatedSquares;
  public int horizontalSquaresAmount = 8;
  public int verticalSquaresAmount = 8;

  public bool ValidateInputParameters () {
  
  	// Board dimensions must be at least 1x1. Padding and prefab checks follow only after this
  	// passes.
  	if (horizontalSquaresAmount < 1 || 
    	verticalSquaresAmount < 1) {
      print(
      	"Значения horizontalSquaresAmount и verticalSquaresAmount должны быть больше 0!");
      return false;
    }

    if (paddings.x < 0 || paddings.y < 0) {
      print(
      	"Отступы между клетками (paddings) не должны быть меньше 0!");
      return false;
    }

    if (squaresPrefabs == null || squaresPrefabs.Length < 1) {
      print("Массив squaresPrefabs не должен быть пуст!");
      return false;
    }

    //А теперь проверим, что для объектов в коллекции squaresPrefabs 
    //определены вспомогательные спрайты, которые будут использованы 
    //для определения оптимальных размеров игровой доски
    foreach (var squarePrefabGameObject in squaresPrefabs) {
      // A null array element fails validation the same way as a missing sprite.
      var squarePrefab = squarePrefabGameObject == null ? null : squarePrefabGameObject.GetComponent<SpriteRenderer>();
      if (squarePrefab == null 
      || squarePrefab.sprite == null) {

        print("В коллекции squaresPrefabs отсутствуют спрайты у " +
        "игровых объектов!");

        return false;
      }
    }

    return true;

  }
  
};
