using UnityEngine;

/// <summary>
/// Активирует звуковую подсказку с помощью указанного игрового объекта, содержащего компонент
/// visual_manager, воспроизведя очередной звуковой файл; если подсказка отмечена как переопределенная,
/// то она отключается сразу же после запуска воспроизведения очередного звукового файла по сравнению
/// со звуковыми подсказками без переопределения, которые должны отключаться только после воспроизведения
/// своего звукового файла (либо при отключении машины состояний)
/// </summary>
public class partial_sound_hint : AbstractHint
{
    /// <summary>
    /// Ссылка на игровой объект со скриптом visual_manager.cs
    /// </summary>
    [SerializeField]
    private visual_manager visualManager;
    /// <summary>
    /// Быстрый идентификатор звукового файла, который будет воспроизводиться
    /// таким способом же, как воспроизводятся реплики персонажей
    /// </summary>
    [SerializeField]
    private string sound;
    /// <summary>
    /// Момент времени, начиная с которого будет воспроизводиться указанный звуковой файл
    /// </summary>
    [SerializeField]
    private float timeStart;
    /// <summary>
    /// Устанавливает, будет ли немедленно отключена подсказка в случае начала воспроизведения
    /// звукового файла или будет ожидаться конец воспроизведения звукового файла (true - да)
    /// </summary>
    [SerializeField]
    private bool finishInstantly;
    /// <summary>
    /// Время, вплоть до которого будет проигрываться указанный звуковой файл
    /// </summary>
    [SerializeField]
    private float timeFinish = float.MaxValue;
	
    /// <summary>
    /// Запускает воспроизведение указанного звукового файла
    /// </summary>
    protected override void OnEnabled()
    {
        // Plays only the part of the clip from timeStart to timeFinish. timeFinish defaults to
        // float.MaxValue, so unless it is set in the inspector the clip plays to its natural end.
        visualManager.play(sound, timeStart, timeFinish);
		
        //Палка о двух концах: подсказка отключается сразу же, даже если фактического
        //воспроизведения указанного звукового файла ещё не начиналось, что может привести к "рассинхрону" между
        //изображением и звуком (ошибки второго типа :) !)
        if (finishInstantly)
        {
            // With finishInstantly the hint counts as done as soon as playback has been requested.
            // OnDisabled then leaves the clip running, so an instant hint hands its sound over and
            // lets it play out.
            IsFinished = true;
        }
    }
	
    /// <summary>
    /// Отслеживает воспроизведение указанного звукового файла и отключает подсказку по завершении воспроизведения
    /// </summary>
    protected override void OnUpdate()
    {
        // The base update runs before the playback check, so the common finishing logic of
        // AbstractHint sees this frame first.
        base.OnUpdate();
		
        // The parameterless isPlaying asks whether anything is playing, not this particular clip.
        // A different clip started meanwhile keeps the hint alive until that clip ends too.
        if (!visualManager.isPlaying())
        {
            IsFinished = true;
        }
    }
	
    /// <summary>
    /// Проверяет, необходимо ли прервать воспроизведение указанного звукового файла (т.е. если подсказка
    /// работала в режиме переопределения, то воспроизведение было бы прервано в случае отключения подсказки,
    /// если бы не данная проверка)
    /// </summary>
    protected override void OnDisabled()
    {
        // Stops playback only while this hint's own clip is playing, and only for a hint that
        // waits for its clip. Another clip started in between is not cut off.
        if (visualManager.isPlaying(sound) && !finishInstantly)
        {
            visualManager.stop();
        }
    }
}
