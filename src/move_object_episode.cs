/*
 * Moves a board object from one square to another through the objects service. The episode
 * finishes either at once or when the service next reports a completed move. addToGameObject sets
 * the fields from code before Unity calls Start.
 */
using System;
using UnityEngine;

public class move_object_episode : AbstractEpisode
{
    [SerializeField] private board_2D_objects_service objectsService;
    [SerializeField] private string from;
    [SerializeField] private string to;
    [SerializeField] private bool finishInstantly;

    public static move_object_episode addToGameObject(GameObject gameObject, board_2D_objects_service objectsService, string from, string to, bool finishInstantly = false)
    {
        move_object_episode episode = gameObject.AddComponent<move_object_episode>();
        episode.objectsService = objectsService;
        episode.from = from;
        episode.to = to;
        episode.finishInstantly = finishInstantly;
        return episode;
    }

    private void Start()
    {
        // With finishInstantly, the episode ends before the move is issued and does not wait for
        // it.
        if (finishInstantly)
            FinishEpisode();
        else
            objectsService.MoveCompleted += HandleMoveCompleted;
        // In the waiting case, the handler is attached before the move is issued, so a completion
        // raised during this call is still caught.
        objectsService.MoveObjectFromSquareToSquare(from, to);
    }

    private void HandleMoveCompleted(object sender, EventArgs e)
    {
        // Detaching first makes the episode finish once. It reacts to the first MoveCompleted the
        // service raises, whichever move raised it.
        objectsService.MoveCompleted -= HandleMoveCompleted;
        FinishEpisode();
    }
}
