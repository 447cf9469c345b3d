/*
 * Checks, before board objects are created, that the square grid and the prefab and position
 * settings are usable. It prints a message and returns false at the first problem found. Each
 * boardObjectsPositions entry pairs a square with a prefab index, like "e2|3": a file a to h and a
 * rank 1 to 8, then a '|', then an index into boardObjectsPrefabs.
 */
using UnityEngine;

public class board_2D_setup_script : MonoBehaviour {

  public GameObject[] boardObjectsPrefabs;

  public string[] boardObjectsPositions;

  public GameObject parentGameObjectForCreatedGameObjects;

  public bool ValidateInputParameters (
    GameObject[,] squares
    ) 
  {
    
    if (squares == null) {
      print("Не созданы квадраты игровой доски (squares = null)!");
      return false;
    }

    // foreach over a two-dimensional array visits every cell, so a single missing square or
    // board_2D_square script fails the whole grid.
    foreach (var square in squares) {
      if (
        square == null || 
        square.GetComponent<board_2D_square>() == null
        ) {
        print("Не создан квадрат игровой доски (square = null) " +
        "или у квадрата игровой доски отсутствует скрипт board_2D_square!");
        return false;
      }
    }


    if (boardObjectsPrefabs == null 
    || boardObjectsPositions == null) {
      print("Отсутствуют настройки для создаваемых и размещаемых " +
      "на доске игровых объектов(одна или несколько из коллекций " +
      "boardObjectsPrefabs и boardObjectsPositions равна null)!");
      return false;
    }

    if (boardObjectsPrefabs.Length < 1) {
      print("Массив boardObjectsPrefabs не должен быть пуст!");
      return false;
    }

    foreach (var boardObjectPrefab in boardObjectsPrefabs) {
      if (boardObjectPrefab == null) {
        print(
          "Один из элементов массива boardObjectsPrefabs равен null!");
        return false;
      }
    }

    //Теперь проверим по той же технологии массив boardObjectsPositions
    foreach (var boardObjectPosition in boardObjectsPositions) {
      // Example: "e4|1" splits into "e4" and "1". "e4" alone gives one part and "e4|1|2" gives
      // three, and both are rejected below.
      var positionAndBoardObject = boardObjectPosition.Split('|');
      uint j;

      if (positionAndBoardObject.Length != 2 || 
      positionAndBoardObject[0].Length != 2      || 
      positionAndBoardObject[0][1] < '1'      || 
      positionAndBoardObject[0][1] > '8'      || 
      positionAndBoardObject[0][0] < 'a'      || 
      positionAndBoardObject[0][0] > 'h'      || 
      !uint.TryParse(positionAndBoardObject[1], out j)) {

        //case 1,2,4 check (format of position)
        print("Неверный формат позиции игрового объекта!");
        return false;
      }

      // This line is reached only when every test above was false, so TryParse has run and set j.
      // With 2 prefabs, "e4|1" passes and "e4|2" fails.
      if (j >= boardObjectsPrefabs.Length) {
        //case 3 check (index of prefab array)
        print("Неверный формат позиции игрового объекта!");
        return false;
      }
    }

    return true;
  }

};
