using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Disables enabled 2D colliders, except those listed, and remembers which ones it disabled.
/// </summary>
public class ColliderPause
{
	// переменная, показывающая, были ли отключены коллайдеры на плоскости 2D или нет
	private static bool paused = false;

	// коллекция коллайдеров на плоскости 2D, которые были отключены предыдущим вызовом метода Pause(),
	// чтобы при вызове Unpause() включить только их, а не те, которые были отключены до вызова Pause()
	private static List<Collider2D> scriptsStoppedDuringPause = new List<Collider2D>();
	
	// определить, сделан ли полный вызов(ы) метода Pause() вообще и не было ли после этого
	// ни одного вывоза метода Unpause()
	public static bool IsPaused()
	{ return paused; }

	// отключить все включённые компоненты Collider2D;
	// параметр 'collidersThatShouldNotBeDisabled' указывает, какие Collider-ы отключать не нужно
	public static void Pause(ICollection<Collider2D> collidersThatShouldNotBeDisabled = null)
	{
		// A null list means no exceptions, so every enabled collider is disabled.
		if (collidersThatShouldNotBeDisabled == null)
			collidersThatShouldNotBeDisabled = new List<Collider2D>();

		// запрет на повторный вызов (чтобы по миру не бродили дубликаты объектов коллекции и т.п.)
		if (!paused)
		{
			// останавливаем все Collider-ы гейм-объектов, найденные через Object.FindObjectsOfType()
			foreach (var collider in Object.FindObjectsOfType<Collider2D>())
			{
				// если элемент не следует отключать (например, коллайдер, который помимо 
				// межобъектных отношений, работает ещё и как кнопка), то мы просто
				// пропускаем этот момент
				if (collidersThatShouldNotBeDisabled.Contains(collider))
					continue;

				// отключаем те элементы, которые ещё не были отключены
				if (collider.enabled)
				{
					// Colliders that were already disabled are not recorded, so Unpause leaves
					// them off.
					collider.enabled = false;

					// помещаем отключенные элементы (коллайдеры) в коллекцию, чтобы потом их можно
					// было вернуть (включить) обратно
					scriptsStoppedDuringPause.Add(collider);
				}
			}

			// While paused, further Pause calls change nothing, even when they pass a different
			// exception list.
			paused = true;
		}
	}

	// возобновить работу всех коллайдеров через свойство комп. Collider2D enabled, которые были
	// отключены предыдущим вызовом Pause()
	public static void Unpause()
	{
		// запрет всех действий, если коллайдеры не были отключены
		if (paused)
		{
			// A destroyed collider compares equal to null under Unity's overloaded equality, so it
			// is skipped.
			foreach (var script in scriptsStoppedDuringPause)
			{
				// проверка на то, что элемент ещё существует
				if (script != null)
				{
					// возобновляем работу элементов, которые были отключены предыдущим вызовом
					// Pause()
					script.enabled = true;
				}
			}

			// очищаем коллекцию, в которой содержались элементы, которые мы только что 'запустили'
			// (включили) через свойство enabled комп. Collider2D
			scriptsStoppedDuringPause.Clear();

			paused = false;
		}
	}
}
