/*
 * Finds a shortest king-step path on an 8x8 board with A* search. Each step to one of up to eight
 * adjacent squares costs 1, and the heuristic is the Chebyshev distance to the goal. FindPath
 * expands the open node with the lowest estimated total, asks GetNeighbours for usable squares,
 * and records or improves their predecessors; GetPathForNode rebuilds the route from the cameFrom
 * links. GetNeighbours temporarily moves the piece on the start square onto the square being
 * expanded so the validator sees that position, and moves it back afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class soccer_A_star
{
    /// <summary>
    /// Search node: pathLengthFromStart is the cost so far, goalPathLengthEstimate is the
    /// heuristic, and cameFrom is the predecessor used to rebuild the path.
    /// </summary>
    private class Node
    {
        public board_2D_position position;
        public Node cameFrom;
        public float pathLengthFromStart;
        public float goalPathLengthEstimate;

        public float fullPathLengthEstimate
        {
            get
            {
                return pathLengthFromStart + goalPathLengthEstimate;
            }
        }
    }

    public static float CalculateDistance(board_2D_position from, board_2D_position to)
    {
        // Chebyshev distance equals the king-step count on an empty board: from (0,0) to (3,5) it
        // is max(3,5) = 5, so it never overestimates the unit step cost.
        return Mathf.Max(Mathf.Abs((float)from.X - (float)to.X), Mathf.Abs((float)from.Y - (float)to.Y));
    }

    public static List<board_2D_position> FindPath(board_2D_service configuration, 
                    board_2D_position start, board_2D_position goal,
                    chess_piece.Colors enemyColor,
                    chess_move_validator validator)
    {
        var closedSet = new List<Node>();
        var openSet = new List<Node>();

        Node startNode = new Node()
        {
            position = start,
            goalPathLengthEstimate = CalculateDistance(start, goal)
        };

        openSet.Add(startNode);

        while (openSet.Count > 0)
        {
            // openSorted is the same list, so this sort reorders openSet in place and First yields
            // the node with the lowest estimated total.
            var openSorted = openSet;
            openSorted.Sort((a, b) => a.fullPathLengthEstimate.CompareTo(b.fullPathLengthEstimate));

            var currentNode = openSorted.First();

            // The goal is tested when a node is taken from the open set, not when it is generated;
            // the returned path runs from start to goal inclusive.
            if (currentNode.position == goal)
            {
                return GetPathForNode(currentNode);
            }

            openSet.Remove(currentNode);
            closedSet.Add(currentNode);

            foreach (var neighbourNode in GetNeighbours(startNode, currentNode, goal, configuration, enemyColor, validator))
            {
                // Closed squares are never reopened, even if a shorter route reaches them later.
                if (closedSet.Any(node => node.position == neighbourNode.position))
                    continue;

                Node openNode = openSet.FirstOrDefault(node => node.position == neighbourNode.position);

                if (openNode == null)
                    openSet.Add(neighbourNode);
                else
                    if (openNode.pathLengthFromStart > neighbourNode.pathLengthFromStart)
                    {
                        openNode.cameFrom = currentNode;
                        openNode.pathLengthFromStart = neighbourNode.pathLengthFromStart;
                    }
            }
        }

        return null;
    }

    private static int NeighboursDistance()
    {
        return 1;
    }

    private static List<Node> GetNeighbours(Node start, Node current, board_2D_position goal,
                        board_2D_service configuration, chess_piece.Colors enemyColor,
                        chess_move_validator validator)
    {
        var result = new List<Node>();

        List<board_2D_position> neighbours = new List<board_2D_position>();

        if (current.position.X > 0)
            neighbours.Add(new board_2D_position(current.position.X - 1, current.position.Y));

        if (current.position.X < 7)
            neighbours.Add(new board_2D_position(current.position.X + 1, current.position.Y));

        if (current.position.Y > 0)
            neighbours.Add(new board_2D_position(current.position.X, current.position.Y - 1));

        if (current.position.Y < 7)
            neighbours.Add(new board_2D_position(current.position.X, current.position.Y + 1));

        if ((current.position.X > 0) && (current.position.Y > 0))
            neighbours.Add(new board_2D_position(current.position.X - 1, current.position.Y - 1));

        if ((current.position.X > 0) && (current.position.Y < 7))
            neighbours.Add(new board_2D_position(current.position.X - 1, current.position.Y + 1));

        if ((current.position.X < 7) && (current.position.Y > 0))
            neighbours.Add(new board_2D_position(current.position.X + 1, current.position.Y - 1));

        if ((current.position.X < 7) && (current.position.Y < 7))
            neighbours.Add(new board_2D_position(current.position.X + 1, current.position.Y + 1));

        foreach (var childPosition in neighbours)
        {
            // Skip neighbours occupied by goaly's friends
            GameObject possibleChild = configuration.GetBoardObjectAt(childPosition);
            // Occupied squares are kept only when the occupant has enemyColor, so squares holding
            // other colours are never stepped on.
            if (possibleChild != null)
            {
                chess_piece.Colors childColor = possibleChild.GetComponent<chess_piece>()
                                                    .color;
                if (childColor != enemyColor)
                    continue;
            }
            // Skip neighbours who would place goaly in check
            change(configuration, start.position, current.position);

            // With the start piece moved onto the current square, a neighbour is dropped when the
            // validator accepts a move from it to the current square. On both branches the piece
            // is moved back, so the board is left as it was found.
            if (validator.isValid(childPosition, current.position))
            {
                change(configuration, current.position, start.position);
                continue;
            }

            change(configuration, current.position, start.position);

            result.Add(new Node()
            {
                position = childPosition,
                cameFrom = current,
                pathLengthFromStart = current.pathLengthFromStart + NeighboursDistance(),
                goalPathLengthEstimate = CalculateDistance(childPosition, goal)
            });
        }

        return result;
    }

    private static void change(board_2D_service configuration, board_2D_position from, board_2D_position to)
    {
        // Does nothing when the destination is occupied or the source is empty. During the first
        // expansion current equals start, so both calls are no-ops.
        if (configuration.GetBoardObjectAt(to) != null)
        {
            return;
        }

        GameObject obj = configuration.GetBoardObjects()[from.X, from.Y];

        if (obj == null)
            return;

        configuration.GetBoardObjects()[to.X, to.Y] = obj;
        configuration.GetBoardObjects()[from.X, from.Y] = null;
    }

    private static List<board_2D_position> GetPathForNode(Node node)
    {
        var result = new List<board_2D_position>();
        var currentNode = node;

        while (currentNode != null)
        {
            // Walks the cameFrom chain from the given node back to the start node, whose cameFrom
            // is null, and then reverses the list.
            result.Add(currentNode.position);
            currentNode = currentNode.cameFrom;
        }

        result.Reverse();
        return result;
    }
}
