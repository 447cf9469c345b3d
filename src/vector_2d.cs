/*
 * Immutable generic pair with value equality. Two instances are equal when their runtime types
 * match and both components match under T's default comparer.
 */
using System.Collections.Generic;

public class vector_2d<T>
{
	private T _x;
	private T _y;

	public vector_2d(T x, T y){
		_x = x;
		_y = y;
	}

	public T X { get { return _x; } }
	public T Y { get { return _y; } }
	public override string ToString ()
	{
		return string.Format ("[vector_2d: X={0}, Y={1}]", X, Y);
	}

	protected bool Equals (vector_2d<T> other)
	{
		return EqualityComparer<T>.Default.Equals (_x, other._x) && EqualityComparer<T>.Default.Equals (_y, other._y);
	}

	public override bool Equals(object obj)
	{
	    if (ReferenceEquals(null, obj)) return false;
	    if (ReferenceEquals(this, obj)) return true;
	    if (obj.GetType() != this.GetType()) return false;
	    return Equals((vector_2d<T>) obj);
	}

	public override int GetHashCode()
	{
	    unchecked {
	        // The X hash is multiplied by 397 and XORed with the Y hash; unchecked lets the
	        // product wrap instead of throwing.
	        return (EqualityComparer<T>.Default.GetHashCode(_x) * 397) ^ EqualityComparer<T>.Default.GetHashCode(_y);
	    }
	}
}
