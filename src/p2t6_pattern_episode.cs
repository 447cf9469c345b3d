/*
 * A sequence episode that, before starting, replaces its episodes with a highlight-then-sound pair
 * for each position in numberPositions, announcing the number that belongs to that square.
 * secondVariant makes each step clear earlier highlights and also selects the "p2" clip variants.
 * Finishing the group also finishes every child episode.
 */
using System.Collections.Generic;
using UnityEngine;

public class p2t6_pattern_episode : consecutive_episodes_group
{
    [SerializeField] private visual_manager visualManager;
    [SerializeField] private board_2D_numbers_service numberService;
    [SerializeField] private string[] numberPositions;
    [SerializeField] private bool secondVariant;

    protected override void BeforeStart()
    {
        List<AbstractEpisode> eps = new List<AbstractEpisode>();
        foreach (string position in numberPositions)
        {
            highlight_number_on_board_episode numberHighlight =
                highlight_number_on_board_episode.addToGameObject(gameObject, numberService,
                    highlight_number_on_board_episode.Mode.Highlight, position, "a1", 1, secondVariant);
            string number = calculateNumberFromPosition(position);
            // For example, "5" becomes "5p2", while "16" keeps its plain clip.
            if (secondVariant && number != "16")
            {
                number += "p2";
            }
            play_sound numberSound = play_sound.addToGameObject(gameObject, number, visualManager);
            eps.Add(numberHighlight);
            eps.Add(numberSound);
        }

        episodes = eps.ToArray();
    }

    public override void FinishEpisode()
    {
        // Marks each child finished as well, whether or not it has run.
        base.FinishEpisode();
        if (episodes != null)
        {
            foreach (AbstractEpisode episode in episodes)
            {
                episode.FinishEpisode();
            }
        }
    }

    private string calculateNumberFromPosition(string position)
    {
        uint[] posInXY = BoardCoordinatesConverter.ConvertToXYFormat(position);
        uint x = posInXY[0];
        uint y = posInXY[1];
        // Column number plus row number counted from the bottom on an 8-row board: a1, which is
        // x=0 and y=7, gives 1+1=2.
        return (x + 1 + (7 - y + 1)) + "";
    }
}
