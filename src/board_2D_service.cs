using System.Collections.Generic;   // Подключаем необходимую базу для работы с коллекциями
using System.Linq;                  // Подключаем поддержку LINQ

using UnityEngine;

/* Сервис, реализующий управление двумерной игровой доской, задействованной в логике игры */
public class board_2D_service : MonoBehaviour
{
    /* Двумерный массив всех клеток игровой доски */
    private GameObject[,] squares;

    /* Двумерный массив игровых объектов заполнения игровой доски */
    private GameObject[,] boardObjects;

    /* Двумерный массив спрайтов для подсветки клеток игровой доски */
    private GameObject[,] squareHighlightSprites;

    /* Массив горизонтальных линий разметки клеток игровой доски */
    private GameObject[] horizontalLines;

    /* Массив вертикальных линий разметки клеток игровой доски */
    private GameObject[] verticalLines;

    /* Информация о последнем ходе */
    private MoveInformation lastMoveInformation;

    /* Стек пар информации о ходах (совершённый ход и ход, совершённый перед ним) */
    private Stack<KeyValuePair<MoveInformation, MoveInformation>> movesStack = new Stack<KeyValuePair<MoveInformation, MoveInformation>>();


    /* Ширина доски */
    public int Width
    {
        /* Метод получения значения свойства ширины доски */
        get
        {
            // Dimension 0 of squares is the column index, so Width is the number of columns.
            // Reading it before CreateBoard has built squares throws a NullReferenceException.
            return squares.GetLength(0);
        }
    }


    /* Высота доски */
    public int Height
    {
        /* Метод получения значения свойства высоты доски */
        get
        {
            // Dimension 1 of squares is the row index, so Height is the number of rows. It has the
            // same precondition as Width.
            return squares.GetLength(1);
        }
    }


    /* Метод создания игровой доски согласно настройкам, указанным в board_2D_script скрипте: создаются клетки доски (при необходимости они делаются дочерними для указанного
       игрового объекта), а также пустые коллекции игровых объектов заполнения доски, спрайтов подсветки клеток и линий разметки

       Входным параметром является board_2D_script скрипт с настройками создаваемой доски */
    public void CreateBoard(board_2D_script boardScript)
    {
        /* Если проверка входных параметров не пройдена или равен null переданный в метод входной параметр скрипта для создания игровой доски */
        if (boardScript == null || !boardScript.ValidateInputParameters())
        {
            /* Выводим соответствующее сообщение и прерываем выполнение метода */
            print("Проверка входных параметров для скрипта создания игровой доски не пройдена или этот скрипт равен null! Создание доски прервано!"); return;
        }


        /* Очищаем имеющуюся игровую доску */
        ClearBoard();


        /* Создаём квадраты доски */
        squares = BoardsFactory.CreateBoard2D((uint)boardScript.horizontalSquaresAmount, (uint)boardScript.verticalSquaresAmount, boardScript.boardPosition, boardScript.paddings, boardScript.squaresPrefabs,boardScript.revertSquaresPrefabsPerRow);
        // The outer loop runs over rows and the inner loop over columns, but the array is always
        // indexed [column, row]. The same order is used for the chess notation of each square.
        for (uint rowID = 0; rowID < squares.GetLength(1); rowID++)     // Перебираем внешний массив: индексом является "ряд" игрового квадрата
            for (uint colID = 0; colID < squares.GetLength(0); colID++) // Перебираем внутренний массив: индексом является "столбец" игрового квадрата
            {
                /* Добавляем квадратам компонент BoardSquare (скрипт board_2D_square) */
                board_2D_square squareScript = squares[colID, rowID].AddComponent<board_2D_square>();

                /* Задаём клеткам доски их позиции в шахматной нотации */
                squareScript.position = BoardCoordinatesConverter.ConvertToChessNotation(colID, rowID);

                /* Установим свойство locked для каждой клетки игровой доски в false (клетка не заблокирована) */
                squareScript.locked = false;


                /* Если в явном виде указан игровой объект (не имеет значения null), для которого "создаваемые" клетки игровой доски нужно сделать дочерними */
                if (boardScript.parentGameObjectForCreatedSquares != null)
                    /* Делаем клетку игровой доски дочерней для переданного игрового объекта,
                       при этом применим смещение относительно нового родителя согласно его позиции в мировом пространстве */
                    TransformService.MoveGameObjectIntoAnotherAsChildPlusParentOffset(squares[colID, rowID], boardScript.parentGameObjectForCreatedSquares);
            }


        /* Если созданная коллекция клеток игровой доски (squares) равна null */
        if (squares == null)
        {
            /* Выводим соответствующее сообщение и прерываем выполнение метода */
            print("Коллекция квадратов доски (squares) равна null!"); return;
        }


        /* Создаём игровые объекты заполнения доски и задаём для них необходимые значения */
        boardObjects = new GameObject[squares.GetLength(0), squares.GetLength(1)];


        /* Создаём подсветку квадратов и задаём им необходимые значения */
        squareHighlightSprites = new GameObject[squares.GetLength(0), squares.GetLength(1)];


        /* Если количество горизонтальных квадратных клеток игровой доски - не минимальное (т.е. больше 1) */
        if (squares.GetLength(1) > 1)
            /* Создаём горизонтальные линии */
            horizontalLines = new GameObject[squares.GetLength(1) - 1];


        /* Если количество вертикальных квадратных клеток игровой доски - не минимальное (т.е. больше 1) */
        if (squares.GetLength(0) > 1)
            /* Создаём вертикальные линии */
            verticalLines = new GameObject[squares.GetLength(0) - 1];
    }


    /* Метод установки игровой доски согласно настройкам, указанным в board_2D_setup_script скрипте (под установкой игровой доски в данном случае подразумевается установка расположения фигур)

       Входным параметром является board_2D_setup_script скрипт, который проверяется с учётом коллекции квадратов доски (squares) */
    public void SetupBoard(board_2D_setup_script boardSetupScript)
    {
        /* Если проверка входных параметров не пройдена или равен null переданный в метод входной параметр скрипта для установки игровой доски */
        if (boardSetupScript == null || !boardSetupScript.ValidateInputParameters(squares))
        {
            /* Выводим соответствующее сообщение и прерываем выполнение метода */
            print("Проверка входных параметров для скрипта настройки игровой доски не пройдена или этот скрипт равен null! Настройка доски прервана!"); return;
        }


        /* Очищаем настройки расположений объектов заполнений, оставленные ранее через SetupBoard */
        ClearBoardSetup();
        
        
        /* Если созданная коллекция клеток игровой доски (squares) равна null */
        if (squares == null)
        {
            /* Выводим соответствующее сообщение и прерываем выполнение метода */
            print("Коллекция квадратов доски (squares) равна null! Настройка доски прервана!"); return;
        }

        
        /* Создаём игровые объекты заполнения доски и задаём для них необходимые значения */
        boardObjects = new GameObject[squares.GetLength(0), squares.GetLength(1)];


        /* Перебираем в цикле информации по позициям игровых объектов заполнения доски и позициям в коллекции игровых объектов заполнения доски, по которым они распологаются в boardSetupScript */
        foreach (string boardObjectPositionInCollection in boardSetupScript.boardObjectsPositions)
        {
            /* Разделяем информацию о позиции в коллекции boardObject-ов в boardSetupScript на две части и заносит полученные значения в соответсвующий массив */
            string[] boardObjectPositionInCollectionData = boardObjectPositionInCollection.Split('|');

            /* Преобразуем шахматную позицию, записанную в виде строки, в формат XY */
            uint[] chessBoardObjectPosition = BoardCoordinatesConverter.ConvertToXYFormat(boardObjectPositionInCollectionData[0]);

            /* Доходим до значений отдельных полей из соответствующих массивов */
            uint squaresCollectionColID = chessBoardObjectPosition[0];
            // Index 0 of the converted position is the column and index 1 is the row, the same
            // order used to index squares.
            uint squaresCollectionRowID = chessBoardObjectPosition[1];
            // The text after '|' is the index into boardObjectsPrefabs. For example, "e1|3" puts
            // prefab 3 on column 4, row 0. uint.Parse throws on a missing part, a negative number
            // or non-digits instead of skipping the entry.
            uint boardObjectsCollectionID = uint.Parse(boardObjectPositionInCollectionData[1]);


            /* Доходим до конкретной клетки, согласно шахматной позиции, игровой доски */
            board_2D_square square = squares[squaresCollectionColID, squaresCollectionRowID].GetComponent<board_2D_square>();
            /* Если клетка не заблокирована (если locked == false), то */
            if (!square.locked)
            {
                /* Создаём игровой объект заполнения доски */
                boardObjects[squaresCollectionColID, squaresCollectionRowID] = Instantiate(boardSetupScript.boardObjectsPrefabs[boardObjectsCollectionID]) as GameObject;

                /* Задаём игровым объектам заполнения игровой доски необходимые координаты (без родительского объекта они располагаются перед клеткой доски, иначе - с нулевой координатой z) */
                boardObjects[squaresCollectionColID, squaresCollectionRowID].transform.position = new Vector3(squares[squaresCollectionColID, squaresCollectionRowID].transform.position.x, squares[squaresCollectionColID, squaresCollectionRowID].transform.position.y, boardSetupScript.parentGameObjectForCreatedGameObjects == null ? squares[squaresCollectionColID, squaresCollectionRowID].transform.position.z - 1 : 0);


                /* Если в явном виде указан игровой объект (не имеет значения null), для которого "создаваемые" игровые объекты заполнений доски нужно сделать дочерними */
                if (boardSetupScript.parentGameObjectForCreatedGameObjects != null)
                    /* Делаем игровой объект заполнения игровой доски дочерним для переданного игрового объекта, при этом применим смещение относительно
                       нового родителя согласно его позиции в мировом пространстве */
                    TransformService.MoveGameObjectIntoAnotherAsChildPlusParentOffset(boardObjects[squaresCollectionColID, squaresCollectionRowID], boardSetupScript.parentGameObjectForCreatedGameObjects);


                /* Блокируем занятую клетку на игровой доске, что бы на неё не смогли встать другие игровые объекты */
                square.locked = true;
            }
            else
                /* Выводим соответствующее сообщение */
                print("Объект из коллекции prefab-ов с индексом " + boardObjectsCollectionID + " не добавлен на позицию " + boardObjectPositionInCollectionData[0] + ", так как эта клетка заблокирована (locked = true)");
        }
    }


    /* Метод очистки доски от всех созданных на ней игровых объектов (удаляются только игровые объекты, ссылки на которые записаны в коллекциях доски) */
    public void ClearBoard()
    {
        /* Очищаем настройки расположений объектов заполнения лоски, оставленные ранее через SetupBoard */
        ClearBoardSetup();
        /* Удаляем всю подсветку, оставленную на игровой доске */
        ClearSquareHighlightSprites();
        /* Удаляем всю разметку, оставленную на игровой доске (горизонтальные и вертикальные линии) */
        ClearBoardLines();


        /* Если созданная коллекция клеток игровой доски (squares) не равна null */
        if (squares != null)
        {
            /* Перебираем в цикле все клетки игровой доски в squares */
            foreach (GameObject square in squares)
                /* Удаляем клетку игровой доски */
                Destroy(square);
        }
    }


    /* Метод очистки установки доски: удаляются игровые объекты заполнения доски, очищается информация о ходах и разблокируются клетки игровой доски */
    public void ClearBoardSetup()
    {
        /* Если коллекция игровых объектов доски (boardObjects) не равна null */
        if (boardObjects != null)
        {
            /* Перебираем в цикле все игровые объекты в boardObjects */
            foreach (GameObject boardMember in boardObjects)
                /* Удаляем игровой объект доски */
                Destroy(boardMember);
        }


        /* Очищаем сохранённые данные о последнем ходе */
        lastMoveInformation = null;
        // The move history is dropped together with the board objects it refers to. Otherwise
        // TakeBack could put destroyed pieces back into the new setup. After this, TakeBack on the
        // empty stack throws from Stack.Pop.
        movesStack.Clear();


        /* Если созданная коллекция клеток игровой доски (squares) не равна null */
        if (squares != null)
        {
            /* Перебираем все клетки squares в цикле */
            foreach (GameObject square in squares)
            {
                /* Если очищаемый объект не равен null */
                if (square != null)
                {
                    /* Доходим до клеток игровой доски squares как до компонентов скрипта BoardSquare */
                    board_2D_square squareScript = square.GetComponent<board_2D_square>();

                    /* Если последнее не равно null */
                    if (squareScript != null)
                        /* Переводим клетки игровой доски в состояние с "разблокированным" доступом */
                        squareScript.locked = false;
                }
            }
        }
    }


    /* Метод очистки коллекции спрайтов подсветки клеток игровой доски squareHighlightSprites */
    public void ClearSquareHighlightSprites()
    {
        /* Если коллекция спрайтов подсветки клеток игровой доски squareHighlightSprites не равна null */
        if (squareHighlightSprites != null)
        {
            /* Перебираем все спрайты подсветки в squareHighlightSprites в цикле */
            foreach (GameObject squareHightlightSprite in squareHighlightSprites)
                /* Удаляем спрайт подсветки клеток игровой доски */
                Destroy(squareHightlightSprite);
        }
    }


    /* Метод очистки коллекции линий разметки игровой доски */
    public void ClearBoardLines()
    {
        /* Если коллекция горизонтальных линий horizontalLines не равна null */
        if (horizontalLines != null)
        {
            /* Перебираем все линии в horizontalLines в цикле */
            foreach (GameObject line in horizontalLines)
                /* Удаляем линию (горизонтальную) */
                Destroy(line);
        }

        /* Если коллекция вертикальных линий verticalLines не равна null */
        if (verticalLines != null)
        {
            /* Перебираем все линии в verticalLines в цикле */
            foreach (GameObject line in verticalLines)
                /* Удаляем линию (вертикальную) */
                Destroy(line);
        }
    }


    /* Получение информации о последнем совершённом ходе */
    public MoveInformation GetLastMoveInformation()
    {
        /* Возвращаем результат */
        return lastMoveInformation;
    }


    /* Обновление информации о последнем ходе */
    public void UpdateLastMoveInformation(board_2D_position from, board_2D_position to)
    {
        // A new instance is created on each update, so MoveInformation objects already stored as
        // pairs in movesStack are not overwritten.
        lastMoveInformation = new MoveInformation();
        // The board is passed in so the move data can be read from the current cells. MakeMove
        // follows the same order and fills the data before any cell changes.
        lastMoveInformation.initialize(this, from, to);
    }


    /* Обновление информации о последнем ходе */
    public void UpdateLastMoveInformation(MoveInformation moveInformation)
    {
        // TakeBack passes the move that was last before the undone one here. That value can be
        // null when the undone move was the first, which restores the "no last move" state.
        lastMoveInformation = moveInformation;
    }


    /* Очищение информации о последнем ходе */
    public void ClearLastMoveInformation()
    {
        // Only the last-move reference is cleared. movesStack is kept, so TakeBack still works
        // afterwards.
        lastMoveInformation = null;
    }


    /* Метод получения коллекции клеток игровой доски */
    public GameObject[,] GetSquares()
    {
        /* Возвращаем результат */
        return squares;
    }


    /* Метод получения коллекции клеток игровой доски как List */
    public List<GameObject> GetSquaresAsList()
    {
        /* Возвращаем результат */
        return GameObjectsFilters.GetGameObjectsFromTwoDimensionalArrayAsList(squares);
    }


    /* Метод получения клетки игровой доски squares, находящейся в указанной позиции position (по шахматной нотации - например, "a1") */
    public GameObject GetSquareByPositionInChessNotation(string position)
    {
        /* Если коллекция клеток игровой доски (squares) равна null */
        if (squares == null)
        {
            /* Выводим соответствующее сообщение и возвращаем выходной результат */
            print("Коллекция квадратов (squares) равна null!"); return null;
        }

        /* Если в метод переданна ошибочная шахматная позиция */
        if (!BoardCoordinatesConverter.ValidatePositionInChessNotation(position))
        {
            /* Выводим соответствующее сообщение и возвращаем выходной результат */
            print("Неккоректно указана позиция!"); return null;
        }


        /* Получаем координаты позиции в шахматной нотации, представляя их в формате XY */
        uint[] coords = BoardCoordinatesConverter.ConvertToXYFormat(position);


        /* Возвращаем результат */
        return squares[coords[0], coords[1]];
    }


    /* Метод получения клеток игровой доски squares, находящихся в указанных позициях positions */
    public List<GameObject> GetSquares(IEnumerable<string> positions)
    {
        /* Создаём выходной список */
        List<GameObject> squaresOnAskedPositions = new List<GameObject>();

        /* Перебираем в цикле указанные позиции */
        foreach (string position in positions)
            /* Добавляем на запрашиваемую позицию в выходном списке клетку игровой доски squares, находящуюся в указанной позиции position (по шахматной нотации - например, "a1") */
            squaresOnAskedPositions.Add(GetSquareByPositionInChessNotation(position));

        /* Возвращаем результат */
        return squaresOnAskedPositions;
    }


    /* Метод получения клетки игровой доски squares, находящейся в указанной позиции */
    public GameObject GetSquare(uint columnID, uint rowID)
    {
        /* Если коллекция клеток игровой доски (squares) равна null */
        if (squares == null)
        {
            /* Выводим соответствующее сообщение и возвращаем выходной результат */
            print("Коллекция квадратов (squares) равна null!"); return null;
        }

        /* Если в метод переданны ошибочные координаты */
        if (columnID >= squares.GetLength(0) || rowID >= squares.GetLength(1))
        {
            /* Выводим соответствующее сообщение и возвращаем выходной результат */
            print("Неккоректно указана позиция!"); return null;
        }


        /* Возвращаем результат */
        return squares[columnID, rowID];
    }


    /* Метод получения клеток игровой доски squares, находящихся в указанном ряду */
    public List<GameObject> GetSquaresInRow(uint rowID)
    {
        /* Возвращаем результат */
        return GameObjectsFilters.GetGameObjectsInRow(squares, rowID);
    }


    /* Метод получения клеток игровой доски squares, находящихся в указанной колонке */
    public List<GameObject> GetSquaresInColumn(uint columnID)
    {
        /* Возвращаем результат */
        return GameObjectsFilters.GetGameObjectsInColumn(squares, columnID);
    }


    /* Метод получения клеток игровой доски squares, находящихся в диагонали (указанные позиции в шахматной нотации - например, "a1"), указанной по двум позициям (начальной и конечной) */
    public List<GameObject> GetSquaresInDiagonalByPositionsInChessNotation(string initialPosition, string finalPosition)
    {
        /* Возвращаем результат */
        return GameObjectsFilters.GetGameObjectsInDiagonalByPositionsInChessNotation(squares, initialPosition, finalPosition);
    }


    /* Метод получения коллекции игровых объектов, расположенных на игровой доске */
    public GameObject[,] GetBoardObjects()
    {
        /* Возвращаем результат */
        return boardObjects;
    }


    /* Метод получения списка игровых объектов, расположенных на игровой доске */
    public List<GameObject> GetBoardObjectsAsList()
    {
        /* Возвращаем результат */
        return GameObjectsFilters.GetGameObjectsFromTwoDimensionalArrayAsList(boardObjects);
    }


    /* Метод получения игрового объекта, расположенного на игровой доске, согласно указанной позиции */
    public GameObject GetBoardObjectByPositionInChessNotation(string position)
    {
        /* Если коллекция игровых объектов на доске (boardObjects) равна null */
        if (boardObjects == null)
        {
            /* Выводим соответствующее сообщение и возвращаем выходной результат */
            print("Коллекция игровых объектов на доске (boardObjects) равна null!"); return null;
        }

        /* Если в метод переданна ошибочная шахматная позиция */
        if (!BoardCoordinatesConverter.ValidatePositionInChessNotation(position))
        {
            /* Выводим соответствующее сообщение и возвращаем выходной результат */
            print("Неккоректно указана позиция!"); return null;
        }


        /* Получаем координаты позиции в шахматной нотации, представляя их в формате XY */
        uint[] coords = BoardCoordinatesConverter.ConvertToXYFormat(position);


        /* Возвращаем результат */
        return boardObjects[coords[0], coords[1]];
    }


    /* Метод получения игрового объекта, расположенного на игровой доске, согласно указанной позиции */
    public GameObject GetBoardObject(uint columnID, uint rowID)
    {
        /* Если коллекция игровых объектов на доске (boardObjects) равна null */
        if (boardObjects == null)
        {
            /* Выводим соответствующее сообщение и возвращаем выходной результат */
            print("Коллекция игровых объектов на доске (boardObjects) равна null!"); return null;
        }

        /* Если в метод переданны ошибочные координаты */
        if (columnID >= boardObjects.GetLength(0) || rowID >= boardObjects.GetLength(1))
        {
            /* Выводим соответствующее сообщение и возвращаем выходной результат */
            print("Неккоректно указана позиция!"); return null;
        }


        /* Возвращаем результат */
        return boardObjects[columnID, rowID];
    }


    /* Метод получения игровых объектов, расположенных на игровой доске, согласно указанному ряду */
    public List<GameObject> GetBoardObjectsInRow(uint rowID)
    {
        /* Возвращаем результат */
        return GameObjectsFilters.GetGameObjectsInRow(boardObjects, rowID);
    }


    /* Метод получения игровых объектов, расположенных на игровой доске, согласно указанной колонке */
    public List<GameObject> GetBoardObjectsInColumn(uint columnID)
    {
        /* Возвращаем результат */
        return GameObjectsFilters.GetGameObjectsInColumn(boardObjects, columnID);
    }


    /* Метод получения игровых объектов, расположенных на игровой доске, согласно указанной диагонали (указанные позиции в шахматной нотации - например, "a1"), указанной по двум позициям (начальной и конечной) */
    public List<GameObject> GetBoardObjectsInDiagonalByPositionsInChessNotation(string initialPosition, string finalPosition)
    {
        /* Возвращаем результат */
        return GameObjectsFilters.GetGameObjectsInDiagonalByPositionsInChessNotation(boardObjects, initialPosition, finalPosition);
    }


    /* Метод получения коллекции спрайтов подсветки для клеток игровой доски squareHighlightSprites */
    public GameObject[,] GetSquareHighlightSprites()
    {
        /* Возвращаем результат */
        return squareHighlightSprites;
    }


    /* Метод получения коллекции спрайтов подсветки для клеток игровой доски squareHighlightSprites как List */
    public List<GameObject> GetSquareHighlightSpritesAsList()
    {
        /* Возвращаем результат */
        return GameObjectsFilters.GetGameObjectsFromTwoDimensionalArrayAsList(squareHighlightSprites);
    }


    /* Метод получения спрайта подсветки, находящегося в указанной позиции position (по шахматной нотации - например, "a1") */
    public GameObject GetSquareHighlightSpriteByPositionInChessNotation(string position)
    {
        /* Если коллекция спрайтов подсветки для клеток игровой доски squareHighlightSprites равна null */
        if (squareHighlightSprites == null)
        {
            /* Выводим соответствующее сообщение и возвращаем выходной результат */
            print("Коллекция спрайтов подсветки для клеток доски (squareHighlightSprites) равна null!"); return null;
        }

        /* Если в метод переданна ошибочная шахматная позиция */
        if (!BoardCoordinatesConverter.ValidatePositionInChessNotation(position))
        {
            /* Выводим соответствующее сообщение и возвращаем выходной результат */
            print("Неккоректно указана позиция!"); return null;
        }


        /* Получаем координаты позиции в шахматной нотации, представляя их в формате XY */
        uint[] coords = BoardCoordinatesConverter.ConvertToXYFormat(position);


        /* Возвращаем результат */
        return squareHighlightSprites[coords[0], coords[1]];
    }


    /* Метод получения спрайта подсветки, находящегося в указанной позиции */
    public GameObject GetSquareHighlightSprite(uint columnID, uint rowID)
    {
        /* Если коллекция спрайтов подсветки для клеток игровой доски squareHighlightSprites равна null */
        if (squareHighlightSprites == null)
        {
            /* Выводим соответствующее сообщение и возвращаем выходной результат */
            print("Коллекция спрайтов подсветки для клеток доски (squareHighlightSprites) равна null!"); return null;
        }

        /* Если в метод переданны ошибочные координаты */
        if (columnID >= squareHighlightSprites.GetLength(0) || rowID >= squareHighlightSprites.GetLength(1))
        {
            /* Выводим соответствующее сообщение и возвращаем выходной результат */
            print("Неккоректно указана позиция!"); return null;
        }


        /* Возвращаем результат */
        return squareHighlightSprites[columnID, rowID];
    }


    /* Метод получения спрайтов подсветки, находящихся в указанном ряду */
    public List<GameObject> GetSquareHighlightSpritesInRow(uint rowID)
    {
        /* Возвращаем результат */
        return GameObjectsFilters.GetGameObjectsInRow(squareHighlightSprites, rowID);
    }


    /* Метод получения спрайтов подсветки, находящихся в указанной колонке */
    public List<GameObject> GetSquareHighlightSpritesInColumn(uint columnID)
    {
        /* Возвращаем результат */
        return GameObjectsFilters.GetGameObjectsInColumn(squareHighlightSprites, columnID);
    }


    /* Метод получения спрайтов подсветки, находящихся в диагонали (указанные позиции в шахматной нотации - например, "a1"), указанной по двум позициям (начальной и конечной) */
    public List<GameObject> GetSquareHighlightSpritesInDiagonalByPositionsInChessNotation(string initialPosition, string finalPosition)
    {
        /* Возвращаем результат */
        return GameObjectsFilters.GetGameObjectsInDiagonalByPositionsInChessNotation(squareHighlightSprites, initialPosition, finalPosition);
    }


    /* Метод получения массива горизонтальных линий разметки клеток игровой доски */
    public GameObject[] GetHorizontalLines()
    {
        /* Возвращаем результат */
        return horizontalLines;
    }


    /* Метод получения коллекции горизонтальных линий разметки клеток игровой доски как List */
    public List<GameObject> GetHorizontalLinesAsList()
    {
        /* Возвращаем результат */
        return GameObjectsFilters.GetGameObjectsFromArrayAsList(horizontalLines);
    }


    /* Метод получения горизонтальной линии разметки клеток игровой доски с указанным index */
    public GameObject GetHorizontalLine(uint index)
    {
        /* Если коллекция горизонтальных линий horizontalLines равна null */
        if (horizontalLines == null)
        {
            /* Выводим соответствующее сообщение и возвращаем выходной результат */
            print("Коллекция горизонтальных линий (horizontalLines) равна null!"); return null;
        }

        /* Если в метод передан ошибочный индекс */
        if (index >= horizontalLines.Length)
        {
            /* Выводим соответствующее сообщение и возвращаем выходной результат */
            print("Неккоректно указана позиция!"); return null;
        }


        /* Возвращаем результат */
        return horizontalLines[index];
    }


    /* Метод получения массива вертикальных линий разметки клеток игровой доски */
    public GameObject[] GetVerticalLines()
    {
        /* Возвращаем результат */
        return verticalLines;
    }


    /* Метод получения коллекции вертикальных линий разметки клеток игровой доски как List */
    public List<GameObject> GetVerticalLinesAsList()
    {
        /* Возвращаем результат */
        return GameObjectsFilters.GetGameObjectsFromArrayAsList(verticalLines);
    }


    /* Метод получения вертикальной линии разметки клеток игровой доски с указанным index */
    public GameObject GetVerticalLine(uint index)
    {
        /* Если коллекция вертикальных линий verticalLines равна null */
        if (verticalLines == null)
        {
            /* Выводим соответствующее сообщение и возвращаем выходной результат */
            print("Коллекция вертикальных линий (verticalLines) равна null!"); return null;
        }

        /* Если в метод передан ошибочный индекс */
        if (index >= verticalLines.Length)
        {
            /* Выводим соответствующее сообщение и возвращаем выходной результат */
            print("Неккоректно указана позиция!"); return null;
        }


        /* Возвращаем результат */
        return verticalLines[index];
    }


    /* Метод получения объекта доски на указанной позиции */
    public GameObject GetBoardObjectAt(board_2D_position position)
    {
        // Unlike GetBoardObject, this performs no null or range check. A null position, a position
        // outside the board, or a call before SetupBoard throws instead of returning null.
        return boardObjects[position.X, position.Y];
    }


    /* Метод получения объекта фигуры на указанной позиции */
    public chess_piece GetChessPieceAt(board_2D_position position)
    {
        /* Получаем игровой объект, находящийся в указанной координате */
        GameObject piece = boardObjects[position.X, position.Y];

        /* Если на указанной позиции нет игрового объекта */
        if (piece == null)
            /* Возвращаем результат */
            return null;

        /* Возвращаем компонент фигуры игрового объекта */
        return piece.GetComponent<chess_piece>();
    }


    /* Метод получения объекта фигуры на указанной позиции */
    public chess_piece GetChessPieceAt(string position)
    {
        /* Возвращаем результат */
        return GetChessPieceAt(new board_2D_position(position));
    }


    /* Метод получения позиции в шахматной нотации фигуры на игровой доске */
    public string GetBoardObjectPositionInChessNotation(GameObject boardObject)
    {
        /* Перебераем в цикле все клетки игровой доски и рассматриваем текущую */
        for (uint rowID = 0; rowID < boardObjects.GetLength(1); rowID++)
            for (uint colID = 0; colID < boardObjects.GetLength(0); colID++)
                /* Если ссылки совпадают с текущим игровым объектом, то */
                if (boardObject == boardObjects[colID, rowID])
                {
                    /* Переводим координаты в шахматную нотацию */
                    string currentBoardObjectPositionInChessNotation = BoardCoordinatesConverter.ConvertToChessNotation(colID, rowID);

                    // The scan is row by row and returns the first cell whose reference equals the
                    // argument. A null argument matches the first empty cell, so it returns a real
                    // position rather than an empty string.
                    return currentBoardObjectPositionInChessNotation;
                }

        /* Выводим соответствующее сообщение, если такого игрового объекта не найдено */
        print("Указанный игровой объект на доске не найден!");

        /* Возвращаем результат */
        return string.Empty;
    }


    /* Метод получения позиции клетки игровой доски squares под мышкой */
    public board_2D_position GetPositionUnderMouse()
    {
        // The cast to Vector2 drops the z that ScreenToWorldPoint returns, so the depth of the
        // camera plane cannot affect the hit test below.
        Vector2 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        // The scan runs column by column and returns the first square whose bounds contain the
        // point. If squares overlap at a shared edge, the lower column and then the lower row win.
        for (uint columnID = 0; columnID < squares.GetLength(0); columnID++)
            for(uint rowID = 0; rowID < squares.GetLength(1); rowID++)
            {
                // Every cell must hold a square with a renderer here. A destroyed or missing
                // square makes the bounds access throw.
                GameObject square = squares[columnID, rowID];
                // Both bounds are built from 2D values, so their depth is zero, and the cursor
                // point also has z = 0 after the Vector2 conversion. This way only x and y decide
                // the hit, whatever the square's z or camera distance is.
                Bounds squareBounds = new Bounds((Vector2)square.renderer.bounds.center, (Vector2)square.renderer.bounds.size);
                // Bounds.Contains counts points on the edge as inside, so a click exactly on a
                // border between two squares goes to the square found first in the scan.
                if (squareBounds.Contains(worldPoint))
                    return new board_2D_position(columnID,rowID);
            }

        // Null means the cursor is outside every square. Callers must check for it before using
        // the position.
        return null;
    }


    /* Метод получения координат */
    public Vector2 GetCoordinates(int x, int y)
    {
        // The cell step is measured from square (0,0) to its diagonal neighbour (1,1), so the
        // board needs at least two columns and two rows. On a smaller board GetSquare returns null
        // and the transform access throws.
        GameObject g1 = this.GetSquare(0, 0);
        GameObject g2 = this.GetSquare(1, 1);
        // This assumes an even grid with no extra gap between cells. For example, (0,0) at (-3.5,
        // -3.5) and (1,1) at (-2.5, -2.5) give a step of (1, 1).
        Vector2 scale = new Vector2(g2.transform.position.x - g1.transform.position.x, g2.transform.position.y - g1.transform.position.y);
        // x and y are not range-checked, so values outside the board give points outside it. With
        // the step above, x = 2 and y = 3 give (-3.5 + 2, -3.5 + 3) = (-1.5, -0.5).
        Vector2 position = (Vector2)g1.transform.position + new Vector2(x * scale.x, y * scale.y);
        // Only x and y are returned. Any z offset of the squares is not carried over to the
        // caller.
        return position;
    }


    /* Метод получения соседней позициии по заданному направлению */
    public board_2D_position GetAdjoiningPosition(board_2D_position currentPosition, Directions direction, bool invert = false, int distance = 1)
    {
        /* Получаем смещение по указанному направлению */
        int_vector2 adjoiningPositionOffset = BoardCoordinatesService.GetOffsetByDirection(direction);

        /* Применяем указанное смещение по х для позиции, переданной в метод в качестве входного параметра */
        int newXPos = (int)currentPosition.X + adjoiningPositionOffset.X * distance;
        /* Применяем указанное смещение по y для позиции, переданной в метод в качестве входного параметра (если указан флаг invert, то смещение будет производиться в обратную сторону) */
        int newYPos = (int)currentPosition.Y + (invert ? -adjoiningPositionOffset.Y : adjoiningPositionOffset.Y) * distance;

        /* Если координаты новой позиции за пределами игровой доски, то */
        if (newXPos < 0 || newXPos >= squares.GetLength(0) || newYPos < 0 || newYPos >= squares.GetLength(1))
            /* Возвращаем результат */
            return null;

        /* Получаем позицию согласно смещению новых координат по x и y */
        board_2D_position adjoiningPosition = new board_2D_position((uint)newXPos, (uint)newYPos);


        /* Возвращаем результат */
        return adjoiningPosition;
    }


    /* Метод получения соседней позициии по заданному направлению */
    public string GetAdjoiningPosition(string currentPosition, Directions direction, bool invert = false, int distance = 1)
    {
        /* Получаем соседнюю позицию на игровой доске */
        board_2D_position adjoiningPosition = GetAdjoiningPosition(new board_2D_position(currentPosition), direction, invert, distance);

        /* Если полученная позиция не равна null, значит возможно получить результат */
        if (adjoiningPosition != null)
            /* Возвращаем результат */
            return adjoiningPosition.PosInChessNotation;


        /* Возвращаем результат */
        return null;
    }


    /* Метод поиска всех фигур указанного типа на доске */
    public List<ExpectedChessPiece> FindAllPieces(chess_piece.Types type)
    {
        /* Создаём выходной список */
        List<ExpectedChessPiece> pieces = new List<ExpectedChessPiece>();

        /* Получаем коллекцию игровых объектов на доске */
        GameObject[,] boardObjects = GetBoardObjects();

        /* Перебираем коллекцию игровых объектов на доске */
        for (uint column = 0; column < boardObjects.GetLength(0); column++)
            for (uint row = 0; row < boardObjects.GetLength(1); row++)
            {
                /* Рассматриваем текущий игровой объект на доске */
                GameObject boardObjectElement = boardObjects[column, row];

                /* Если рассматриваемый игровой объект на доске действительно является объектом (не равен null) */
                if (boardObjectElement != null)
                {
                    /* Доходим до компонента фигуры этого игрового объекта на доске */
                    chess_piece chessPieceComponent = boardObjectElement.GetComponent<chess_piece>();

                    /* Если такой компонент есть (то есть равен не null) и его тип указанный (тот, что совпадает входному параметру type этого метода) */
                    if (chessPieceComponent != null && chessPieceComponent.type == type)
                    {
                        /* Добавляем данные о найденной фигуре в выходной список */
                        pieces.Add(new ExpectedChessPiece(chessPieceComponent.type, chessPieceComponent.color, BoardCoordinatesConverter.ConvertToChessNotation(column, row)));
                    }
                }
            }
                
                

        /* Возвращаем результат */
        return pieces;
    }


    /* Метод получения всех найденных на игровой доске игровых объектов заполнения игровой доски (игровых объектов, содержащих фигуры на доске) указанного типа */
    public List<GameObject> FindAllPiecesObjects(chess_piece.Types type)
    {
        /* Получаем игровые объекты на игровой доске с учётом указанного типа их "в шахматах" */
        List<ExpectedChessPiece> piecesOnBoard = FindAllPieces(type);

        /* Создаём выходной список */
        List<GameObject> resultList = new List<GameObject>();

        /* Перебираем в цикле игровые объекты, расположенные на игровой доске с учётом указанного типа их "в шахматах" */
        foreach (ExpectedChessPiece piece in piecesOnBoard)
        {
            /* Добавляем в список найденные игровые объекты */
            resultList.Add(GetBoardObjectByPositionInChessNotation(piece.position));
        }

        /* Возвращаем результат */
        return resultList;
    }


    /* Метод получения первой найденной на шахматной доске фигуры указанного типа */
    public ExpectedChessPiece FindPiece(chess_piece.Types type)
    {
        /* Возвращаем результат */
        return FindAllPieces(type).FirstOrDefault();
    }


    /* Метод совершения хода (фигуры) на игровой доске */
    public void MakeMove(board_2D_position from, board_2D_position to)
    {
        /* Создаём необходимый класс для управления информацией о совершённом ходе */
        MoveInformation moveInformation = new MoveInformation();
        /* Заполняем информацию о совершённом ходе фигурой */
        moveInformation.initialize(this, from, to);

        /* Создаём пару значений - информация о совершённом ходе и информация о ходе, который был совершён перед этим ходом */
        KeyValuePair<MoveInformation, MoveInformation> movePair = new KeyValuePair<MoveInformation, MoveInformation>(moveInformation, GetLastMoveInformation());

        /* Добавляем информацию о совершённом ходе в стек */
        movesStack.Push(movePair);

        /* Физическое перемещение фигуры на доске */
        GetBoardObjects()[to.X, to.Y] = moveInformation.piece;
        /* Физическое удаление фигуры с доски */
        GetBoardObjects()[from.X, from.Y] = null;
        /* Если клетка с захватом не совпадает с клеткой для хода */
        if (moveInformation.to != moveInformation.capturedPosition)
            /* Физическое удаление захваченной фигуры с доски */
            GetBoardObjects()[moveInformation.capturedPosition.X, moveInformation.capturedPosition.Y] = null;
    }


    /* Метод получения информации о последнем ходе */
    protected MoveInformation GetLastMove()
    {
        /* Если в стеке нет связок ходов */
        if (movesStack.Count == 0)
            /* Возвращаем результат */
            return null;

        /* Возвращаем результат */
        return movesStack.Peek().Key;
    }


    /* Метод отката хода (фигуры) на игровой доске */
    public void TakeBack()
    {
        /* Получаем связку ходов (этот ход и тот ход, что был совершён перед ним) */
        KeyValuePair<MoveInformation, MoveInformation> pair = movesStack.Pop();

        /* Получаем информацию о ходе, который нужно взять назад */
        MoveInformation moveInformation = pair.Key;
        /* Получаем информацию о последнем до выбранного хода ходе */
        MoveInformation moveInformationBefore = pair.Value;

        /* Освобождаем клетку, на которую был совершён ход */
        GetBoardObjects()[moveInformation.to.X, moveInformation.to.Y] = null;
        /* Перемещаем захваченную фигуру обратно */
        GetBoardObjects()[moveInformation.capturedPosition.X, moveInformation.capturedPosition.Y] = moveInformation.captured;
        /* Перемещаем фигуру обратно */
        GetBoardObjects()[moveInformation.from.X, moveInformation.from.Y] = moveInformation.piece;

        /* Возвращаем состояние последнего хода обратно */
        UpdateLastMoveInformation(moveInformationBefore);
    }
}
