using System;
using UnityEngine;

/// <summary>
/// Менеджер эпизодов, который запускает внутренние эпизоды, используя механизмы предусмотренные интерфейсом IEpisode.
/// </summary>
public class episodes_manager : MonoBehaviour
{
	/// <summary>
    /// Имя следующей сцены.
    /// </summary>
	[Obsolete]
    public string nextSceneName;

    /// <summary>
    /// Следующая сцена после того как все эпизоды из списка будут выполнены. Сцена должна быть указана в списке сцен в настройках компиляции.
    /// </summary>
    public scenes_enum nextScene;
    /// <summary>
    /// Упоминание текущей задачи.
    /// </summary>
    public string scenePrintText;

    /// <summary>
    /// Массив запускаемых эпизодов, каждый ипизод должен имплементировать интерфейс IEpisode.init
    /// </summary>
    public AbstractEpisode[] episodes;

    /// <summary>
    /// Текущий активный эпизод.
    /// </summary>
    uint currentEpisodeID;

    /// <summary>
    /// Метод завершает работу текущего активного эпизода, отключает менеджер эпизодов и загружает следующую сцену.
    /// </summary>
    public void ForceToFinishAllEpisodes()
    {
        // The current episode and this manager are switched off before the scene change is
        // requested, so no further episode is started.
        episodes[currentEpisodeID].enabled = false;
        enabled = false;
        LoadNextScene();
    }
   
	/// <summary>
	/// Метод проверяет входные данные менеджера эпизодов и запускает первый эпизод из списка.
	/// </summary>
	void Start()
	{
		ValidateInputParametersToThisScript();

		if (scenePrintText!=null && scenePrintText != string.Empty)
		{
			print(scenePrintText);
		}

        // A value from the enum overrides the deprecated string field.
        if (nextScene != scenes_enum.None)
        { 
            nextSceneName = nextScene.AsString();
        }

        // Only an empty string is tested, not null, so a null name would be passed on to the
        // dispatcher.
        if (nextSceneName != string.Empty)
        {
            scene_event_dispatcher.SetupNextSceneLoad(nextSceneName);
        }

        // Started after the set-up, as a manager with no episodes requests the change at once.
        StartFirstEpisode();
	}

	/// <summary>
	/// Метод по проверяет факт завершения текущего запущенного эпизода.
	/// </summary>
	void Update()
	{
		// An empty array never reaches this point, because StartFirstEpisode then disables the
		// manager.
		if (episodes[currentEpisodeID].IsEpisodeFinished())
		{
			StartNextEpisode();
		}
	}

    void StartFirstEpisode()
    {
        // With no episodes the manager goes straight to the next scene.
        if (episodes.Length > 0)
        {
            StartEpisode(0);
        }
        else
        {
            enabled = false;
            LoadNextScene();
        }
    }

    /// <summary>
    /// Метод проверяет является ли текущий эпизод последним, если нет, отключает текущий эпизод и запускает следующий из списка.
    /// </summary>
    void StartNextEpisode()
    {
        if (currentEpisodeID < episodes.Length - 1)
        {
            StartEpisode(currentEpisodeID + 1);
        }
        else
        {
            //отключаем менеджер эпизодов, выполнение цепочки эпизодов окончено, загружаем следующую сцену, если она назначена.
            enabled = false;
            LoadNextScene();
        }
    }

    /// <summary>
    /// Метод запускает эпизод имеющий переданный ему ID и при необходимости выводит информацию о нем при запуске.
    /// </summary>
    void StartEpisode(uint episodeID)
    {
        currentEpisodeID = episodeID;

        AbstractEpisode episode = episodes[episodeID];
        

        // An episode that is already finished is skipped on the next Update.
        if (episode.IsEpisodeFinished())
        {
            return;
        }
		print(episode.ToString());
        var episodePrintText = episodes[episodeID].episodePrintText;
        if (episodePrintText != null && episodePrintText != string.Empty)
        {
            print(episodePrintText);
        }

		episodes[episodeID].enabled = true;
    }

    void LoadNextScene()
    {
        // The name is resolved again here because the enum field may have changed since Start.
        if (nextScene != scenes_enum.None)
        { 
            nextSceneName = nextScene.AsString();
        }

        if (nextSceneName != string.Empty)
        {
            print("Загрузка сцены " + nextSceneName);
            // Start only registers the scene name; the change itself is requested here.
            scene_event_dispatcher.RequestSceneChange();
        }
    }
	
	/// <summary>
	/// Метод проверяет выполнение условий для запуска о всех дочерних эпизодов.
	/// </summary>
	void ValidateInputParametersToThisScript()
    {
        foreach (var episode in episodes)
        {
            // A null element is reported with the same message as a wrong type.
            if (episode == null || episode is AbstractEpisode == false)
            {
                throw new System.Exception("Один из скриптов эпизода в коллекции эпизодов episodes не наследует абстрактный класс AbstractEpisode");
            }
        }
    }
}
