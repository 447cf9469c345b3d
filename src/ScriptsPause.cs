using System.Collections.Generic;
using UnityEngine;

public static partial class ScriptsPause
{
	// переменная, показывающая, были ли остановлены скрипты или нет
	private static bool scriptsPaused;

	// коллекция скриптов, которые были остановлены предыдущим вызовом метода Pause(),
	// к которому можно будет возвращаться при вызове метода Unpause();
	// это нужно для того, чтобы не запускать те скрипты, которые были остановлены
	// до вызова метода Pause()
	private static List<MonoBehaviour> scriptsStoppedDuringPause = new List<MonoBehaviour>();
	
	// определить, сделан ли полный вызов(ы) метода Pause() вообще и не было ли после этого
	// ни одного вызова метода Unpause()
	public static bool IsPaused()
	{ return scriptsPaused; }

	// остановить работу скриптов; параметр 'scriptsThatShouldNotBePaused' указывает,
	// какие скрипты останавливать не стоит
	public static void Pause(IList<MonoBehaviour> scriptsThatShouldNotBePaused = null)
	{
		// A null list means no exceptions, so every enabled script is disabled.
		if (scriptsThatShouldNotBePaused == null)
			scriptsThatShouldNotBePaused = new List<MonoBehaviour>();

		if (!scriptsPaused)
		{
			// перебираем все скрипты на сцене
			foreach (var script in Object.FindObjectsOfType<MonoBehaviour>())
			{
				// не отключаем только те скрипты, которые передали в этот метод в виде параметра, 
				// которые уже отключены или же реализуют интерфейс INotPausable 
				if (scriptsThatShouldNotBePaused.IndexOf(script) == -1 && script.enabled 
					&& !(script is INotPausable))
				{
					// Scripts implementing INotPausable are skipped, which keeps pause menus and
					// similar scripts running.
					script.enabled = false;
					scriptsStoppedDuringPause.Add(script);
				}
			}

			scriptsPaused = true;
		}
	}

	// возобновить работу скриптов, которые были остановлены предыдущим вызовом Pause()
	public static void Unpause()
	{
		// запрет всех действий, если скрипты не были приостановлены (нужно для того, чтобы
		// игрок не смог каким-нибудь способом запустить скрипты, которые к игре как раз таки и не
		// относятся -- скрипты для меню и пр.)
		if (scriptsPaused)
		{
			// Only the scripts disabled by Pause are re-enabled; scripts that were already off
			// stay off.
			foreach (var script in scriptsStoppedDuringPause)
			{
				// проверка на то, что скрипт ещё существует
				if (script != null)
					script.enabled = true;
			}

			scriptsStoppedDuringPause.Clear();
			scriptsPaused = false;
		}
	}
}
