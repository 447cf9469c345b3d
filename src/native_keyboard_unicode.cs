/*
 * Turns one frame of keyboard input into text: a backspace sets eraseLastSymbol and returns empty
 * text, NUMBERS mode takes one pressed digit key, and LETTERS mode takes the frame's typed text.
 */
using UnityEngine;


public class native_keyboard_unicode : native_keyboard {

	protected override string inputSymbol( bool firstLetter = false) {
		string result = string.Empty;

		eraseLastSymbol = false;
		if ( Input.inputString.Contains( "\b")) {
			eraseLastSymbol = true;
			return result;
		}

		if ( type == TYPE.NUMBERS) {
			for ( int i = 0; i <= 9; i++) {
				if ( Input.GetKeyDown( i.ToString())) {
					result = i.ToString();
					break;
				}
			}
		}

		if ( type == TYPE.LETTERS && Input.inputString.Length > 0) {
			// When capitalizing, only the first character is uppercased and the rest are
			// lowercased.
			if ( capitalizeFirst && firstLetter) {
				result += Input.inputString.ToUpper()[0] + Input.inputString.ToLower().Substring( 1);
			} else {
				result += Input.inputString.ToLower();
			}
		}

		return result;
	}

}
