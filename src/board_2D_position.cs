/// <summary>
/// A square of a 2-D board: column X and row Y, row 0 being rank 8, as BoardCoordinatesConverter
/// counts them. Two positions of the same square are equal, so they work as set members and keys.
/// </summary>
public class board_2D_position
{
    public uint X { get; private set; }
    public uint Y { get; private set; }

    public board_2D_position(uint x, uint y)
    {
        X = x;
        Y = y;
    }

    public board_2D_position(string positionInChessNotation)
    {
        uint[] xy = BoardCoordinatesConverter.ConvertToXYFormat(positionInChessNotation);
        X = xy[0];
        Y = xy[1];
    }

    // Worked out when asked, so squares of boards wider than 8 can still be built.
    public string PosInChessNotation
    {
        get { return BoardCoordinatesConverter.ConvertToChessNotation(X, Y); }
    }

    public override bool Equals(object obj)
    {
        board_2D_position other = obj as board_2D_position;
        return !ReferenceEquals(other, null) && other.X == X && other.Y == Y;
    }

    public override int GetHashCode()
    {
        return (int)(X * 397 ^ Y);
    }

    public static bool operator ==(board_2D_position a, board_2D_position b)
    {
        return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
    }

    public static bool operator !=(board_2D_position a, board_2D_position b)
    {
        return !(a == b);
    }
}
