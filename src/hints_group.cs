using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Группировка подсказок.
/// </summary>
/// 
/// При включении вызывает поведение каждой из коллекции подсказок. 
/// При выключении выключает работу каждой из подсказок коллекции 
/// (но не гарантирует корректного выключения их поведения - 
/// только инициирует процесс выключения, в случае если 
/// выключения подсказок достигается путем нажатия на
/// кнопку выключения, или аналогичное поведение)
public class hints_group : AbstractHint
{
	/// <summary>
	/// Коллекция подсказок для группы.
	/// </summary>
	[SerializeField]
	private List<AbstractHint> hints;

	/// <summary>
	/// The children run at the same time; each finishes and disables on its own.
	/// </summary>
	protected override void OnEnabled ()
	{
		//enabling a behaviour for every hint in a collection of hints of a group of hints.
		foreach (AbstractHint hint in hints)
		{
			hint.Enable();
		}
	}
	
	protected override void OnDisabled ()
	{
		//disabling a behaviour for every hint in a collectionof of hints.
		foreach (AbstractHint hint in hints)
		{
			// Disable returns at once for children that are already off.
			hint.Disable();
		}
	}
	
	protected override void OnUpdate ()
	{
		// The group finishes only after every child has disabled itself; a child that never
		// finishes keeps the group running.
		foreach (AbstractHint hint in hints)
		{
			if (hint.enabled)
			{
				return;
			}
		}
		
		IsFinished = true;
		return;
	}
}
