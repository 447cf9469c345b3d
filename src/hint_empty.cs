using UnityEngine;

/// <summary>
/// Пустая подсказка - подставка до тех пор, пока
/// настоящие подсказки не будут созданы
/// </summary>
public class hint_empty : AbstractHint
{
	protected override void OnEnabled()
	{
		// Finishes at once, so it only waits delayToDisable and then turns off.
		IsFinished = true;
	}
	
	protected override void OnDisabled()
	{
		
	}
}
