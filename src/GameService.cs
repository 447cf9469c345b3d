using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Pauses and resumes the game through the separate pause helpers, and resets stored progress.
/// </summary>
public static class GameService
{
	// получить информацию о том, стоит ли вообще игра (время, работа scripts и 
	// воспроизведение аудио)	
	public static bool IsGameFullPaused()
	{
		// Counts as fully paused only when audio, time and scripts are all paused; animators and
		// colliders are not checked.
		return AudioPause.IsPaused() && TimePause.IsPaused() && ScriptsPause.IsPaused();
	}

	// остановить игру целиком, параметр scriptsThatShouldNotBePaused указывает,
	// какие скрипты останавливать не стоит
	public static void PauseGame(List<MonoBehaviour> scriptsThatShouldNotBePaused = null)
	{
		// Scripts are paused first, and time is set to zero last.
		PauseScripts(scriptsThatShouldNotBePaused);
		PauseAnimators();
		PauseAudio();
		PauseTime();
	}

	// запустить игру целиком
	public static void UnpauseGame()
	{
		UnpauseScripts();
		UnpauseAnimators();
		UnpauseAudio();
		UnpauseTime();
	}

	// остановить работу scripts, параметр 'scriptsThatShouldNotBePaused' указывает,
	// какие скрипты останавливать не стоит
	public static void PauseScripts(List<MonoBehaviour> scriptsThatShouldNotBePaused = null)
	{ ScriptsPause.Pause(scriptsThatShouldNotBePaused); }

	// остановить всех аниматоров, вследствие чего анимации будут приостановлены
	public static void PauseAnimators()
	{ AnimatorsPause.Pause(); }

	// остановить всё аудио
	public static void PauseAudio()
	{ AudioPause.Pause(); }

	// остановить глобальное воспроизведение времени в Unity
	public static void PauseTime()
	{ TimePause.Pause(); }

	// запустить работу всех отстановленных ранее scripts
	public static void UnpauseScripts()
	{ ScriptsPause.Unpause(); }

	// запустить всех аниматоров, которые были остановлены предыдущими вызовами данного метода
	public static void UnpauseAnimators()
	{ AnimatorsPause.Unpause(); }

	// возобновить воспроизведение всех аудио-элементов
	public static void UnpauseAudio()
	{ AudioPause.Unpause(); }

	// возобновить глобальное воспроизведение времени в Unity
	public static void UnpauseTime()
	{ TimePause.Unpause(); }

	// отключить коллайдеры в плоскости 2D, кроме указанных
	public static void DisableColliders(params Collider2D[] collidersThatShouldNotBeDisabled)
	{ ColliderPause.Pause(collidersThatShouldNotBeDisabled); }

	// включить отключённые ранее коллайдеры и заново отключить все, кроме указанных
	public static void RedisableColliders(params Collider2D[] collidersThatShouldNotBeDisabled)
	{
		// Colliders must be enabled again first: while paused, Pause does nothing, so the new
		// exception list would be ignored.
		EnableColliders();
		DisableColliders(collidersThatShouldNotBeDisabled);
	}

	// включить коллайдеры в плоскости 2D, отключённые ранее
	public static void EnableColliders()
	{ ColliderPause.Unpause(); }

	// сбросить весь прогресс игрока на самое начало
	public static void ResetProgress()
	{
		// устанавливаем часть и текущий сценарий (которые взаимосвязаны) на самое начало
		GameService.ChangeProgress(0, null);

		// сброс сохраненного прогресса проигрывания обучения игре
		TutorialService.ResetTutorial();

		// сброс сохранённых настроек части 21
		GamePreferences.DeleteKey("castle_part_21_v");
		GamePreferences.DeleteKey("style_of_castle_part_21");
		GamePreferences.Save();
	}

	// сбросить прогресс сбора наград игроком
	public static void ResetRewards()
	{
		// сбрасываем полученные награды
		foreach (var height in Enum.GetNames(typeof(reward_enum)))
		{
			// Each reward_enum name is used as a preference key, so adding an enum member adds one
			// more key to reset.
			GamePreferences.DeleteKey(height);
		}

		GamePreferences.Save();
	}

	// изменить текущую часть и сценарий игрока
	public static void ChangeProgress(int part, string scene)
	{
		// устанавливаем текущую часть
		GamePreferences.SetInt("GF_CURRENT_PART", part);

		// для частей до второй разрешаем воспроизведение интро второй части
		if (part < 2)
			GamePreferences.SetInt("GF_WE_CAN_PLAY_PART_TWO_INTRO", 1);

		// сохраняем текущий и последний сыгранный сценарий
		GamePreferences.SetString("GF_CURRENT_THEME", scene);
		// The current and last played theme are always set to the same value.
		GamePreferences.SetString("GF_LAST_PLAYED_THEME", scene);
		GamePreferences.Save();
	}
}
