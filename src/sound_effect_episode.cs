using UnityEngine;

public class sound_effect_episode : AbstractEpisode
{
	// ссылка на скрипт visual_manager, работающий со звуковыми файлами
	[SerializeField]
	private visual_manager visualManager;

	// идентификатор звукового файла, который нужно воспроизвести
	[SerializeField]
	private string soundID;

	/// <summary>
	/// The sound is only started here, not waited on, so the episode finishes at once while the
	/// sound keeps playing at 0.25 volume.
	/// </summary>
	private void Start()
	{
		// Checked first so a missing visual_manager stops the episode with a clear message before
		// any sound call.
		ValidateScriptSettings();
		visualManager.playSoundEffect(soundID, 0.25f);
		FinishEpisode();
	}

	// выполнить проверку правильности настроек одноимённых параметров
	private void ValidateScriptSettings()
	{
		if (visualManager == null)
			throw new UnityException("Отсутствует ссылка на скрипт visual_manager, " + 
			"работающий со звуковыми файлами!");
	}
}
