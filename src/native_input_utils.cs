/*
 * Wraps a native_keyboard for one numeric answer, checked against an expected number. When not on
 * mobile, the keyboard opens at construction. On mobile it opens only after a click lands on the
 * given collider, and the shared indicator blinks until then. Mistake and cancel results are
 * stored in flags and read back once.
 */
using UnityEngine;

public class native_input_utils
{
	/// <summary>
	/// Shared by all instances; the constructor and inputActive send blink_start and blink_stop to
	/// it when it is set.
	/// </summary>
	private static GameObject blinkIndicator = null;
	
	public static void SetIndicator(GameObject indicator)
	{
		blinkIndicator = indicator;
	}
	
	private bool mobile;
	private native_keyboard keyboard;
	private Collider2D collider;
	private int count;
	private bool active;
	private bool userMistaken;
	private bool wasCancelled;	
	
	public native_input_utils(native_keyboard keyboardScript, Collider2D inputActivationCollider, int symbolsCount)
	{
		keyboard = keyboardScript;
		mobile = keyboard.onMobileOS();		
		count = symbolsCount;
		collider = inputActivationCollider;
		if (!mobile)
		{
			keyboard.turnOn(count);			
			active = true;
		}
		else
			if (blinkIndicator)
				blinkIndicator.SendMessage("blink_start");
	
	}			

	public bool inputActive(bool activate = false)
	{
		// Passing true clears active; only the mobile click branch below sets it again.
		if (activate)
			active = false;
		if (mobile && !active && Input.GetMouseButtonDown(0))
		{
			Vector3 target = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			
			// Converts the click to world space and compares every 2D collider under it with the
			// one given at construction.
			Collider2D[] colliders = Physics2D.OverlapPointAll(new Vector2(target.x, target.y));
                
			foreach (var col in colliders)
			{
				if (col == collider)
				{
					keyboard.turnOn(count);
					active = true;
					
					if (blinkIndicator)
						blinkIndicator.SendMessage("blink_stop");
					
					break;
				}
			}
		}
		return active;	
	}
	
	public bool checkEnteredNumber(int correct)
	{
		int input = -1;
		bool success = int.TryParse(keyboard.inputText(), out input);
		
		userMistaken = false;
		
		// inputText is filled only when the keyboard finishes or is cancelled. Any such result
		// turns the keyboard off, and a wrong or unparsable number sets userMistaken.
		if (success || keyboard.inputDone() || keyboard.inputCancelled())
		{
			keyboard.turnOff();
			if (success && correct == input)
			{				
				return true;
			}
			else
			{			
				userMistaken = true;
			}
		}			
			
		return false;
	}
	
	public bool checkEnteredNumber(int correct, out int input)
	{		
		// An empty submission or a cancel counts as both a cancel and a mistake and returns -1.
		// inputDone clears its flag when read, so the later check sees false.
		if (keyboard.inputDone() && string.IsNullOrEmpty(keyboard.inputText()) || keyboard.inputCancelled())
		{
			input = -1;
			
			wasCancelled = true;
			
			userMistaken = true;
			
			return false;
		}	
		
		int cleanRead = -1;
		
		bool success = int.TryParse(keyboard.inputText(), out cleanRead);
		
		if (success)
			input = cleanRead;
		else
			input = -1;
		
		userMistaken = false;
		
		if (success || keyboard.inputDone() || keyboard.inputCancelled())
		{
			keyboard.turnOff();
			if (success && correct == cleanRead)
			{				
				return true;
			}
			else
			{			
				userMistaken = true;
			}
		}			
			
		return false;
	}	
	
	/// <summary>
	/// This and cancelled each return their flag and reset it, so every mistake or cancel is
	/// reported to one caller only.
	/// </summary>
	public bool checkMistakeAndClear()
	{
		bool result = userMistaken;
		userMistaken = false;
		return result;
	}
	
	public bool cancelled()
	{
		bool cancel = wasCancelled;
		wasCancelled = false;
		return cancel;
	}
}
