using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Группа эпизодов, которые должны выполняться вместе. Представляет собой компонент, которому необходимо добавить ссылки на те эпизоды, которые должны
/// выполняться параллельно. Любой запускающий эпизод должен завершится, чтобы выполнение перешло к другим эпизодам. Когда все эпизоды завершаться, данная
/// группа эпизодов завершится тоже.
/// Группа ипизодов распознается менеджером эпизодов при помощи интерфейса IEpisodesGroup, благодаря чему получает возможность инициализировать их
/// правильно.
/// </summary>
public class episodes_group : MonoBehaviour, IEpisodesGroup
{
    /// <summary>
    /// The list itself is returned, not a copy, so a caller's AddRange sees its current contents.
    /// </summary>
    public List<AbstractEpisode> episodes;
    
    public List<AbstractEpisode> GetEpisodes()
    {
        return episodes;
    }
}
