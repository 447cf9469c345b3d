/// <summary>
/// The nine anchor points of a rectangle.
/// </summary>
public enum Sides
{
    TopLeft,
    Top,
    TopRight,
    Left,
    Center,
    Right,
    BottomLeft,
    Bottom,
    BottomRight
}
