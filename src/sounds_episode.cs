using UnityEngine;

public class sounds_episode : AbstractEpisode
{
	// идентификаторы звуковых файлов, которые нужно воспроизвести последовательно
	public string[] soundsIDs;

	// ссылка на скрипт visual_manager, работающий со звуковыми файлами
	public visual_manager visualManager;
		
	// переменная, в которой будет указываться текущий по очереди воспроизведения звук
	// в переменной soundsIDs
	private uint currentSoundIDIndex = 0;

	// Use this for initialization
	private void Start()
	{
		// A null or empty list finishes the episode at once, so Update never indexes an empty
		// array.
		if (soundsIDs == null || currentSoundIDIndex >= soundsIDs.Length)
		{
			FinishEpisode();
			return;
		}

		PlayFirstSound();
		return;
	}
	
	// Update is called once per frame
	private void Update()
	{
		// Polled every frame: once the current sound stops, the next one starts, so sounds never
		// overlap and always play in array order.
		if (!visualManager.isPlaying(soundsIDs[currentSoundIDIndex]))
		{
			// Checks the index against the array end, so for 3 sounds the episode finishes after
			// index 2 stops.
			if (IsCurrentSoundLast())
				FinishEpisode();
			else
				PlayNextSound();
		}
	}

	// проверить, является ли текущим (проигрываемым сейчас) звуком последний элемент 
	// в массиве soundsIDs
	private bool IsCurrentSoundLast()
	{ return currentSoundIDIndex + 1 >= soundsIDs.Length; }

	// воспроизвести первый звук в массиве soundsIDs
	private void PlayFirstSound()
	{ PlaySound(0); }

	// воспроизвести следующий звук в массиве soundsIDs
	private void PlayNextSound()
	{ PlaySound(currentSoundIDIndex + 1); }

	// воспроизвести звук в массиве soundsIDs по указанному индексу
	private void PlaySound(uint index)
	{
		// The index is unsigned, so only the upper bound needs checking.
		if (index >= soundsIDs.Length)
			throw new System.Exception("Неверно указан номер идентификатора звукового файла!");

		// Stored before playing so Update polls the sound that was just started.
		currentSoundIDIndex = index;
		visualManager.play(soundsIDs[index], 0f, float.MaxValue);
	}

	// проверить правильно ли указаны параметры в этом скрипте в плане наличия ссылок и тд.
	private void ValidateInputParametersToThisScript()
	{
		if (visualManager == null)
			throw new System.Exception("Отсутствует ссылка на скрипт visual_manager, " +
				"работающий со звуковыми файлами");
	}
}
