using System.Collections.Generic;
using UnityEngine;
	
/// <summary>
/// Pauses playing audio sources except the background music, and records each source's play
/// position.
/// </summary>
public static class AudioPause
{
	// переменная, показывающая, было ли приостановлено воспроизведение аудио или нет
	private static bool audioPaused;

	// пары из ссылок на Audio Source(ы) и количества времени, прошедшего на данный момент 
	// для текущего проигрываемого файла
	private static List<KeyValuePair<AudioSource, float>> audioSourceTimePairs =
		new List<KeyValuePair<AudioSource, float>>();

	// определить, сделан ли полный вызов(ы) метода Pause() вообще и не было ли после этого
	// ни одного вызова метода Unpause()
	public static bool IsPaused()
	{ return audioPaused; }

	// остановить воспроизведение всех аудио-файлов, за исключением того, который используется для 
	// фоновой мелодии
	public static void Pause()
	{
		if (!audioPaused)
		{
			// сообщаем visual_manager о постановке игры на паузу
			visual_manager.PauseGameMessage();

			// собственно, делаем останов воспроизведения аудио-файлов, но сохраняем информацию 
			// о том, сколько уже прошло времени на данный момент проигрывания звука, дабы потом мы
			// с этим звуком могли продолжить с нужного места, если возникнет такая необходимость;
			// воспроизводимые звуки запоминаем для дальнейшего возобновления воспроизведения
			foreach (var audio in Object.FindObjectsOfType<AudioSource>())
			{
				// сохраняем только те аудио-файлы, которые идут в данный момент, более того, 
				// эти аудио-файлы НЕ должны относиться к музыкальному фону, потому что 
				// фоновая музыка будет воспроизводиться в любом случае
				if (!audio.isPlaying || audio == BackgroundMusicController.AudioSource)
					continue;

				// The play position is saved before Pause so that Unpause can resume from the same
				// point.
				audioSourceTimePairs.Add(new KeyValuePair<AudioSource, float>(audio, audio.time));
				audio.Pause();
			}

			audioPaused = true;
		}
	}

	// возобновить воспроизведение всех аудио-файлов, которые были остановлены предыдущим вызовом Pause()
	public static void Unpause()
	{
		if (audioPaused)
		{
			// запускаем заново теперь уже остановленные ранее аудио-файлы, причём запускаем 
			// файлы в ровно том месте, в котором их приостановили, поэтому и запоминали их ранее 
			// в Pause()
			foreach (var audio in audioSourceTimePairs)
			{
				// The time is restored before Play, because Play would otherwise start the clip
				// from the beginning.
				audio.Key.time = audio.Value;
				audio.Key.Play();
			}

			// очищаем коллекцию, которая свою роль на данный момент сыграла (она содержит элементы,
			// которые теперь больше не нужны)
			audioSourceTimePairs.Clear();

			// сообщаем visual_manager о снятии игры с паузы
			visual_manager.UnpauseGameMessage();

			// visual_manager is told about the pause before sources are collected, and about the
			// unpause only after they restart.
			audioPaused = false;
		}
	}
}
