/*
 * When enabled, this component builds a narrated walk-through on its own GameObject and hands it
 * to a consecutive_episodes_group to run in order. The walk-through plays one voiceover, then for
 * each treasury position highlights that single square and speaks its 1-based number, then clears
 * all highlights. Update disables the component on a left click or once the group reports it has
 * finished. OnDisable then destroys the group, so the next enable builds a fresh one.
 */
using UnityEngine;
using System;

public class activity_44_fail : MonoBehaviour
{
    [SerializeField]
    private string soundName;

    [SerializeField]
    private string[] treasuryPositions;

    [SerializeField]
    private GameObject highlightPrefab;

    [SerializeField]
    private board_2D_sprite_highlights_service highlightService;

    [SerializeField]
    private visual_manager visualManager;

    private consecutive_episodes_group episodeGroup;

    // Update is called once per frame
    void Update()
    {
        // A left click skips whatever is left of the sequence; both paths go through OnDisable.
        if (Input.GetMouseButtonDown(0) || episodeGroup.IsEpisodeFinished())
        {
            this.enabled = false;
        }
    }

    void OnEnable()
    {
        // A new group is added on every enable, so each re-enable replays the whole sequence from
        // the start.
        episodeGroup = gameObject.AddComponent<consecutive_episodes_group>();
        play_sound voiceover = play_sound.addToGameObject(gameObject, soundName,visualManager,false, false);

        var episodes = new System.Collections.Generic.List<AbstractEpisode>{voiceover};

        for (int i = 0; i < treasuryPositions.Length; i++)
        {
            var position = treasuryPositions[i];
            highlight_squares_episode highlightEpisode = highlight_squares_episode.addToGameObject(
                gameObject,
                highlightService,
                global::highlight_squares_episode.Mode.Single,
                position, highlightPrefab: highlightPrefab
            );
            // The index is spoken 1-based: the first position is followed by sound "1", the third
            // by sound "3".
            play_sound numberVoiceover = play_sound.addToGameObject(gameObject, (i+1).ToString(), visualManager, false, false);
            episodes.Add(highlightEpisode);
            episodes.Add(numberVoiceover);
        }

        highlight_squares_episode clearAll = highlight_squares_episode.addToGameObject(
                gameObject,
                highlightService,
                global::highlight_squares_episode.Mode.Clear
            );

        episodes.Add(clearAll);

        // Disabled components get no Start until enabled, so no episode begins before the group
        // receives the list in this order.
        foreach(var episode in episodes)
        {
            episode.enabled = false;
        }

        episodeGroup.episodes = episodes.ToArray();
    }

    void OnDisable()
    {
        Destroy(episodeGroup);
    }
}
