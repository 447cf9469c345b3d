/*
 * Before the group starts, builds a narrated path for one board object. For each position it
 * highlights the square, speaks the 1-based index, and moves the object there from the previous
 * square. An intro sound follows the first highlight, and a "moves" sound follows the last move.
 * While the sequence runs, every piece capture plays a coin sound. A final send_message episode
 * calls UnsubscribeFromPieceCaptured on this object to remove that handler.
 */
using UnityEngine;
using System.Collections.Generic;

public class p2t9_move_sequence : consecutive_episodes_group {

    public string initialPosition;

    public string firstSound;

    public string[] positions;

    public GameObject highlightPrefab;

    public board_2D_sprite_highlights_service highlightService;

    public visual_manager visualManager;

    public board_2D_objects_service objectsService;

    protected override void BeforeStart()
    {
        // This chains the moves: with three positions, they run initial→p0, p0→p1, p1→p2.
        var lastPosition = initialPosition;

        List<AbstractEpisode> episodes = new List<AbstractEpisode>();

        // The subscription lasts until the last episode runs; if positions is empty, that
        // unsubscribe episode is the only one in the list.
        objectsService.PieceCaptured += PlayCoinEffect;

        for (int index = 0; index < positions.Length; index++)
        {

            var position = positions[index];

            string soundName = (index + 1).ToString();

           var highlightEpisode = highlight_squares_episode.addToGameObject(
                gameObject,
                highlightService,
                global::highlight_squares_episode.Mode.Single,
                position, highlightPrefab: highlightPrefab
            );
            var soundEpisode = play_sound.addToGameObject(gameObject, soundName, visualManager, false, false);

            var moveEpisode = move_object_episode.addToGameObject(gameObject, objectsService, lastPosition, position, false);
            lastPosition = position;

            episodes.Add(highlightEpisode);
            // The first step runs in this order: highlight, intro sound, "1", then the move.
            if(index == 0)
            {
                var introDescription = play_sound.addToGameObject(gameObject, firstSound, visualManager, false, false);
                episodes.Add(introDescription);
            }

            episodes.Add(soundEpisode);

            episodes.Add(moveEpisode);

            if(index == positions.Length - 1)
            {
                var outroDescription = play_sound.addToGameObject(gameObject, "moves", visualManager, false, false);
                episodes.Add(outroDescription);
            }
        }

        // The message is sent by method name, so the string must keep matching
        // UnsubscribeFromPieceCaptured.
        episodes.Add(send_message_episode.addToGameObject(gameObject, new GameObject[] { gameObject }, "UnsubscribeFromPieceCaptured"));

        this.episodes = episodes.ToArray();
    }

    private void PlayCoinEffect(object sender, board_2D_objects_service.MoveEventArgs e)
    {
        visualManager.playSoundEffect("maze_coin", 0.25f);
    }

    /// <summary>
    /// Reached only through the send_message episode above, by name.
    /// </summary>
    void UnsubscribeFromPieceCaptured()
    {
        objectsService.PieceCaptured -= PlayCoinEffect;
    }
}
