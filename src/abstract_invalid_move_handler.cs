/*
 * Plays feedback for invalid move attempts by one piece type chosen by a subclass. Start
 * subscribes to the move service's InvalidMoveAttempt event and builds the subclass's ordered
 * checker list. For each matching attempt, the first checker whose predicate returns true supplies
 * the sound and optional action; if none matches, the default sound plays with no action.
 * CheckMove and IsMoveInDirections help write predicates and tell the board service whether the
 * moving piece is black.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class abstract_invalid_move_handler : MonoBehaviour
{
    /// <summary>
    /// Bundles one predicate with the sound to play and an optional follow-up action for when it
    /// matches.
    /// </summary>
    protected class Checker
    {
        public delegate bool CheckDelegate(move_pieces_service.MoveEventArgs e);

        public Checker( CheckDelegate method, string sound, Action<move_pieces_service.MoveEventArgs> action = null)
        {
            Check = method;
            Sound = sound;
            Action = action;
        }

        public CheckDelegate Check { get; private set; }
        public string Sound { get; private set; }
        public Action<move_pieces_service.MoveEventArgs> Action { get; private set; }
    }

    public move_pieces_service moveService;
    public visual_manager visualManager;

    private List<Checker> checkers;

    protected abstract List<Checker> CreateCheckers();
    protected abstract chess_piece.Types GetPieceType();
    protected abstract string GetDefaultSound();

    protected virtual void Start()
    {
        moveService.InvalidMoveAttempt += HandleInvalidMoveAttempt;
        checkers = CreateCheckers();
    }

    private void HandleInvalidMoveAttempt(object sender, move_pieces_service.MoveEventArgs e)
    {

        // Attempts by pieces of other types are ignored, so each subclass reacts only to its own
        // piece type.
        if (e.Piece.type != GetPieceType())
        {
            return;
        }

        string sound = GetDefaultSound();
        Action<move_pieces_service.MoveEventArgs> action = null;

        // Order matters: only the first matching checker counts, and later ones are not evaluated.
        foreach (Checker checker in checkers)
        {
            if (checker.Check(e))
            {
                sound = checker.Sound;
                action = checker.Action;
                break;
            }
        }

        visualManager.play(sound);
        if (action != null)
        {
            action(e);
        }
    }

    protected bool CheckMove(move_pieces_service.MoveEventArgs e, Directions expectedDirection, Predicate<int> distancePredicate)
    { 
        Directions? direction;
        int? distance;
        bool color = e.Piece.color == chess_piece.Colors.Black;

        // True only when a direction and distance were found, the direction is the expected one
        // and the distance passes the predicate; a predicate d => d <= 2 rejects a distance of 3.
        return BoardCoordinatesService.GetDirectionAndDistance(e.From, e.To, out direction, out distance, color) &&
            direction == expectedDirection && direction != null && distancePredicate(distance.Value);
    }

    protected bool IsMoveInDirections(move_pieces_service.MoveEventArgs e, params Directions[] directions)
    {
        return BoardCoordinatesService.IsMovementInOneOfDirections(
            e.From,
            e.To,
            directions,
            e.Piece.color == chess_piece.Colors.Black);
    }
}
