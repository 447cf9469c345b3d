/*
 * A singleton that owns a cyclic queue of hints and a hint button. SetHints replaces the queue and
 * shows the button, while ClearHints disables the running hint, drops the queue and hides the
 * button. Each button press disables the current hint and enables the next one in turn.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Система получения инструкций.
/// </summary>
public class hint_system : MonoBehaviour 
{
	#region members

	[SerializeField]
	private button hintButton;
	
	#endregion

	#region private_members

	private Queue<AbstractHint> hintsQueue;
	
	private AbstractHint currentHint;

	#endregion

	#region properties

	/// <summary>
	/// Set in Awake and cleared in OnDestroy; the static methods other than IsAvailable and
	/// GetHintButton read it without a null check, so they need a live instance.
	/// </summary>
	private static hint_system Instance
	{
		get;
		set;
	}

	#endregion

	#region public_methods

	public static void SetHints(params AbstractHint[] hints)
	{
		Instance._SetHints(hints);	
	}

	/// <summary>
	/// Очистка системы подсказок.
	/// </summary>
	public static void ClearHints()
	{
		Instance._ClearHints();
	}

	public static void DisableCurrentHint()
	{
		if (Instance.currentHint != null)
		{
			Instance.currentHint.Disable();
		}
	}

	/// <summary>
	/// Доступна ли система подсказок?
	/// </summary>
	/// <returns>true - доступна, иначе false.</returns>
	public static bool IsAvailable()
	{
		return Instance != null;
	}

	public static GameObject GetHintButton()
	{
		if (Instance != null)
		{
			return Instance.hintButton.gameObject;
		}
		
		return null;
	}

	#endregion
	
	#region MonoBehaviour_methods

	void Awake()
	{
		Instance = this;
		
		hintButton.ButtonPressed += HandleButtonPressed;
	}

	void OnDestroy()
	{
		Instance = null;

		hintButton.ButtonPressed -= HandleButtonPressed;
	}

	#endregion

	#region private_methods

	private void _SetHints(params AbstractHint[] newHints)
	{
		// Null entries are rejected here because the button handler calls Enable on whatever it
		// dequeues.
		if (newHints == null || newHints.Length == 0 || newHints.Contains(null))
		{
            throw new UnityException("trying to set empty hints");
		}
		
		this._ClearHints();

		hintsQueue = new Queue<AbstractHint>(newHints);
		
		hintButton.gameObject.SetActive(true);
	}

	private void _ClearHints()
	{
		if (currentHint != null)
		{
			currentHint.Disable();
			currentHint = null;
		}
		
		hintsQueue = null;
		
		hintButton.gameObject.SetActive(false);
	}

	private AbstractHint switchToNextHint()
	{
		currentHint = hintsQueue.Dequeue();
		// Re-enqueues the hint so the queue rotates: with A, B, C, presses enable A, B, C, then A
		// again.
		hintsQueue.Enqueue(currentHint);
		return currentHint;
	}

	private AbstractHint getCurrentHint()
	{
		return hintsQueue.Peek();
	}

	#endregion

	#region event_handlers

	private void HandleButtonPressed(object sender, EventArgs e)
	{
		// After ClearHints the queue is null, so presses are ignored until SetHints is called
		// again.
		if (hintsQueue != null)
		{
			//if there is current enabled hint
			if (currentHint != null)
			{
				//we should firstly disable it

				currentHint.Disable();
			}

			//switched to new hint
			AbstractHint newHint = switchToNextHint();
			//...enable it

			newHint.Enable();
		}
	}

	#endregion
}
