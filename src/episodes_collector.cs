using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Данный скрипт позволяет иерархически группировать вложенные эпизоды и запускать их в одном параллельном эпизоде, чтобы затем запустить этот эпизод
/// из менеджера эпизодов (episodes_manager). Данный эпизод сразу же завершается после отправки группы эпизодов в менеджер эпизодов внутри которого эти
/// эпизоды запустятся.
/// </summary>
public class episodes_collector : AbstractEpisode
{
    /// <summary>
    /// Ссылка на объект - менеджер эпизодов, которому будут отправлены на выполнение группы эпизодов перечисленные ниже.
    /// </summary>
    public episodes_manager episodesManager;

    /// <summary>
    /// Группы эпизодов, которые будут отправлены менеджеру эпизодов на выполнение. Каждый класс группы эпизодов должн реализовывать интерфейс
    /// IEpisodesGroup.
    /// </summary>
    public List<episodes_group> episodesGroups;
    
    /// <summary>
    /// Appends the episodes of all groups to the end of the manager's list. The manager reads its
    /// array fresh on every Update, so the appended items run after its current ones.
    /// </summary>
    private void Start()
    {
        if (episodesManager == null)
        {
            // A missing manager is logged and the episode finishes at once, so the chain does not
            // stall.
            print("Отсутствует ссылка на менеджер эпизодов!");
            FinishEpisode();
            return;
        }

        var newEpisodes = new List<AbstractEpisode>();
        foreach (var episodeGroup in episodesGroups)
        {
            newEpisodes.AddRange(episodeGroup.GetEpisodes());
        }

        // For example, 3 existing episodes plus 2 collected ones give a new array of 5, with the
        // collected ones at indices 3 and 4.
        var allEpisodes = new AbstractEpisode[episodesManager.episodes.Length +  newEpisodes.Count];
        episodesManager.episodes.CopyTo(allEpisodes, 0);
        newEpisodes.CopyTo(allEpisodes, episodesManager.episodes.Length);
        episodesManager.episodes = allEpisodes;

        FinishEpisode();
    }
}
