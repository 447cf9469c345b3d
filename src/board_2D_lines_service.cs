using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Набор операций над разделяющими линиями между квадратами игровой доски.
/// </summary>
public class board_2D_lines_service : MonoBehaviour
{
    /// <summary>
    /// Pixels to units constant.
    /// </summary>
    private const UInt32 DEFAULT_PIXELS_TO_UNITS = 100;

    /// <summary>
    /// Ссылка на скрипт, управляющий игровой доской.
    /// </summary>
    public board_2D_service boardService = null;

    /// <summary>
    /// Ссылка на GameObject-ту, которая является предком для создаваемых линий.
    /// Если parentGameObjectForCreatedLines = null, то создаваемые линии ни к кому не будут привязываться.
    /// </summary>
    public GameObject parentGameObjectForCreatedLines = null;

    /// <summary>
    /// Метод выставляет линию между двумя горизонталями игровой доски - указанными во входных параметрах.
    /// Если ссылка parentGameObjectForCreatedLines != null, заданная линия будет присоединена к указанному GameObject-ту в качестве потомка.
    /// Положение линии выбирается таким образом, что линия закрывает собой все клетки доски на протяженности от верхней горизонтали до нижней.
    /// </summary>
    /// <param name="topRowID">Идентификатор строки (нулевая строка - самая верхняя; право и низ - положительные направления для осей 0X и 0Y, которые начинаются с левого верхнего угла), задающей верхнюю из двух смежных горизонталей для указанной линии.</param>
    /// <param name="bottomRowID">Идентификатор строки (нулевая строка - самая верхняя; право и низ - положительные направления для осей 0X и 0Y, которые начинаются с левого верхнего угла), задающей нижнюю из двух смежных горизонталей для указанной линии.</param>
    /// <param name="linePrefab">(обязательное для заполнения поле) Ссылка на prefab, хранящий изображения линии - ее текстура (прим. с прозрачными краями) и так далее.</param>
    public void AddHorizontalLine(UInt32 topRowID, UInt32 bottomRowID, GameObject linePrefab)
    {
        if (!this.ValidateInputParameters(linePrefab)) {
            return;
        }

        GameObject[] horizontalLines = this.boardService.GetHorizontalLines();
        if (horizontalLines == null) {
            print("Отсутствует коллекция горизонтальных линий (horizontalLines = null)!");
            return;
        }

        GameObject[,] outsideSquares = this.boardService.GetSquares();
        if (outsideSquares == null) {
            print("Отсутствует коллекция квадратов доски (squares)!");
            return;
        }

        // The two rows must be adjacent, with bottom equal to top + 1. Because the subtraction is
        // uint, a reversed pair wraps around to a large number and is rejected.
        if (topRowID > outsideSquares.GetLength(1) - 1 ||
            bottomRowID > outsideSquares.GetLength(1) - 1 ||
            bottomRowID - topRowID != 1) {
            print("Некорректно указаны верхняя и нижняя горизонтали для линии!");
            return;
        }

        // The line is stored under the index of the upper row, which is also the index
        // RemoveHorizontalLine uses.
        UInt32 requiredRowID = topRowID;
        List<GameObject> squaresInRow = this.boardService.GetSquaresInRow(requiredRowID);
        float resultingLineXPosition = 0;

        // A full row is needed so the summed widths cover the whole board.
        if (squaresInRow.Count != outsideSquares.GetLength(0)) {
            print("Отсутствуют некоторые квадраты доски!");
            return;
        }

        foreach (GameObject sqr in squaresInRow) {
            SpriteRenderer spriteRenderer = sqr.GetComponent<SpriteRenderer>();
            if (spriteRenderer == null || spriteRenderer.sprite == null) {
                print("У квадрата доски отсутствует компонент SpriteRenderer или у этого компонента отсутствует спрайт!");
                return;
            }
            // The row width is the sum of texture widths at 100 pixels per unit. Eight 100px
            // squares give a width of 8 units.
            resultingLineXPosition += (spriteRenderer.sprite.texture.width/(float)DEFAULT_PIXELS_TO_UNITS);
        }

        // X is the row's midpoint, measured from the first square's pivot. Y is one square-height
        // below that pivot, which is the border with the next row.
        Vector3 lineWorldPosition = new Vector3(squaresInRow[0].transform.position.x + resultingLineXPosition/2,
                                                    squaresInRow[0].transform.position.y - (squaresInRow[0].GetComponent<SpriteRenderer>().sprite.texture.height/(float)DEFAULT_PIXELS_TO_UNITS),
                                                    0);

        // уже выставленную линию не пересоздаем
        if (horizontalLines[requiredRowID] == null) {
            GameObject createdLine = Instantiate(linePrefab) as GameObject;
            createdLine.transform.position = lineWorldPosition;

            // привязывание линии к заданному GameObject-ту
            if (this.parentGameObjectForCreatedLines != null) {
                // линию нужно перемещать в local position
                TransformService.MoveGameObjectIntoAnotherAsChildPlusParentOffset(createdLine, this.parentGameObjectForCreatedLines, false);
            }

            horizontalLines[requiredRowID] = createdLine;
        }
    }

    /// <summary>
    /// Метод выставляет линию между двумя вертикалями игровой доски - указанными во входных параметрах.
    /// Если ссылка parentGameObjectForCreatedLines != null, заданная линия будет присоединена к указанному GameObject-ту в качестве потомка.
    /// Положение линии выбирается таким образом, что линия закрывает собой все клетки доски на протяженности от левой вертикали до правой.
    /// </summary>
    /// <param name="leftColumnID">Идентификатор столбца (нулевой столбец - самый левый; право и низ - положительные направления для осей 0X и 0Y, которые начинаются с левого верхнего угла), задающий левую из двух смежных вертикалей для указанной линии.</param>
    /// <param name="rightColumnID">Идентификатор столбца (нулевой столбец - самый левый; право и низ - положительные направления для осей 0X и 0Y, которые начинаются с левого верхнего угла), задающий правую из двух смежных вертикалей для указанной линии.</param>
    /// <param name="linePrefab">(обязательное для заполнения поле) Ссылка на prefab, хранящий изображения линии - ее текстура (прим. с прозрачными краями) и так далее.</param>
    public void AddVerticalLine(UInt32 leftColumnID, UInt32 rightColumnID, GameObject linePrefab)
    {
        if (!this.ValidateInputParameters(linePrefab)) {
            return;
        }

        GameObject[] verticalLines = this.boardService.GetVerticalLines();
        if (verticalLines == null) {
            print("Отсутствует коллекция вертикальных линий (verticalLines = null)!");
            return;
        }

        GameObject[,] outsideSquares = this.boardService.GetSquares();
        if (outsideSquares == null) {
            print("Отсутствует коллекция квадратов доски (squares)!");
            return;
        }

        // The columns must be adjacent, with right equal to left + 1. The uint wrap-around rejects
        // a reversed pair.
        if (leftColumnID > outsideSquares.GetLength(0) - 1 ||
            rightColumnID > outsideSquares.GetLength(0) - 1 ||
            rightColumnID - leftColumnID != 1) {
            print("Некорректно указаны левая и правая вертикали для линии!");
            return;
        }

        UInt32 requiredColumnID = leftColumnID;
        List<GameObject> squaresInColumn = this.boardService.GetSquaresInColumn(requiredColumnID);
        float resultingLineYPosition = 0;

        if (squaresInColumn.Count != outsideSquares.GetLength(1)) {
            print("Отсутствуют некоторые квадраты доски!");
            return;
        }

        foreach (GameObject sqr in squaresInColumn) {
            SpriteRenderer spriteRenderer = sqr.GetComponent<SpriteRenderer>();
            if (spriteRenderer == null || spriteRenderer.sprite == null) {
                print("У квадрата доски отсутствует компонент SpriteRenderer или у этого компонента отсутствует спрайт!");
                return;
            }
            // The column height is the sum of texture heights at 100 pixels per unit.
            resultingLineYPosition += (spriteRenderer.sprite.texture.height/(float)DEFAULT_PIXELS_TO_UNITS);
        }

        // X is one square-width right of the first square's pivot. Y is half the column height
        // below it.
        Vector3 lineWorldPosition = new Vector3(squaresInColumn[0].transform.position.x + (squaresInColumn[0].GetComponent<SpriteRenderer>().sprite.texture.width/(float)DEFAULT_PIXELS_TO_UNITS),
                                                    squaresInColumn[0].transform.position.y - resultingLineYPosition/2,
                                                    0);

        // уже выставленную линию не пересоздаем
        if (verticalLines[requiredColumnID] == null) {
            GameObject createdLine = Instantiate(linePrefab) as GameObject;
            createdLine.transform.position = lineWorldPosition;

            // привязывание линии к заданному GameObject-ту
            if (this.parentGameObjectForCreatedLines != null) {
                // линию нужно перемещать в local position
                TransformService.MoveGameObjectIntoAnotherAsChildPlusParentOffset(createdLine, this.parentGameObjectForCreatedLines, false);
            }

            verticalLines[requiredColumnID] = createdLine;
        }
    }

    /// <summary>
    /// Метод убирает линию между двумя горизонталями игровой доски - указанными во входных параметрах.
    /// Примечание: действие - необратимо, так как удаляет GameObject в котором находится вся информация о линии.
    /// </summary>
    /// <param name="topRowID">Идентификатор строки (нулевая строка - самая верхняя; право и низ - положительные направления для осей 0X и 0Y, которые начинаются с левого верхнего угла), задающей верхнюю из двух смежных горизонталей для указанной линии.</param>
    /// <param name="bottomRowID">Идентификатор строки (нулевая строка - самая верхняя; право и низ - положительные направления для осей 0X и 0Y, которые начинаются с левого верхнего угла), задающей нижнюю из двух смежных горизонталей для указанной линии.</param>
    public void RemoveHorizontalLine(UInt32 topRowID, UInt32 bottomRowID)
    {
        if (this.boardService == null) {
            print("Отсутствует ссылка на скрипт, управляющий игровой доской!");
            return;
        }

        GameObject[,] outsideSquares = this.boardService.GetSquares();
        if (outsideSquares == null) {
            print("Отсутствует коллекция квадратов доски (squares)!");
            return;
        }

        // This uses the same adjacency and bounds rules as AddHorizontalLine.
        if (topRowID > outsideSquares.GetLength(1) - 1 ||
            bottomRowID > outsideSquares.GetLength(1) - 1 ||
            bottomRowID - topRowID != 1) {
            print("Некорректно указаны верхняя и нижняя горизонтали для линии!");
            return;
        }

        // Destroy is not given a board reference, so the board still holds the destroyed object in
        // its array slot.
        Destroy(this.boardService.GetHorizontalLine(topRowID));
    }

    /// <summary>
    /// Метод убирает линию между двумя вертикалями игровой доски - указанными во входных параметрах.
    /// Примечание: действие - необратимо, так как удаляет GameObject в котором находится вся информация о линии.
    /// </summary>
    /// <param name="leftColumnID">Идентификатор столбца (нулевой столбец - самый левый; право и низ - положительные направления для осей 0X и 0Y, которые начинаются с левого верхнего угла), задающий левую из двух смежных вертикалей для указанной линии.</param>
    /// <param name="rightColumnID">Идентификатор столбца (нулевой столбец - самый левый; право и низ - положительные направления для осей 0X и 0Y, которые начинаются с левого верхнего угла), задающий правую из двух смежных вертикалей для указанной линии.</param>
    public void RemoveVerticalLine(UInt32 leftColumnID, UInt32 rightColumnID)
    {
        if (this.boardService == null) {
            print("Отсутствует ссылка на скрипт, управляющий игровой доской!");
            return;
        }

        GameObject[,] outsideSquares = this.boardService.GetSquares();
        if (outsideSquares == null) {
            print("Отсутствует коллекция квадратов доски (squares)!");
            return;
        }

        if (leftColumnID > outsideSquares.GetLength(0) - 1 ||
            rightColumnID > outsideSquares.GetLength(0) - 1 ||
            rightColumnID - leftColumnID != 1) {
            print("Некорректно указаны левая и правая вертикали для линии!");
            return;
        }

        // The same applies to the vertical line array slot.
        Destroy(this.boardService.GetVerticalLine(leftColumnID));
    }

    /// <summary>
    /// Обобщает проверку входных параметров для данного класса в случаях, когда требуется задание полного набора входных параметров.
    /// </summary>
    private bool ValidateInputParameters(GameObject linePrefab)
    {
        if (this.boardService == null) {
            print("Отсутствует ссылка на скрипт, управляющий игровой доской!");
            return false;
        }
        if (linePrefab == null) {
            print("Отсутствует prefab линии!");
            return false;
        }
        // Only prefabs with a sprite are accepted here. The line's own texture is not used when
        // placing it.
        if (linePrefab.GetComponent<SpriteRenderer>() == null || linePrefab.GetComponent<SpriteRenderer>().sprite == null) {
            print("У prefab-а линии отсутствует компонент SpriteRenderer или для этого компонента отсутствует sprite!");
            return false;
        }

        return true;
    }
}
