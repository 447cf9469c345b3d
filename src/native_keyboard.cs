/*
 * Collects one line of text, either from the platform touch keyboard or from key presses read each
 * frame, capped at maxSymbols characters. turnOn resets state and starts a session. Update builds
 * currentInput until the input is done or cancelled. It then moves the text to inputResult,
 * latches completeResult and cancelResult, and clears turnedOn. Callers poll inputDone,
 * inputCancelled and inputText afterwards; turnOff or the next turnOn clears them.
 */
using UnityEngine;

public class native_keyboard : MonoBehaviour
{
	public enum TYPE {LETTERS, NUMBERS};
	public TYPE type = TYPE.NUMBERS;
	
	public bool transparentBack;
	public bool hideInputMobile;
	public bool capitalizeFirst;
	
	/// <summary>
	/// Length cap: Update truncates touch text to it, and key-press input completes as soon as it
	/// is reached.
	/// </summary>
	private int maxSymbols = 20;
	
	private	bool completeResult;
	private bool inputComplete;
	
	private bool cancelResult;
	private bool wasCancelled;
	
	private bool turnedOn;
	
	private string inputResult = string.Empty;
	private string currentInput = string.Empty;
	
	private TouchScreenKeyboard keyboard;
	
	/// <summary>
	/// Returns the done latch and clears it, so only the first caller after completion sees true;
	/// inputCancelled leaves its latch set.
	/// </summary>
	public bool inputDone()
	{
		bool result = completeResult;
		completeResult = false;
		return result;
	}
	
	public bool inputCancelled()
	{
		return cancelResult;
	}
	
	public string inputText()
	{
		return inputResult;
	}
	
	public string currentText()
	{
		return currentInput;
	}

	public bool onMobileOS()
	{
		bool result = false;
		result = true;
		
		return result;
	}
	
	public void reset()
	{
		inputComplete = completeResult = cancelResult = wasCancelled = false;
		
		currentInput = inputResult = string.Empty;
	}
	
	public void turnOn(int maxLength = 20)
	{
		// Ignored while a session runs, so a new maxLength takes effect only after the session
		// ends.
		if (!turnedOn)
		{
			maxSymbols = maxLength;
			
			reset();
			
			turnedOn = true;
			
			if (onMobileOS())
			{
				// Opens a number pad for NUMBERS and the default layout otherwise.
				keyboard = TouchScreenKeyboard.Open(string.Empty, type == TYPE.NUMBERS
				? TouchScreenKeyboardType.NumberPad : TouchScreenKeyboardType.Default, false, false, false, transparentBack);
			}
		}
	}
	
	public void turnOff()
	{
		reset();
		
		if (keyboard != null)
		{
			keyboard.active = false;
		}
		
		turnedOn = false;
	}
	
	public bool isOn()
	{
		return turnedOn;
	}
	
	public TouchScreenKeyboard activeKeyboard()
	{
		return keyboard;
	}
	
	/// <summary>
	/// Set on Backspace; Update removes one character and clears the flag in the same frame.
	/// </summary>
	protected bool eraseLastSymbol;
	
	protected virtual string inputSymbol(bool firstLetter = false)
	{
		string result = string.Empty;
		
		if (Input.GetKeyDown(KeyCode.Backspace))
		{
			eraseLastSymbol = true;
			
			return result;			
		}
		
		// Only the first digit key, and for LETTERS the first letter key, pressed this frame is
		// taken.
		for (int i = 0; i <= 9; ++i)
		{
			if (Input.GetKeyDown(i.ToString()))
			{
				result = i.ToString();
				
				break;
			}
		}
		
		if (type == TYPE.LETTERS)
		{
			for (char c = 'a'; c <= 'z'; ++c)
			{
				if (Input.GetKeyDown(c.ToString()))
				{
					if (capitalizeFirst)
					{
						string s = c.ToString();
						
						if (firstLetter)
						{
							result += s.ToUpper();
						}
						else
						{
							result += s.ToLower();
						}						
					}					
					else
					{
						result += c.ToString().ToUpper();
					}
					
					break;
				}
			}
		}
		
		return result;
	}
	
	void Start ()
	{
		if (onMobileOS())
			TouchScreenKeyboard.hideInput = hideInputMobile;
	}
	
	void Update ()
	{	
		if (!turnedOn)
		{
			return;
		}
		
		if (onMobileOS())
		{
			currentInput = keyboard.text;
			
			if (currentInput.Length > maxSymbols)
			{
				currentInput = currentInput.Substring(0, maxSymbols);
			}
			
			if (capitalizeFirst)
			{
				// Lowercases everything, then uppercases the first character, so "hELLO" becomes
				// "Hello".
				currentInput = currentInput.ToLower();
				
				if (currentInput.Length > 0)
				{
					if (currentInput.Length > 1)
					{
						currentInput = currentInput[0].ToString().ToUpper() + currentInput.Substring(1);
					}
					else
					{
						currentInput = currentInput.ToUpper();
					}
				}
				
			}
			
			inputComplete = keyboard.done;
			wasCancelled = keyboard.wasCanceled;
		}
		else
		{
			currentInput += inputSymbol(currentInput.Length == 0);
			
			if (eraseLastSymbol && currentInput.Length > 0)
			{
				currentInput = currentInput.Substring(0, currentInput.Length - 1);
			}
			
			eraseLastSymbol = false;
			
			// With maxSymbols 4, typing the fourth character submits without Return or Tab.
			inputComplete = Input.GetKeyDown(KeyCode.Return)|| Input.GetKeyDown(KeyCode.Tab) || currentInput.Length == maxSymbols;
			wasCancelled = false;
		}
		
		if (inputComplete || wasCancelled)
		{
			inputResult = currentInput;
			currentInput = string.Empty;
			completeResult = inputComplete;
			inputComplete = false;
			cancelResult = wasCancelled;
			wasCancelled = false;
			turnedOn = false;
		}		
	}
}
