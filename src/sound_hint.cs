using UnityEngine;

/// <summary>
/// Активирует звуковую подсказку с помощью указанного игрового объекта, содержащего компонент
/// visual_manager, с воспроизведением файла в полном объеме (с начала и до конца), если подсказка не отмечена
/// как переопределенная - в противном случае воспроизведение указанного звукового файла будет прерываться
/// их проигрывания при выходе из текущей подсказки
/// </summary>
public class sound_hint : AbstractHint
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
    /// Устанавливает, будет ли немедленно отключена подсказка в случае начала воспроизведения
    /// звукового файла или будет ожидаться конец воспроизведения звукового файла (true - да)
    /// </summary>
    [SerializeField]
    private bool finishInstantly;
	
    /// <summary>
    /// Запускает воспроизведение указанного звукового файла
    /// </summary>
    protected override void OnEnabled()
    {
        // The clip always plays from its start to its natural end. Only the stop in OnDisabled can
        // cut it short.
        visualManager.play(sound, 0, float.MaxValue);
		
        //Палка о двух концах: подсказка отключается сразу же, даже если фактического
        //воспроизведения указанного звукового файла ещё не начиналось, что может привести к "рассинхрону" между
        //изображением и звуком (ошибки второго типа :) !)
        if (finishInstantly)
        {
            // Finishing here means OnDisabled skips the stop, so an instant hint's clip keeps
            // playing after the hint ends.
            IsFinished = true;
        }
    }
	
    /// <summary>
    /// Отслеживает воспроизведение указанного звукового файла и отключает подсказку по завершении воспроизведения
    /// </summary>
    protected override void OnUpdate()
    {
        // Base handling comes first, so AbstractHint's finishing logic sees the frame before the
        // playback check does.
        base.OnUpdate();
		
        // This checks whether any clip is playing, not only this one. Another clip started
        // meanwhile keeps the hint running.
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
        // A waiting hint stops only its own clip. A clip started by someone else after this hint
        // began is left playing.
        if (visualManager.isPlaying(sound) && !finishInstantly)
        {
            visualManager.stop();
        }
    }
}
