/*
 * Activates target and finishes at once; disabling, by the base class after delayToDisable or from
 * outside, deactivates target again.
 */
using UnityEngine;

/// <summary>
/// Подсказка, активирующая игровой объект.
/// </summary>
public class enable_game_object_hint : AbstractHint 
{
	#region members
	
	[SerializeField]
	private GameObject target;
	
	#endregion

	#region overrides
	
	protected override void OnEnabled()
	{
		target.SetActive(true);
		IsFinished = true;
	}
	
	protected override void OnDisabled()
	{
		target.SetActive(false);
	}

	#endregion
}
