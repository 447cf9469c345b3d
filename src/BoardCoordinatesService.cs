/*
 * Converts pairs of board positions into one of eight compass directions plus a step count, and
 * tests single-square moves and adjacency. GetDirectionAndDistance chains CalculateDelta, a
 * straight-or-diagonal check and the two ByValidDelta helpers, which assume that check has already
 * passed. By default a smaller Y counts as north, matching GetOffsetByDirection, where N is
 * (0,-1); the invert flag mirrors the vertical sign.
 */
using UnityEngine;
using System;

/// <summary>
/// Набор функций для конвертации координат на игровых досках.
/// </summary>
public class BoardCoordinatesService
{
    /// <summary>
    /// Конструктор класса BoardCoordinatesService.
    /// </summary>
    public BoardCoordinatesService() { }

    public static bool GetDirectionAndDistance(board_2D_position from, board_2D_position to, out Directions? direction, out int? distance, bool invert = false)
    {
        direction = null;
        distance = null;
        // Equal positions have no direction, so the outputs stay null and false is returned.
        if (from == to) {
            return false;
        }
        
        int_vector2 delta = CalculateDelta(from, to, invert);
        // Rejects deltas that are neither straight nor a true diagonal, e.g. (2,-1) for a move
        // from (0,0) to (2,1).
        if (delta.X != 0 && delta.Y != 0 && Math.Abs(delta.X) != Math.Abs(delta.Y)) {
            return false;
        }

        direction = GetDirectionByValidDelta(delta);
        distance = GetDistanceByValidDelta(delta);
        return true;
    }

    public static int_vector2 CalculateDelta(board_2D_position from, board_2D_position to, bool invert = false)
    {
        // Y is negated by default so that moving to a smaller row gives a positive delta.Y: from
        // (4,6) to (4,4) yields (0,2), which maps to N at distance 2.
        int verticalUnit = (invert ? 1 : -1);
        int_vector2 delta = new int_vector2((int)to.X - (int)from.X, verticalUnit*((int)to.Y - (int)from.Y));
        return delta;
    }

    public static int GetDistanceByValidDelta(vector_2d<int> delta)
    {
        // For straight moves one component is zero, and for diagonals both have the same
        // magnitude, so either component gives the step count.
        return Math.Abs(delta.X != 0 ? delta.X : delta.Y);
    }

    public static Directions GetDirectionByValidDelta(vector_2d<int> delta)
    {
        if (delta.X == 0 && delta.Y != 0) {
            return delta.Y > 0 ? Directions.N : Directions.S;
        } else if (delta.Y == 0 && delta.X != 0) {
            return delta.X > 0 ? Directions.E : Directions.W;
        } else if (Math.Abs(delta.X) == Math.Abs(delta.Y)) {
            if (delta.X > 0) {
                return delta.Y > 0 ? Directions.NE : Directions.SE;
            } else {
                return delta.Y > 0 ? Directions.NW : Directions.SW;
            }
        } else {
            throw new UnityException("invalid delta " + delta);
        }
    }

    public static bool IsMoveInDirection(board_2D_position from, board_2D_position to, Directions direction, bool invert = false)
    {
        if (from == null || to == null) {
            return false;
        }
        int_vector2 offset = GetOffsetByDirection(direction);
        // The default multiplier is +1 because GetOffsetByDirection already encodes N as Y-1, and
        // invert mirrors it. Only a one-square step matches.
        int verticalUnit = (invert ? -1 : 1);
        return ((int)from.X + offset.X == (int)to.X) && ((int)from.Y + verticalUnit * offset.Y == (int)to.Y);
    }

    public static bool IsMovementInOneOfDirections(board_2D_position from, board_2D_position to, Directions[] directions, bool invert = false)
    {
        // Returns on the first matching direction; an empty array gives false.
        foreach (Directions direction in directions) {
            if (IsMoveInDirection(from, to, direction, invert)) {
                return true;
            }
        }
        return false;
    }

    public static int_vector2 GetOffsetByDirection(Directions direction)
    {
        switch (direction)
        {
            case Directions.E:
                return new int_vector2(1, 0);
            case Directions.N:
                return new int_vector2(0, -1);
            case Directions.NE:
                return new int_vector2(1, -1);
            case Directions.NW:
                return new int_vector2(-1, -1);
            case Directions.S:
                return new int_vector2(0, 1);
            case Directions.SE:
                return new int_vector2(1, 1);
            case Directions.SW:
                return new int_vector2(-1, 1);
            case Directions.W:
                return new int_vector2(-1, 0);
            default:
                throw new UnityException("there is no direction " + direction);
        }
    }

    public static bool IsAdjoining(board_2D_position pos1, board_2D_position pos2)
    {
        int distanceX = Mathf.Abs((int)(pos1.X - pos2.X));
        int distanceY = Mathf.Abs((int)(pos1.Y - pos2.Y));
        // True for the eight surrounding squares: both axis distances are at most 1 and not both
        // zero.
        bool adjoining = distanceX < 2 && distanceY < 2 && !(distanceX == 0 && distanceY == 0);
        return adjoining;
    }
}
