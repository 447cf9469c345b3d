using UnityEngine;

/// <summary>
/// Данный эпизод проигрывает указанной звуковой файл. С событиями и воздействия влияют на проигрывание файла.
/// </summary>
public class play_sound_partially : AbstractEpisode
{
    /// <summary>
    /// Имя файла со звуком.
    /// </summary>
    [SerializeField] string soundID;

    /// <summary>
    /// Ссылка на компонент, отвечающий за проигрывание звуков.
    /// </summary>
    [SerializeField] visual_manager visualManager;

    /// <summary>
    /// Звук начеет проигрываться с этой отметки в секундах от начала файла со звуком.
    /// </summary>
    [SerializeField] float start;

    /// <summary>
    /// Звук закончит проигрываться на этой указанной в секундах отметке. Параметр параметр finish должен быть > start. Если установлен в
    /// float.MaxValue, то звук проигрывается до конца.
    /// </summary>
    [SerializeField] float finish = float.MaxValue;

    /// <summary>
    /// Будет ли эпизод переходить в состояние огдидания окончания проигрывания звука файла, т.е. если finishedIntantly равно  false, то звук должен закончить играть
    /// чтобы данный эпизод перешел в состояние отмены или в состояние finishStateId.
    /// </summary>
    [SerializeField] bool finishInstantly = false;

    /// <summary>
    /// Воспроизводит указанный файл с звуком с позиции start до позиции finish, если при этом finish установлен, как float.MaxValue, то файл
    /// проигрывается, пока не закончится.
    /// </summary>
    void Start()
    {
        // Both branches pass the same arguments, since finish equals float.MaxValue in the else
        // branch.
        if (finish < float.MaxValue)
        {
            visualManager.play(soundID, start, finish);
        }
        else
        {
            visualManager.play(soundID, start, float.MaxValue);
        }

        if (finishInstantly)
        {
            FinishEpisode();
        }
    }

    /// <summary>
    /// Проверяет закончилось ли проигрывание файла и если это так, то отменяется работа эпизода вообще или переходит в состояние, установленное параметро
    /// finishStateId по окончанию проигрывания. Параметр finishInstantly позволяет моментально огменить работу эпизода или перейти в состяние finishStateId
    /// и эпизод продолжит обработку со звуком в фоновом режиме.
    /// </summary>
    void Update()
    {
        // The end is detected by the sound stopping, which includes being stopped at finish.
        if (!visualManager.isPlaying(soundID))
        {
            FinishEpisode();
        }
    }
}
