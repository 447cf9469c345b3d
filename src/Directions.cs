/// <summary>
/// Compass directions on a board; N is towards rank 8.
/// </summary>
public enum Directions
{
    N,
    S,
    E,
    W,
    NE,
    SE,
    NW,
    SW
}
