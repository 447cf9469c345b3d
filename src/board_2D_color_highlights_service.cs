using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Набор операций над способом подсветки цветом квадратов игровой доски.
/// </summary>
public class board_2D_color_highlights_service : MonoBehaviour
{
    /// <summary>
    /// Ссылка на скрипт, управляющий игровой доской.
    /// </summary>
    public board_2D_service boardService = null;

    /// <summary>
    /// Метод изменяет состояние подсветки цветом всех квадратов игровой доски.
    /// </summary>
    /// <param name="color">Цвет, который следует использовать для подсветки.</param>
    public void HighlightAllSquaresWithColor(Color color)
    {
        if (this.ValidateInputParameters()) {
            // Every public method checks for a board reference first. Without one, the call only
            // prints a message and changes nothing.
            this.ChangeColorHighlightStateForSquares(this.boardService.GetSquaresAsList(), color);
        }
    }

    /// <summary>
    /// Метод изменяет состояние подсветки цветом квадратов указанной строки игровой доски.
    /// </summary>
    /// <param name="rowID">Идентификатор строки (нулевая строка - самая верхняя; право и низ - положительные направления для осей 0X и 0Y, которые начинаются с левого верхнего угла).</param>
    /// <param name="color">Цвет, который следует использовать для подсветки.</param>
    public void HighlightRowWithColor(UInt32 rowID, Color color)
    {
        if (this.ValidateInputParameters()) {
            this.ChangeColorHighlightStateForSquares(this.boardService.GetSquaresInRow(rowID), color);
        }
    }

    /// <summary>
    /// Метод изменяет состояние подсветки цветом квадратов указанного столбца игровой доски.
    /// </summary>
    /// <param name="columnID">Идентификатор столбца (нулевой столбец - самый левый; право и низ - положительные направления для осей 0X и 0Y, которые начинаются с левого верхнего угла).</param>
    /// <param name="color">Цвет, который следует использовать для подсветки.</param>
    public void HighlightColumnWithColor(UInt32 columnID, Color color)
    {
        if (this.ValidateInputParameters()) {
            this.ChangeColorHighlightStateForSquares(this.boardService.GetSquaresInColumn(columnID), color);
        }
    }

    /// <summary>
    /// Метод изменяет состояние подсветки цветом квадратов диагонали, согласно указанным начальной и конечной позициям этой дигонали.
    /// </summary>
    /// <param name="initialPosition">Начальная позиция диагонали игровой доски (позиция задается в шахматной нотации - например "A1").</param>
    /// <param name="finalPosition">Конечная позиция диагонали игровой доски (позиция задается в шахматной нотации - например "E4").</param>
    /// <param name="color">Цвет, который следует использовать для подсветки.</param>
    public void HighlightDiagonalWithColorByPositionsInChessNotation(string initialPosition, string finalPosition, Color color)
    {
        if (this.ValidateInputParameters()) {
            this.ChangeColorHighlightStateForSquares(this.boardService.GetSquaresInDiagonalByPositionsInChessNotation(initialPosition, finalPosition), color);
        }
    }

    /// <summary>
    /// Метод изменяет состояние подсветки цветом выбранного квадрата игровой доски.
    /// </summary>
    /// <param name="columnID">Идентификатор столбца (нулевой столбец - самый левый; право и низ - положительные направления для осей 0X и 0Y, которые начинаются с левого верхнего угла).</param>
    /// <param name="rowID">Идентификатор строки (нулевая строка - самая верхняя; право и низ - положительные направления для осей 0X и 0Y, которые начинаются с левого верхнего угла).</param>
    /// <param name="color">Цвет, который следует использовать для подсветки.</param>
    public void HighlightSquareWithColor(UInt32 columnID, UInt32 rowID, Color color)
    {
        if (!this.ValidateInputParameters()) {
            return;
        }

        GameObject square = this.boardService.GetSquare(columnID, rowID);
        if (square == null) {
            print("В указанной позиции отсутствует клетка игровой доски! Клетка подсвечена цветом не будет!");
            return;
        }

        // A single square is wrapped in a list so all colouring goes through one method.
        this.ChangeColorHighlightStateForSquares(new List<GameObject>() { square }, color);
    }

    /// <summary>
    /// Метод изменяет состояние подсветки цветом клетки игровой доски в выбранной позиции.
    /// </summary>
    /// <param name="position">Позиция клетки игровой доски (позиция задается в шахматной нотации - например "A1").</param>
    /// <param name="color">Цвет, который следует использовать для подсветки.</param>
    public void HighlightSquareWithColorByPositionInChessNotation(string position, Color color)
    {
        if (!this.ValidateInputParameters()) {
            return;
        }
        if (!BoardCoordinatesConverter.ValidatePositionInChessNotation(position)) {
            print("Позиция клетки указана некорректно! Клетка подсвечена цветом не будет!");
            return;
        }

        // Conversion runs only after validation. pos[0] is the column and pos[1] is the row.
        UInt32[] pos = BoardCoordinatesConverter.ConvertToXYFormat(position);

        GameObject square = this.boardService.GetSquare(pos[0], pos[1]);
        if (square == null) {
            print("В указанной позиции отсутствует клетка игровой доски! Клетка подсвечена цветом не будет!");
            return;
        }

        this.ChangeColorHighlightStateForSquares(new List<GameObject>() { square }, color);
    }

    /// <summary>
    /// Метод изменяет состояние подсветки цветом клеток игровой доски в выбранных позициях.
    /// </summary>
    /// <param name="positions">Список позиций клеток игровой доски (позиции задаются в шахматной нотации - например "A1").</param>
    /// <param name="color">Цвет, который следует использовать для подсветки.</param>
    public void HighlightSquaresWithColorByPositionsInChessNotation(List<string> positions, Color color)
    {
        if (!this.ValidateInputParameters()) {
            return;
        }

        List<GameObject> squares = new List<GameObject>();
        UInt32[] pos;
        // Invalid positions are skipped with a message, and the remaining valid ones are still
        // highlighted.
        foreach (string position in positions) {
            if (!BoardCoordinatesConverter.ValidatePositionInChessNotation(position)) {
                print("Позиция клетки указана некорректно! Клетка подсвечена цветом не будет!");
                continue;
            }

            pos = BoardCoordinatesConverter.ConvertToXYFormat(position);
            // A valid notation outside the board has no square, so it is skipped with a message.
            GameObject square = this.boardService.GetSquare(pos[0], pos[1]);
            if (square == null) {
                print("В указанной позиции отсутствует клетка игровой доски! Клетка подсвечена цветом не будет!");
                continue;
            }
            squares.Add(square);
        }

        this.ChangeColorHighlightStateForSquares(squares, color);
    }

    /// <summary>
    /// Метод убирает подсветку цветом со всех квадратов игровой доски.
    /// </summary>
    public void RemoveColorHighlightForAllSquares()
    {
        if (this.ValidateInputParameters()) {
            // Removing a highlight means setting the colour to white, which shows the sprite's own
            // colours. Any previous tint is not kept.
            this.ChangeColorHighlightStateForSquares(this.boardService.GetSquaresAsList(), Color.white);
        }
    }

    /// <summary>
    /// Метод убирает подсветку цветом с квадратов указанной строки игровой доски.
    /// </summary>
    /// <param name="rowID">Идентификатор строки (нулевая строка - самая верхняя; право и низ - положительные направления для осей 0X и 0Y, которые начинаются с левого верхнего угла).</param>
    public void RemoveColorHighlightForRow(UInt32 rowID)
    {
        if (this.ValidateInputParameters()) {
            this.ChangeColorHighlightStateForSquares(this.boardService.GetSquaresInRow(rowID), Color.white);
        }
    }

    /// <summary>
    /// Метод убирает подсветку цветом с квадратов указанного столбца игровой доски.
    /// </summary>
    /// <param name="columnID">Идентификатор столбца (нулевой столбец - самый левый; право и низ - положительные направления для осей 0X и 0Y, которые начинаются с левого верхнего угла).</param>
    public void RemoveColorHighlightForColumn(UInt32 columnID)
    {
        if (this.ValidateInputParameters()) {
            this.ChangeColorHighlightStateForSquares(this.boardService.GetSquaresInColumn(columnID), Color.white);
        }
    }

    /// <summary>
    /// Метод убирает подсветку цветом с квадратов диагонали, согласно указанным начальной и конечной позициям этой дигонали.
    /// </summary>
    /// <param name="initialPosition">Начальная позиция диагонали игровой доски (позиция задается в шахматной нотации - например "A1").</param>
    /// <param name="finalPosition">Конечная позиция диагонали игровой доски (позиция задается в шахматной нотации - например "E4").</param>
    public void RemoveColorHighlightForDiagonalByPositionsInChessNotation(string initialPosition, string finalPosition)
    {
        if (this.ValidateInputParameters()) {
            this.ChangeColorHighlightStateForSquares(this.boardService.GetSquaresInDiagonalByPositionsInChessNotation(initialPosition, finalPosition), Color.white);
        }
    }

    /// <summary>
    /// Метод убирает подсветку цветом с выбранного квадрата игровой доски.
    /// </summary>
    /// <param name="columnID">Идентификатор столбца (нулевой столбец - самый левый; право и низ - положительные направления для осей 0X и 0Y, которые начинаются с левого верхнего угла).</param>
    /// <param name="rowID">Идентификатор строки (нулевая строка - самая верхняя; право и низ - положительные направления для осей 0X и 0Y, которые начинаются с левого верхнего угла).</param>
    public void RemoveColorHighlightForSquare(UInt32 columnID, UInt32 rowID)
    {
        if (!this.ValidateInputParameters()) {
            return;
        }

        GameObject square = this.boardService.GetSquare(columnID, rowID);
        if (square == null) {
            print("В указанной позиции отсутствует клетка игровой доски! Невозможно изменить состояние подсветки цветом для клетки!");
            return;
        }

        this.ChangeColorHighlightStateForSquares(new List<GameObject>() { square }, Color.white);
    }

    /// <summary>
    /// Метод убирает подсветку цветом с квадрата игровой доски в выбранной позиции.
    /// </summary>
    /// <param name="position">Позиция клетки игровой доски (позиция задается в шахматной нотации - например "A1").</param>
    public void RemoveColorHighlightForSquareByPositionInChessNotation(string position)
    {
        if (!this.ValidateInputParameters()) {
            return;
        }
        if (!BoardCoordinatesConverter.ValidatePositionInChessNotation(position)) {
            print("Позиция клетки указана некорректно! Невозможно изменить состояние подсветки цветом для клетки!");
            return;
        }

        UInt32[] pos = BoardCoordinatesConverter.ConvertToXYFormat(position);

        GameObject square = this.boardService.GetSquare(pos[0], pos[1]);
        if (square == null) {
            print("В указанной позиции отсутствует клетка игровой доски! Невозможно изменить состояние подсветки цветом для клетки!");
            return;
        }

        this.ChangeColorHighlightStateForSquares(new List<GameObject>() { square }, Color.white);
    }

    /// <summary>
    /// Метод убирает подсветку цветом с квадратов игровой доски в выбранных позициях.
    /// </summary>
    /// <param name="positions">Список позиций клеток игровой доски (позиции задаются в шахматной нотации - например "A1").</param>
    public void RemoveColorHighlightForSquaresByPositionsInChessNotation(List<string> positions)
    {
        if (!this.ValidateInputParameters()) {
            return;
        }

        List<GameObject> squares = new List<GameObject>();
        UInt32[] pos;
        foreach (string position in positions) {
            if (!BoardCoordinatesConverter.ValidatePositionInChessNotation(position)) {
                print("Позиция клетки указана некорректно! Невозможно изменить состояние подсветки цветом для клетки!");
                continue;
            }

            pos = BoardCoordinatesConverter.ConvertToXYFormat(position);
            // As when adding, a position without a square is skipped with a message.
            GameObject square = this.boardService.GetSquare(pos[0], pos[1]);
            if (square == null) {
                print("В указанной позиции отсутствует клетка игровой доски! Невозможно изменить состояние подсветки цветом для клетки!");
                continue;
            }
            squares.Add(square);
        }

        this.ChangeColorHighlightStateForSquares(squares, Color.white);
    }

    private void ChangeColorHighlightStateForSquares(List<GameObject> squares, Color color)
    {
        // Squares without a SpriteRenderer are skipped with a message, and the rest are still
        // coloured.
        foreach (GameObject square in squares) {
            SpriteRenderer spriteRenderer = square.GetComponent<SpriteRenderer>();
            if (spriteRenderer == null) {
                print("У квадрата доски отсутствует компонент SpriteRenderer! Квадрат не будет подсвечен цветом!");
                continue;
            }
            spriteRenderer.color = color;
        }
    }

    /// <summary>
    /// Обобщает проверку входных параметеров для данного класса в случаях, когда требуется задание полного набора входных параметров.
    /// </summary>
    private bool ValidateInputParameters()
    {
        if (this.boardService == null) {
            print("Отсутствует ссылка на скрипт, управляющий игровой доской!");
            return false;
        }
        return true;
    }
}
