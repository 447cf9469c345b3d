/*
 * Diagonal move rule: any target at equal horizontal and vertical distance is accepted, and the
 * squares strictly between start and target can be listed.
 */
using System.Collections.Generic;

public class bishop_move : abstract_piece_move
{
    public bishop_move()
    {

    }

    /// <summary>
    /// Compares absolute deltas only, e.g. from (2,0) to (5,3) gives 3 and 3 and passes; a zero
    /// move also passes since both deltas are 0.
    /// </summary>
    public override bool isTargetPositionValid(board_2D_position from, board_2D_position to, chess_piece piece)
    {
        int deltaX = System.Math.Abs((int)(to.X - from.X));
        int deltaY = System.Math.Abs((int)(to.Y - from.Y));
        return deltaX == deltaY;
    }

    /// <summary>
    /// Expects a diagonal pair; it steps by the X distance only and does not check the Y distance.
    /// </summary>
    public override List<board_2D_position> getIntermediatePositions(board_2D_position from, board_2D_position to, chess_piece piece)
    {
        List<board_2D_position> result = new List<board_2D_position>();
        // Starts at 1 and stops before the X distance, so both ends are excluded; for (2,0) to
        // (5,3) it yields (3,1) and (4,2), and an adjacent target yields an empty list.
        for (int i = 1; i < System.Math.Abs((int)(to.X - from.X)); i++)
        {
            var x = (long)from.X + i * (to.X > from.X ? 1 : -1);
            var y = (long)from.Y + i * (to.Y > from.Y ? 1 : -1);

            board_2D_position pos = new board_2D_position((uint)x, (uint)y);
            result.Add(pos);
        }
        return result;
    }
}
