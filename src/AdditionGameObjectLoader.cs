/*
 * Converts between 0-based board coordinates and two-character chess squares, and checks that a
 * square is well formed. In these squares x picks the file letter and y counts down from the top
 * rank. AdditionGameObjectInfo pairs a scene object with a parent and a square in this notation.
 */
using UnityEngine;


#region <————— AdditionGameObjectInfo —————>
// Класс, хранящий информацию об объекте, который нужно добавить в сцену.
[System.Serializable]
public class AdditionGameObjectInfo 
{
	public GameObject additionGameObject; // <—————— добавочный объект
	public GameObject parentGameObject;   // <—————— объект, который будет родителем addittionGameObject
	public string position = string.Empty;             // <—————— позиция для addittionGameObject (a4, c8 и тд.)
}
#endregion

public static class BoardCoordinatesConverter
{

	public static string ConvertToChessNotation(uint x, uint y) 
	{
		if (x > 7u || y > 7u)
			throw new System.Exception("Координаты X и Y не могут быть больше 7!");
		
		// x 0..7 maps to 'a'..'h' and y 0..7 maps to '8'..'1', so (0,0) gives "a8" and (4,7) gives
		// "e1".
		char xPositionInChessNotation = (char)((x + 97u));
		char yPositionInChessNotation = (char)((56u - y));
		
		return xPositionInChessNotation.ToString() + yPositionInChessNotation.ToString();
	}
	
	/// <summary>
	/// A negative int turns into a large uint in the cast, so the range check above rejects it.
	/// </summary>
	public static string ConvertToChessNotation(int x, int y) 
	{
		return ConvertToChessNotation((uint)x, (uint)y);
	}
	
	public static uint[] ConvertToXYFormat(string positionInChessNotation) 
	{
		uint[] position = new uint[2];

		if (!ValidatePositionInChessNotation(positionInChessNotation))
			throw new System.Exception("Неверный формат позиции: " + positionInChessNotation); 

		// This reverses ConvertToChessNotation: "e1" gives x = 4 and y = 7.
		position[0] = positionInChessNotation[0] - 97u; // Calculating x
		position[1] = 56u - positionInChessNotation[1]; // Calculating y
			
		return position;
	}
	
	public static bool ValidatePositionInChessNotation(string position)
	{
		return 	position.Length == 2 && 
				position[1] >= '1' && position[1] <= '8' && 
				position[0] >= 'a' && position[0] <= 'h';
	}
}
