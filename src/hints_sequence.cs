/*
 * Runs child hints one after another: each frame it checks whether the current child is still
 * enabled and, once it is not, enables the next one; after the last child it finishes. Disabling
 * stops every child.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Последовательность подсказок.
/// </summary>
public class hints_sequence : AbstractHint
{
	/// <summary>
	/// Коллекция подсказок для последовательности.
	/// </summary>
	[SerializeField]
	private List<AbstractHint> hints;

	private int counter;

	protected override void OnEnabled()
	{
		if (hints.Count > 0)
		{
			counter = 0;
			hints[counter].Enable();
		}
		else
		{
			IsFinished = true;
		}
	}
	
	protected override void OnUpdate()
	{
		if (!hints[counter].enabled)
		{
			counter += 1;
			
			if (counter >= hints.Count)
			{
				IsFinished = true;
			}
			else
			{
				hints[counter].Enable();
			}
		}
	}

	protected override void OnDisabled ()
	{
		foreach (AbstractHint hint in hints)
		{
			hint.Disable();
		}
	}
}
