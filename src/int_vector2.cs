using UnityEngine;

/// <summary>
/// Класс, представляющий вектор с координатами в двухмерном целочисленном пространстве
/// </summary>
public class int_vector2 : vector_2d<int>
{
	/// <summary>
	/// Fixes the component type to int. Storage and behaviour come from vector_2d.
	/// </summary>
	public int_vector2(int x, int y) : base(x, y) {}
}
