/*
 * Filters lists of scene game objects by the components they carry (chess_piece, button, textbox,
 * board_2D_square, drag_and_drop_script), and flattens or slices two-dimensional GameObject arrays
 * indexed [column, row], like the one CreateBoard2D returns, into lists. Each filter builds a new
 * list in input order and does not change its input. The selectable and by-color filters first go
 * through ExtractChessPieces, so they only see objects whose IsChessPiece() is true. The array
 * helpers skip null cells and throw on a null array or an out-of-range index.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public static class GameObjectsFilters
{
	// заглушка для нормальной работы пакета LinQ на устройствах под управлением iOS
	private static void __I_AM_IOS_LINQ_HACK_FUNC()
	{ List<int> testCollection = new List<int>(); }

	/// <summary>
	/// Objects without a chess_piece component are dropped, and so are those whose IsChessPiece()
	/// returns false; an empty input gives an empty list.
	/// </summary>
	public static List<GameObject> ExtractChessPieces(List<GameObject> gameObjects)
	{
		var chessPieces = new List<GameObject>();
		
		foreach (var gameObject in gameObjects)
		{
			var chessPieceScript = gameObject.GetComponent<chess_piece>();

			if (chessPieceScript == null)
				continue;

			if (chessPieceScript.IsChessPiece())
				chessPieces.Add(gameObject);
		}

		return chessPieces;
	}

	/// <summary>
	/// Builds on ExtractChessPieces, so the GetComponent call below always finds a component; it is
	/// looked up a second time rather than reused.
	/// </summary>
	public static List<GameObject> ExtractChessPiecesThatCanBeSelected(List<GameObject> gameObjects)
	{
		var chessPieces = new List<GameObject>();

		foreach (var gameObject in ExtractChessPieces(gameObjects))
		{
			if (gameObject.GetComponent<chess_piece>().canBeSelected)
				chessPieces.Add(gameObject);
		}

		return chessPieces;
	}

	/// <summary>
	/// Like the selectable filter: only real chess pieces from ExtractChessPieces are compared by
	/// color.
	/// </summary>
	public static List<GameObject> FetchChessPiecesByColor(List<GameObject> gameObjects,
		chess_piece.Colors color)
	{
		var chessPieces = new List<GameObject>();

		foreach (var gameObject in ExtractChessPieces(gameObjects))
		{
			if (gameObject.GetComponent<chess_piece>().color == color)
				chessPieces.Add(gameObject);
		}

		return chessPieces;
	}

	/// <summary>
	/// Unlike the chess-piece filters, IsChessPiece() is not consulted; the component's type alone
	/// decides.
	/// </summary>
	public static List<GameObject> ExtractForbiddenTargets(List<GameObject> gameObjects)
	{
		var forbiddenTargets = new List<GameObject>();

		foreach (var gameObject in gameObjects)
		{
			var chessPieceScript = gameObject.GetComponent<chess_piece>();

			if (chessPieceScript == null)
				continue;

			if (chessPieceScript.type == chess_piece.Types.ForbiddenTarget)
				forbiddenTargets.Add(gameObject);
		}

		return forbiddenTargets;
	}

	/// <summary>
	/// Same rule as ExtractForbiddenTargets, but matches Types.Target.
	/// </summary>
	public static List<GameObject> ExtractTargets(List<GameObject> gameObjects)
	{
		var targets = new List<GameObject>();

		foreach (var gameObject in gameObjects)
		{
			var chessPieceScript = gameObject.GetComponent<chess_piece>();

			if (chessPieceScript == null)
				continue;

			if (chessPieceScript.type == chess_piece.Types.Target)
				targets.Add(gameObject);
		}

		return targets;
	}

	public static List<GameObject> ExtractButtons(List<GameObject> gameObjects)
	{
		var buttons = new List<GameObject>();

		foreach (var gameObject in gameObjects)
		{
			var buttonScript = gameObject.GetComponent<button>();

			if (buttonScript == null)
				continue;
			
			buttons.Add(gameObject);
		}

		return buttons;
	}

	public static List<GameObject> ExtractTextboxes(List<GameObject> gameObjects)
	{
		var textboxes = new List<GameObject>();

		foreach (var gameObject in gameObjects)
		{
			var textboxScript = gameObject.GetComponent<textbox>();

			if (textboxScript == null)
				continue;

			textboxes.Add(gameObject);
		}

		return textboxes;
	}

	public static List<GameObject> ExtractSquares(List<GameObject> gameObjects)
	{
		var squares = new List<GameObject>();

		foreach (var gameObject in gameObjects)
		{
			var squareScript = gameObject.GetComponent<board_2D_square>();

			if (squareScript == null)
				continue;
			
			squares.Add(gameObject);
		}

		return squares;
	}

	/// <summary>
	/// Objects without board_2D_square are skipped, as are squares whose locked flag is set.
	/// </summary>
	public static List<GameObject> ExtractUnlockedSquares(List<GameObject> gameObjects)
	{
		var squares = new List<GameObject>();

		foreach (var gameObject in gameObjects)
		{
			var squareScript = gameObject.GetComponent<board_2D_square>();

			if (squareScript == null)
				continue;
			
			if (!squareScript.locked)
				squares.Add(gameObject);
		}

		return squares;
	}

	/// <summary>
	/// Kept only when both components are present; neither IsChessPiece() nor the piece type is
	/// checked.
	/// </summary>
	public static List<GameObject> ExtractDraggableChessPieces(List<GameObject> gameObjects)
	{
		var chessPieces = new List<GameObject>();

		foreach (var gameObject in gameObjects)
		{
			var chessPieceScript = gameObject.GetComponent<chess_piece>();
			var dragNDropScript = gameObject.GetComponent<drag_and_drop_script>();

			if (chessPieceScript == null || dragNDropScript == null)
				continue;
			
			chessPieces.Add(gameObject);
		}

		return chessPieces;
	}

	public static IEnumerable<chess_piece> FindChessPiecesInChildren(GameObject pieceParent, 
		IEnumerable<ExpectedChessPiece> expectedPieces)
	{
		// The components are fetched here, once, when the method is called.
		var allChessPiecesInChildren = pieceParent
			.GetComponentsInChildren<chess_piece>();

		// Where is deferred: matching runs only when the caller enumerates the result, and again
		// on each enumeration. expectedPieces is scanned for every piece, and a piece is kept if
		// any entry has the same type and color, so duplicate entries do not duplicate results.
		IEnumerable<chess_piece> matchingPieces = allChessPiecesInChildren
			.Where(p => expectedPieces.Any(e => e.type == p.type && e.color == p.color));

		return matchingPieces;
	}


	// получить коллекцию GameObjects в виде списка (List) из передаваемой коллекции
	// в виде простого массива
	public static List<GameObject> GetGameObjectsFromArrayAsList(GameObject[] array)
	{
		List<GameObject> gameObjects = new List<GameObject>();

		if (array == null)
			throw new System.Exception("Отсутствует коллекция array!");

		// Null elements are dropped, so the list can be shorter than the array.
		foreach (var element in array)
		{
			if (element != null)
				gameObjects.Add(element);
		}

		return gameObjects;
	}

	// получить коллекцию GameObjects в виде списка (List) из передаваемой коллекции
	// в виде двумерного массива
	public static List<GameObject> GetGameObjectsFromTwoDimensionalArrayAsList(GameObject[,] array)
	{
		List<GameObject> gameObjects = new List<GameObject>();

		if (array == null)
			throw new System.Exception("Отсутствует коллекция array!");

		// Outer loop over rows, inner over columns, giving row-by-row order: for a 2x2 array the
		// result is [0,0], [1,0], [0,1], [1,1].
		for (uint i = 0; i < array.GetLength(1); i++)
		{
			for (uint j = 0; j < array.GetLength(0); j++)
			{
				if (array[j, i] != null)
					gameObjects.Add(array[j, i]);
			}
		}

		return gameObjects;
	}

	// получить GameObjects из строки из двумерного массива
	public static List<GameObject> GetGameObjectsInRow(GameObject[,] array, uint rowID)
	{
		List<GameObject> gameObjects = new List<GameObject>();

		if (array == null)
			throw new System.Exception("Отсутствует коллекция array!");
		
		// rowID is unsigned, so only the upper bound on dimension 1 needs checking.
		if (rowID >= array.GetLength(1))
			throw new System.Exception("Неккоректно указана позиция!");

		for (int i = 0; i < array.GetLength(0); i++)
		{
			if (array[i, rowID] != null)
				gameObjects.Add(array[i, rowID]);
		}

		return gameObjects;
	}

	// получить GameObjects из столбца из двумерного массива
	public static List<GameObject> GetGameObjectsInColumn(GameObject[,] array, uint columnID)
	{
		List<GameObject> gameObjects = new List<GameObject>();

		if (array == null)
			throw new System.Exception("Отсутствует коллекция array!");
		
		// A column is the first index, so columnID is checked against dimension 0.
		if (columnID >= array.GetLength(0))
			throw new System.Exception("Неккоректно указана позиция!");

		for (int i = 0; i < array.GetLength(1); i++)
		{
			if (array[columnID, i] != null)
				gameObjects.Add(array[columnID, i]);
		}

		return gameObjects;
	}

	// получить GameObjects из диагонали двумерного массива
	public static List<GameObject> GetGameObjectsInDiagonalByPositionsInChessNotation(
		GameObject[,] array,
		string initialPosition,
		string finalPosition
	)
	{
		List<GameObject> gameObjects = new List<GameObject>();
		
		if (array == null)
			throw new System.Exception("Отсутствует коллекция array!");

		if (!BoardCoordinatesConverter.ValidatePositionInChessNotation(initialPosition) ||
			!BoardCoordinatesConverter.ValidatePositionInChessNotation(finalPosition))
		{
			throw new System.Exception("Некорректно указана одна из позиций!");
		}
		
		uint[] calculatedInitialPosition = BoardCoordinatesConverter.ConvertToXYFormat(initialPosition);
		uint[] calculatedFinalPosition = BoardCoordinatesConverter.ConvertToXYFormat(finalPosition);

		if (calculatedInitialPosition[0] >= array.GetLength(0) ||
			calculatedInitialPosition[1] >= array.GetLength(1) ||
			calculatedFinalPosition[0] >= array.GetLength(0) ||
			calculatedFinalPosition[1] >= array.GetLength(1))
		{
			throw new System.Exception("Некорректно указана одна из позиций!");
		}

		// An endpoint passes if at least one of its coordinates is 0 or 7; for example (3,0)
		// passes and (3,4) throws.
		if (calculatedInitialPosition[0] != 0 && calculatedInitialPosition[0] != 7 &&
			calculatedInitialPosition[1] != 0 && calculatedInitialPosition[1] != 7)
		{
			throw new System.Exception("Некорректно указана позиция начальной клетки диагонали!");
		}

		if (calculatedFinalPosition[0] != 0 && calculatedFinalPosition[0] != 7 &&
			calculatedFinalPosition[1] != 0 && calculatedFinalPosition[1] != 7)
		{
			throw new System.Exception("Некорректно указана позиция конечной клетки диагонали!");
		}

		// The uint difference wraps and the int cast brings it back under C#'s default unchecked
		// arithmetic: 2 - 5 becomes 4294967293, then -3, and Abs gives 3.
		if (Math.Abs((int)(calculatedFinalPosition[0] - calculatedInitialPosition[0])) !=
			Math.Abs((int)(calculatedFinalPosition[1] - calculatedInitialPosition[1])))
		{
			throw new System.Exception("Некорректно указана одна из позиций!");
		}
		
		int xCurrentPosition = (int)calculatedInitialPosition[0];
		int yCurrentPosition = (int)calculatedInitialPosition[1];

		int xFinalPosition = (int)calculatedFinalPosition[0];
		int yFinalPosition = (int)calculatedFinalPosition[1];

		// Each axis moves by exactly one cell per step, toward the final coordinate.
		int xStep = calculatedFinalPosition[0] >= calculatedInitialPosition[0] ? 1 : -1;
		int yStep = calculatedFinalPosition[1] >= calculatedInitialPosition[1] ? 1 : -1;

		int xPointerPosition = xCurrentPosition;
		int yPointerPosition = yCurrentPosition;

		// The start cell is added without a null check, so it is always the first element.
		gameObjects.Add(array[xPointerPosition, yPointerPosition]);

		// Because |dx| equals |dy|, both coordinates reach the end on the same step. Start (0,7),
		// end (3,4): steps +1 and -1 visit (1,6), (2,5), (3,4), giving 4 cells. If start and end
		// are the same cell, only that cell is returned.
		if (xPointerPosition != xFinalPosition && yPointerPosition != yFinalPosition)
		{
			do
			{
				xPointerPosition += xStep;
				yPointerPosition += yStep;
				
				// Cells between the ends and the end cell itself are skipped when null.
				if (array[xPointerPosition, yPointerPosition] != null)
					gameObjects.Add(array[xPointerPosition, yPointerPosition]);
			}
			while (xPointerPosition != xFinalPosition && yPointerPosition != yFinalPosition);
		}

		return gameObjects;
	}
}
