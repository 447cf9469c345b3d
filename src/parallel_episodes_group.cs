using System.Linq;
using UnityEngine;

/// <summary>
/// Эпизод запускает все переданные ему эпизоды одновременно и отключает себя когда все эпизоды закончили работу.
/// </summary>
public class parallel_episodes_group : AbstractEpisode
{
    /// <summary>
    /// Эпизоды которые будут запущены одновременно.
    /// </summary>
    [SerializeField] AbstractEpisode[] episodes;

    void Start()
    {
        foreach (var episode in episodes)
        {
            // All children are enabled together; a child that is already finished still counts as
            // done.
            episode.enabled = true;
        }
    }

    void Update()
    {
        // All on an empty array is true, so an empty group finishes on its first Update.
        if (episodes.All(ep => ep.IsEpisodeFinished()))
        {
            FinishEpisode();
        }
    }
}
