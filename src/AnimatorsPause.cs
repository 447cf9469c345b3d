using System.Collections.Generic;
using UnityEngine;
	
/// <summary>
/// Disables enabled animators and remembers exactly which ones, so that Unpause re-enables only
/// those.
/// </summary>
public static class AnimatorsPause
{
	// переменная, показывающая, были ли остановлены аниматоры или нет
	private static bool animatorsPaused = false;

	// коллекция аниматоров, которые были остановлены (соответстенно - запомнены) при 
	// вызове метода Pause(), к которому можно будет возвращатьс при вызове метода Unpause();
	// это нужно для того, чтобы не запускать те аниматоры, которые были остановлены
	// до вызова метода Pause()
	private static List<Animator> animatorsStoppedDuringPause = new List<Animator>();
	
	// определить, сделан ли полный вызов(ы) метода Pause() вообще и не было ли после этого
	// ни одного вызова метода Unpause()
	public static bool IsPaused()
	{ return animatorsPaused; }

	// остановить работу всех аниматоров
	public static void Pause()
	{
		// запрет на повторный вызов (чтобы по миру не блуждали дубликаты аниматоров, которые нужно 
		// будет запускать, если, например, Pause() 2 раза вызывается)
		if (!animatorsPaused)
		{
			// Animators on objects with a NotPausable component are left running.
			foreach (var animator in Object.FindObjectsOfType<Animator>())
			{
				// останавливаем только работающие аниматоры, проверку на существующие ссылки 
				// здесь дополнительно не стоит производить, потому что при вызове Object.FindObjectsOfType() 
				// никогда не бывает отсутствия ссылок
				if (animator.enabled && animator.gameObject.GetComponent<NotPausable>() == null)
				{
					animator.enabled = false;
					animatorsStoppedDuringPause.Add(animator);
				}
			}

			// Repeated Pause calls are ignored until Unpause runs, so the list never holds
			// duplicates.
			animatorsPaused = true;
		}
	}

	// возобновить работу всех аниматоров, которые были остановлены предыдущим вызовом Pause()
	public static void Unpause()
	{
		// запрет всех действий, если аниматоры не были приостановлены
		// (нужно для того, чтобы игрок не смог каким-нибудь способом запустить аниматоров, которые
		// к игре как раз таки и не относятся -- скрипты для меню и пр.)
		if (animatorsPaused)
		{
			foreach (var animator in animatorsStoppedDuringPause)
			{
				// проверка здесь нужна, чтобы быть уверенным, что аниматор-то ещё существует
				// (ведь аниматоры и их гейм-объекты могли уже к этому моменту быть уничтожены по ходу
				// прохождения игры игроком)
				if (animator)
					animator.enabled = true;
			}

			// Cleared after re-enabling, so the next Pause starts from an empty list.
			animatorsStoppedDuringPause.Clear();
			animatorsPaused = false;
		}
	}
}
