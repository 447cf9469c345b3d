using System.Collections;
using Thread = System.Threading.Thread;
using UnityEngine;

/// <summary>
/// Эпизод, в котором активность продолжает до тех пор, пока игрок не вводит в поле ввода текст совпающий с текстом в поле expectedText. Если поле textBox не
/// содержит объекта типа textbox, то эпизодс пропускается.
/// expectedText объязательный параметр.
/// failedSoundId если не пустой, то это звук, кторый будет воспроизведен в случае если игрок наборал текст, но он не совпал с текстом expectedText. Игря
/// будет включена вновь как только зввук закончится и поле ввода очистится. Если явно не установлен параметр episodeLockedWhileSoundIsPlaying,
/// то пока звук будет проигрываться пользователь может менять текст в поле ввода, что собственно и является правильным методом использования этого
/// эпизода.
/// succeededTrySoundId если не пустой - это звук, который будет воспроизведен при правильном вводе эпизода и выходя из него.
/// episodeLockedWhileSoundIsPlaying если false, то пока waitForSoundsId, failedSoundId или succeededTrySoundId не пусты, то будут проигрываться звуки и поле
/// ввода будет очищено, но ввести новый текст будет невозможно до того как они закончатся. Если true, то каждый раз будут проигрываться звуки с
/// visualManager'а, который указан в поле visualManager. 
/// additionalDelayAfterFailedTry - дополнительное время потраченное на паузу после того один из воспроизводимых звуков подойдет к концу.
/// visualManager - менеджер проигрывавания звуков. Должен быть задан, если episodeLockedWhileSoundIsPlaying true.
/// padlockEpisodeSoundId - если передан и не пустой, то пока не встретится одно из внутренних событий, в которых этотт звук будет проигрываться,
/// эпизод находится в ожидании неопределенное время.
/// </summary>
public class expecting_players_input_into_textbox_episode : AbstractEpisode
{
    /// <summary>
    /// Seconds a wrong first letter may stay in the box during editing before it counts as a failed
    /// try.
    /// </summary>
    const float MaxInputTime = 3;

    /// <summary>
    /// Игровой объект, представляющий собой элемент управления текстовое поле.
    /// </summary>
    public GameObject textBox;

    /// <summary>
    /// Ожидаемый от игрока текст.
    /// </summary>
    public string expectedText;    

    /// <summary>
    /// Название звука об ошикочно набранном в поле ввода тексте. Существует ли такой параметр вы можете проверить выполнив предложение:
    /// Resources.Load(failedTrySound);
    /// </summary>
    public string failedTrySound; 

    /// <summary>
    /// Название звука, которые должен быть проигран при правильном вводе. Существует ли такой параметр вы можете проверить выполнив
    /// предложение: Resources.Load(МояСтрока);
    /// </summary>
    public string succeededTrySound;

    /// <summary>
    /// Если true, то в течении проигрывания звуков во время обработки эпизода единственным слушателем внутренних событий остается тот визуальный
    /// менеджер, который задан для управления этими звуками. По умолчанию параметр установлен в положение false, чтобы метод можно было запустить
    /// параллельно с другими визуальными менеджерами.
    /// </summary>
    public bool episodeLockedWhileSoundIsPlaying;

    /// <summary>
    /// Устанавливает дополнительную задержку, тем самым увеличивая время трваения эпизода после воспроизведения звука, чтобы например ребенок мог
    /// отойти от монитора. Задержка после неудачной попытки.
    /// </summary>
    public float additionalDelayAfterFailedTry;

    /// <summary>
    /// Устанавливает дополнительную задержку, тем самым увеличивая время трваения эпизода после воспроизведения звука, чтобы например ребенок мог
    /// отойти от монитора. Задержка после удачной попытки.
    /// </summary>
    public float additionalDelayAfterSucceededTry;
    
    /// <summary>
    /// Ссылка на визуальный менеджер, который должен проигрывать звуки. Такой параметр должен быть задан, когда episodeLockedWhileSoundIsPlaying равно true,
    /// либо когда указан файл со звуком выигрыша раунда: succeededTrySoundId.
    /// </summary>
    public visual_manager visualManager;

    /// <summary>
    /// Скрипт управления текстовым полем.
    /// </summary>
    textbox textboxScript;

	/// <summary>
	/// Подсказки, которые можно будет получить по касанию пользователя к этому игровому объекту.
	/// </summary>
	public AbstractHint[] hints = new AbstractHint[0];

    /// <summary>
    /// Запоминает скрипт текестового поля управлениями эпизодом, проверяет корректность настроек. Проигрывает приветственный звук, если таковой имеется.
    /// </summary>
    IEnumerator Start()
    {
        if (!ValidateInputParametersToThisScript())
        {
			FinishEpisode();
			yield break;
        }

		if (hints.Length > 0)
		{
			hint_system.SetHints(hints);
		}

        textboxScript = textBox.GetComponent<textbox>();
        // The box can never hold more characters than the answer.
        textboxScript.maxLength = expectedText.Length;

        // The order is fixed: wait for the correct word, then play the success sound, and only
        // then unlock and clear the box.
        yield return StartCoroutine(ProcessInput());
        yield return StartCoroutine(Complete());

        textboxScript.readOnly = false;
        textboxScript.Clear();
        FinishEpisode();
    }

    IEnumerator ProcessInput()
    {
        bool completed = false;
        float inputTime = 0;
        while (!completed)
        {
            // The text is compared only after editing stops, so a partly typed word does not count
            // as a failure.
            if (textboxScript.IsEditing() == false)
            {
                // The comparison is exact and case-sensitive.
                if (textboxScript.GetText() == expectedText)
                {
					if(hints.Length > 0)
					{
						hint_system.ClearHints();
					}

                    textboxScript.readOnly = true;
                    completed = true;
                }
                else if (textboxScript.GetText() != string.Empty)
                {
                    // The box is locked during the fail sound only in locked mode; otherwise the
                    // child can type while the sound plays, so the box is cleared before it.
                    if (episodeLockedWhileSoundIsPlaying) { textboxScript.readOnly = true; }
                    textboxScript.Clear();
                    yield return StartCoroutine(FailSound());
                    textboxScript.readOnly = false;
                }
            }
			else if(textboxScript.GetText() != string.Empty && textboxScript.GetText()[0] != expectedText[0])
			{
				// For example, after about 3 seconds with a wrong first letter, editing is stopped
				// and the fail sound plays.
				if(inputTime > MaxInputTime)
				{
					inputTime = 0;
					textboxScript.StopEditing();
					if (episodeLockedWhileSoundIsPlaying) { textboxScript.readOnly = true; }
					textboxScript.Reset();
					yield return StartCoroutine(FailSound());
					textboxScript.readOnly = false;
				}
				else
				{
					// The timer grows only while the first letter is wrong, and it is not reset
					// when the letter is corrected.
					inputTime += Time.deltaTime;
				}
			}

            yield return null;
        }
    }

    IEnumerator FailSound()
    {
        yield return StartCoroutine(PlaySoundCoroutine(failedTrySound, additionalDelayAfterFailedTry));
    }

    IEnumerator Complete()
    {
        yield return StartCoroutine(PlaySoundCoroutine(succeededTrySound, additionalDelayAfterSucceededTry));
    }
		
    IEnumerator PlaySoundCoroutine(string sound, float minDuration)
    {
        Coroutine playSoundCoroutine = null;
        // Only string.Empty skips the sound; a null name is passed on to the player.
        if (sound != string.Empty)
        {
            if (episodeLockedWhileSoundIsPlaying)
            {
                // Only in locked mode is the sound waited for; otherwise only minDuration is
                // waited.
                playSoundCoroutine = CoroutinesExtension.CoroutinesExtension.PlaySound(this, sound, visualManager);
            }
            else
            {
                PlaySound(sound);
            }
        }
        // The extra delay starts together with the sound, so the wait is the longer of the two,
        // not their sum.
        yield return new WaitForSeconds(minDuration);
        if (playSoundCoroutine != null)
        {
            yield return playSoundCoroutine;
        }
    }

    public override void FinishEpisode()
    {
        base.FinishEpisode();

		// Hints are cleared on every path to the end, including an early skip.
		if (hints.Length > 0)
		{
			hint_system.ClearHints();
		}
    }

    /// <summary>
    /// Метод используемый для тех же целей, что и visual_manager.playSoundEffect. Воcпроизводит звуковой файл, если он передан. Передавать ему пустой звук разрешено, и звук проигран
    /// не будет.
    /// </summary>
    /// <param name="soundID">Строковый идентификатор звука.</param>
    void PlaySound(string soundID)
    {
        if (soundID != string.Empty)
        {
            if (visualManager == null)
            {
                print("Отсутствует ссылка на скрипт, управляющий проигрыванием звуковых файлов! Звук проигран не будет");
            }
            else
            {
                // float.MaxValue as the end plays the sound until it ends.
                visualManager.play(soundID, 0, float.MaxValue);
            }
        }
    }

    bool ValidateInputParametersToThisScript()
    {
        if (textBox == null)
        {
            print("Отсутствует элемент управления textbox! Эпизод пропущен!");
            return false;
        }
        // A missing textbox component skips the episode instead of throwing.
        if (textBox.GetComponent<textbox>() == null)
        {
            print("Указанный в виде текстового поля игровой объект не является элементом управления textbox! Эпизод пропущен!");
            return false;
        }
        return true;
    }
}
