using UnityEngine;

/// <summary>
/// Данный эпизод проигрывает указанной звуковой файл. С событиями и воздействия влияют на проигрывание файла.
/// </summary>
public class play_sound : AbstractEpisode
{
    /// <summary>
    /// Имя файла со звуком.
    /// </summary>
    [SerializeField] string fileName;

    /// <summary>
    /// Ссылка на компонент, отвечающий за проигрывание звуков.
    /// </summary>
    [SerializeField] visual_manager visualManager;

    /// <summary>
    /// Будет ли эпизод переходить в состояние огдидания окончания проигрывания звука файла, т.е. если finishedIntantly равно  false, то звук должен закончить играть
    /// чтобы данный эпизод перешел в состояние отмены или в состояние finishStateId.
    /// </summary>
    [SerializeField] bool finishInstantly;

    /// <summary>
    /// Play_sound может быть запущен параллельно с уже воспроизводимым звуком.
    /// </summary>
    [SerializeField] bool soundShouldBePlayedSimultaneouslyWithOthers;

    /// <summary>
    /// Builds the episode from code. The fields are set before the first frame, so Start sees them.
    /// </summary>
    public static play_sound addToGameObject(GameObject gameObject, string fileName, visual_manager visualManager, bool finishInstantly = false, bool soundShouldBePlayedSimultaneouslyWithOthers = false)
    {
        var obj = gameObject.AddComponent<play_sound>();
        obj.fileName = fileName;
        obj.visualManager = visualManager;
        obj.finishInstantly = finishInstantly;
        obj.soundShouldBePlayedSimultaneouslyWithOthers = soundShouldBePlayedSimultaneouslyWithOthers;
        return obj;
    }

    /// <summary>
    /// Воспроизводит указанный файл с звуком с позиции start до позиции finish, если при этом finish установлен, как float.MaxValue, то файл
    /// проигрывается, пока не закончится.
    /// </summary>
    void Start()
    {
        if (soundShouldBePlayedSimultaneouslyWithOthers)
        {
            // A simultaneous sound is not waited for; the episode finishes at once.
            visualManager.playSoundEffect(fileName);
            FinishEpisode();
        }
        else
        {
            // After finishInstantly, Update can still call FinishEpisode again while this
            // component stays enabled.
            visualManager.play(fileName, 0);
            if (finishInstantly)
            {
                FinishEpisode();
            }
        }
    }

    /// <summary>
    /// Проверяет закончилось ли проигрывание файла и если это так, то отменяется работа эпизода вообще или переходит в состояние, установленное параметро
    /// finishStateId по окончанию проигрывания. Параметр finishInstantly позволяет моментально огменить работу эпизода или перейти в состяние finishStateId
    /// и эпизод продолжит обработку со звуком в фоновом режиме.
    /// </summary>
    void Update()
    {
        // In simultaneous mode this check also runs and may call FinishEpisode again.
        if(!visualManager.isPlaying(fileName))
        {
            FinishEpisode();
        }
    }
}
