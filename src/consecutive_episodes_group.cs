using UnityEngine;


/// <summary>
/// Эпизод группирующий другие вложенные эпизоды, чтобы выполнялись они последовательно.
/// </summary>
public class consecutive_episodes_group : AbstractEpisode
{
    /// <summary>
    /// Последовательность выполняемых эпизодов. Все эпизоды должны реализовывать интерфейс IEpisode.
    /// </summary>
    public AbstractEpisode[] episodes;

    /// <summary>
    /// Текущий активный эпизод.
    /// </summary>
    uint currentEpisodeID;

    /// <summary>
    /// Метод завершает работу текущего активного эпизода и всей цепочки эпизодов включая вложенные цепочки эпихсодов.
    /// </summary>
    public void ForceToFinishAllEpisodes()
    {
        // Only the current child is disabled; children that were already finished or never started
        // keep their own enabled state.
        episodes[currentEpisodeID].enabled = false;
        FinishEpisode();
    }

    /// <summary>
    /// Метод переопределяется в классах прямых наследниках, чтобы выполнять заддачи определенные этими классами.
    /// </summary>
    protected virtual void BeforeStart() { }

    /// <summary>
    /// При инициализации текущего (или последнего) эпизода проверяется его принадлежность классу IEpisode, т.е.
    /// выполняется контракт нужный для работы эпизодов между собой.
    /// Все вложенные эпизоды отключаются.
    /// Выполняется активация первого вложенного эпизода.
    /// </summary>
    void Start ()
    {
        // BeforeStart runs before validation, so a subclass can fill in episodes there.
        BeforeStart();
        ValidateInputParametersToThisScript();

        // Children are disabled here so none of them runs its Start before its turn; this relies
        // on this Start running before the children's own Start.
        foreach(var episode in episodes)
        {
            episode.enabled = false;
        }
        
        StartFirstEpisode();
    }

    /// <summary>
    /// После активации первого эпизода данный метод проверяет факт его завершения и в случае необходимости переходит к следующему эпизоду в
    /// цепочке эпизодов.
    /// </summary>
    void Update()
    {
        // The array is validated in Start, so the index is always in range; an empty array throws
        // there instead of here.
        IEpisode episode = episodes[currentEpisodeID];

        if (episode.IsEpisodeFinished())
        {
            StartNextEpisode();
        }
    }

    /// <summary>
    /// Метод позаботится о том, чтобы объекты эпизодов не занимали ресурсы игры в случае уничтожения этого объекта.
    /// </summary>
    void OnDestroy()
    {
        foreach(var episode in episodes)
        {
            Destroy(episode);
        }
    }

    /// <summary>
    /// Мегод запускает первый эпизод в цепочке.
    /// </summary>
    void StartFirstEpisode()
    {
        StartEpisode(0);
    }

    /// <summary>
    /// Метод проверяет является ли текущий эпизод последним и если нет, то отключает текущий эпизод и активирует следующий в цепочке.
    /// А если все эпизоды завершились, то вызывается метод IEpisode.FinishEpisode у этого объекта данного класса.
    /// </summary>
    void StartNextEpisode()
    {
        // With one episode, Length-1 is 0, so the group finishes right after its only child
        // finishes.
        if (currentEpisodeID < episodes.Length-1)
        {
            //запускаем следующее действие; 
            StartEpisode(currentEpisodeID + 1);
        }
        else
        {
            FinishEpisode();
        }
    }

    /// <summary>
    /// Метод запускает эпизод имеющий переданный ему ID.
    /// </summary>
    void StartEpisode(uint episodeID)
    {
        currentEpisodeID = episodeID;

        var episode = episodes[episodeID];

        // A child that is already finished is not enabled; the next Update sees it as finished and
        // moves on, so a run of finished children is skipped at one per frame.
        if (episode.IsEpisodeFinished())
        {
            return;
        }

        print(episode.name);
        var episodePrintText = episodes[episodeID].episodePrintText;
        if(episodePrintText != null && episodePrintText != string.Empty)
        {
            print(episodePrintText);
        }

        episodes[episodeID].enabled = true;
    }

    /// <summary>
    /// Метод проверяет входные возможные кандидаты на эпизоды.
    /// </summary>
    void ValidateInputParametersToThisScript()
    {
        // An empty group would have nothing to wait for and would fail at index 0 in Update, so it
        // is rejected.
        if (episodes == null || episodes.Length < 1)
        {
            throw new UnityException("Коллекция эпизодов episodes не должна быть пустой!");
        }

        foreach (var episode in episodes)
        {
            // Every element derives from AbstractEpisode; this check therefore relies on
            // AbstractEpisode implementing IEpisode, and a null element passes it.
            if(episode is IEpisode == false)
            {
                throw new UnityException("Один из скриптов эпизода в коллекции эпизодов episodes не реализует интерфейс IEpisode");
            }
        }
    }
}
