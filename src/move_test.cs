/*
 * Decorates the board once at startup with glows, red and yellow label colors and an angle arrow
 * at e2. Each frame it then advances the e2-to-e4 move by the frame time, and removes the e3 glow
 * whenever move returns false.
 */
using UnityEngine;

public class move_test : MonoBehaviour {

	public piece_configuration configuration;

	private void Start() {
		GetComponent<chessboard_decorator>().addGlow("e3", false);
		GetComponent<chessboard_decorator>().addGlow("e4", true);
		GetComponent<chessboard_decorator>().setLetterColor(0, Color.red);
		GetComponent<chessboard_decorator>().setLetterColor(1, Color.red);
		GetComponent<chessboard_decorator>().setNumberColor(6, Color.yellow);
		GetComponent<chessboard_decorator>().setNumberColor(7, Color.yellow);
		GetComponent<chessboard_decorator>().addAngleArrow(chessboard_decorator.Direction.TopLeft, "e2");
	}
	private void Update() {
		if (!configuration.move("e2", "e4", Time.deltaTime)) {
			GetComponent<chessboard_decorator>().removeGlow("e3");
		}
	}
}
