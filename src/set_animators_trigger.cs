using UnityEngine;

/// <summary>
/// Устанавливает для указанных аниматторов в метку триггера указанную строку и завершает работу эпизода.
/// </summary>
public class set_animators_trigger : AbstractEpisode
{
    /// <summary>
    /// Игровые объекты содержащие аниматоры.
    /// </summary>
    [SerializeField] Animator[] animators;

    /// <summary>
    /// Метка в состоянии в которую нужно поставить состояние.
    /// </summary>
    [SerializeField] string trigger;

    /// <summary>
    /// Завершается ли работа эпизода, когда достигнуто состояние tiggir в аниматторе?
    /// </summary>
    [SerializeField] bool episodeEndsWhenTriggeredStateOfAnimationEnds;

    /// <summary>
    /// Устанавливаем метку состояния в triggir, после чего завершаем работу эпизода.
    /// </summary>
    void Start()
    {

        foreach (var anim in animators)
        {
            anim.SetTrigger(trigger);
        }

        // When the wait flag is set, nothing in this class ever finishes the episode.
        if (!episodeEndsWhenTriggeredStateOfAnimationEnds)
        {
            FinishEpisode();
        }
    }
}
