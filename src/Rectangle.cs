using UnityEngine;

/// <summary>
/// Класс для работы с 2D прямоугольниками на игровой сцене.
/// </summary>
public class Rectangle<T>
{	
	public T x;
	
	public T y;
	
	public T width;

	public T height;
	
	/// <summary>
	/// Stores the values as given; nothing checks that width or height is positive.
	/// </summary>
	public Rectangle(T x, T y, T width, T height)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}
}
