/*
 * Runs a one-off tutorial step: colliders are disabled and a hint is spoken, then the hint button
 * blinks and is passed to GameService.RedisableColliders. A reminder repeats until that button is
 * pressed, after which colliders are re-enabled and the blink is removed.
 */
using UnityEngine;
using System.Collections;

public class p1t0_tutorial : MonoBehaviour 
{
	#region Serialized unity inspector fields

	[SerializeField]
	private visual_manager visualManager;

	#endregion

	#region MonoBehaviour

	private IEnumerator Start()
	{
		GameService.DisableColliders();

		yield return StartCoroutine(Coroutines.PlaySound("extra_tutorial_hint", visualManager));

		var hintButton = hint_system.GetHintButton();
		highlightButton(hintButton);
		GameService.RedisableColliders(hintButton.collider2D);

		// Started by name so that StopCoroutine with the same string can end it.
		StartCoroutine("FiveSecondsWaiting", hintButton);

		var hintBtnScript = hintButton.GetComponent<button>();
		yield return StartCoroutine(Coroutines.WaitButtonPressed(hintBtnScript));

		StopCoroutine("FiveSecondsWaiting");

		GameService.EnableColliders();

		var highlightScript = hintButton.GetComponent<highlight_via_blink>();
		highlightScript.RemoveHighlight();

		hintButton.DestroyComponent<highlight_via_blink>();

		enabled = false;
	}

	#endregion

	#region Private methods

	private void highlightButton(GameObject button)
	{
		var highlightScript = highlight_via_blink.AddToGameObject(button, 0.3f);
		highlightScript.Highlight();
	}

	private IEnumerator FiveSecondsWaiting(GameObject hintButton)
	{
		while(true)
		{
			// The reminder period is five seconds plus the length of the press_here clip, since
			// the sound is awaited before the next wait.
			yield return new WaitForSeconds(5.0f);
			hintButton.GetComponent<Animator>().SetTrigger("shake");
			yield return StartCoroutine(Coroutines.PlaySound("press_here", visualManager));
		}
	}

	#endregion
}
