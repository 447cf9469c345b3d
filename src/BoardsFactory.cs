using System;
using UnityEngine;

/// <summary>
/// Builds grids of square prefabs laid out from the top-left.
/// </summary>
public static class BoardsFactory
{
	// Здесь создаётся таблица (двумерный массив типа GameObject) из переданных в виде параметра 
	// prefab-шаблонов, полученные гейм-объекты возвращаются как результат;
	// при этом расстояние между созданными гейм-объектами будет расчитываться динамически;
	// необходимо обратить внимание на то, что создаваемый двумерный массив заполняется таким образом, что 
	// первый элемент массива находится в левом верхнем углу таблицы, а не в левом нижнем углу; 
	// все внутренние расчёты в методе выполняются с учётом данного факта
	// вообще, как я понял, в Unity первый элемент двойного массива - это левый-нижний угол, а не левый-верхний,
	// как это принято в других технологиях, поэтому по этой причине я и вынужден был внести изменения;
	// параметр horizontalSquaresAmount указывает, сколько квадратов будет в одной горизонтальной строке;
	// параметр verticalSquaresAmount указывает, сколько квадратов будет в одной вертикальной строке;
	// параметр boardPosition позволяет задать центр для создаваемой таблице
	public static GameObject[,] CreateBoard2D(uint horizontalSquaresAmount, uint verticalSquaresAmount,
		Vector2 boardPosition, Vector2 paddings, GameObject[] squaresPrefabs,
		bool revertSquaresPrefabsPerRow = false)
	{
		// A size of zero on either axis would produce an empty array and no squares, so it is
		// rejected.
		if (horizontalSquaresAmount < 1 || verticalSquaresAmount < 1)
			throw new UnityException("Некорректно задан размер для создаваемой таблицы!");

		if (squaresPrefabs.Length < 1)
			throw new UnityException("Метод CreateBoard2D() получил пустой массив " +
				"squaresPrefabs в качестве параметра! Должен быть хотя бы один элемент"
			);
		
		// Every prefab needs a sprite, because the spacing is taken from each instance's renderer
		// bounds.
		foreach (var squarePrefab in squaresPrefabs)
		{
			SpriteRenderer renderer = squarePrefab.GetComponent<SpriteRenderer>();
			
			if (renderer == null || renderer.sprite == null)
				throw new UnityException("В коллекции squaresPrefabs, полученной в качестве параметра методом CreateBoard2D(), "
					+ "отсутствуют спрайты у игровых объектов!");
		}

		int currentPrefabPointer = 0;

		float xCurrentPosition = boardPosition.x;
		float yCurrentPosition = boardPosition.y;

		// Indexed as [column, row]; row 0 is the top row and each later row is placed lower by
		// decreasing y.
		var gameObjectTwoDimensionalArray = new GameObject[horizontalSquaresAmount, verticalSquaresAmount];

		for (int i = 0; i < verticalSquaresAmount; i++)
		{
			// With alternating order, even rows start at the first prefab and odd rows at the last
			// one and walk backwards. With two prefabs this gives a chequered pattern even when
			// the row width is odd.
			if (revertSquaresPrefabsPerRow)
			{
				if (i % 2 != 0)
					currentPrefabPointer = squaresPrefabs.Length - 1;
				else
					currentPrefabPointer = 0;
			}

			Bounds squareRendererBounds = new Bounds();
			
			for (int j = 0; j < horizontalSquaresAmount; j++)
			{
				gameObjectTwoDimensionalArray[j, i] = UnityEngine.Object.Instantiate(squaresPrefabs[currentPrefabPointer])
					as GameObject;

				gameObjectTwoDimensionalArray[j, i].transform.position = new Vector2(xCurrentPosition, yCurrentPosition);

				squareRendererBounds = gameObjectTwoDimensionalArray[j, i].GetRendererBounds();
				// Padding is in hundredths of a unit: a padding of 10 adds 0.1 between squares.
				xCurrentPosition += squareRendererBounds.size.x + paddings.x / 100;

				if (revertSquaresPrefabsPerRow)
				{
					if (i % 2 != 0)
					{
						currentPrefabPointer--;

						if (currentPrefabPointer < 0)
							currentPrefabPointer = squaresPrefabs.Length - 1;
					}
					else
					{
						currentPrefabPointer++;

						if (currentPrefabPointer >= squaresPrefabs.Length)
							currentPrefabPointer = 0;
					}
				}
				else
				{
					// Without alternating order the pointer carries on across rows. With two
					// prefabs and an even row width, every row therefore starts on the same
					// prefab.
					currentPrefabPointer++;

					if (currentPrefabPointer >= squaresPrefabs.Length)
						currentPrefabPointer = 0;
				}
			}

			xCurrentPosition = boardPosition.x;
			// Row height comes from the last square placed in the row, so squares are assumed to
			// share one height.
			yCurrentPosition -= squareRendererBounds.size.y + paddings.y / 100;
		}

		return gameObjectTwoDimensionalArray;
	}
}
