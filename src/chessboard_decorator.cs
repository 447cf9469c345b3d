/*
 * Adds and removes highlight overlays on chessboard_object's board: cell glows, corner arrows, and
 * the colour and visibility of the edge labels. Each glow or arrow is a new sprite object parented
 * to the board and recorded with its cell string, so it can be removed by cell or all at once.
 * Overlays use the board's sorting layer and an order one above the cells. Label methods index the
 * chessboard's letter and number lists, in which each file or rank owns two consecutive entries.
 */
using System.Collections.Generic;
using UnityEngine;



public class chessboard_decorator : MonoBehaviour {

	/// <summary>
	/// Values run clockwise from TopLeft; each names the cell corner where addAngleArrow places the
	/// arrow.
	/// </summary>
	public enum Direction {
		TopLeft = 0,
		TopRight = 1,
		BottomRight = 2,
		BottomLeft = 3,
	};

	/// <summary>
	/// Pairs an overlay object with the cell string it was made for, which is the lookup key for
	/// removal.
	/// </summary>
	private class PositionedObject {
		public string position;
		public GameObject self;
	}

	public chessboard_object chessboardComponent;

	public Sprite glowSprite;
	public Sprite angleArrowSprite;
	public Sprite yellowSquareSprite;

	private List<PositionedObject> glows = new List<PositionedObject>();
	private List<PositionedObject> angleArrows = new List<PositionedObject>();

	/// <summary>
	/// filled selects yellowSquareSprite instead of glowSprite. Nothing checks for an existing
	/// glow, so a cell may receive several.
	/// </summary>
	public void addGlow(string cell, bool filled = false) {
		var glow = new GameObject ("generic_glow");
		glow.transform.parent = chessboardComponent.boardParent;
		// symbol true keeps getPosition from replacing an off-board cell with the world origin.
		glow.transform.position = chessboardComponent.getPosition (chessboardComponent.fromString(cell), true);
		glow.AddComponent<SpriteRenderer> ().sprite = filled ? yellowSquareSprite : glowSprite;
		glow.GetComponent<SpriteRenderer> ().sortingOrder = chessboardComponent.sortingOrder + 1;
		glow.GetComponent<SpriteRenderer> ().sortingLayerName = chessboardComponent.sortingLayer;

		var result = new PositionedObject ();
		result.position = cell;
		result.self = glow;

		glows.Add (result);
	}
	public void removeGlow(string cell) {
		// Matches by exact cell string and removes only the first match, so with duplicates the
		// others stay.
		var index = glows.FindIndex (x => x.position == cell);
		if (index > -1) {
			GameObject.Destroy (glows [index].self);
			glows.RemoveAt (index);
		}
	}
	public void removeAllGlows() {
		foreach (var glow in glows) {
			GameObject.Destroy(glow.self);
		}
		glows.Clear ();
	}

	/// <summary>
	/// letter is the file index 0 to 7; entries letter*2 and letter*2+1 are that file's labels on
	/// the two opposite edges.
	/// </summary>
	public void setLetterColor(int letter, Color color) {
		chessboardComponent.genericLetters()[letter * 2].GetComponent<SpriteRenderer>().color = color;
		chessboardComponent.genericLetters()[letter * 2 + 1].GetComponent<SpriteRenderer>().color = color;
	}
	public void setNumberColor(int number, Color color) {
		chessboardComponent.genericNumbers() [number * 2].GetComponent<SpriteRenderer>().color = color;
		chessboardComponent.genericNumbers() [number * 2 + 1].GetComponent<SpriteRenderer>().color = color;
	}

	public void addAngleArrow(Direction direction, string cell) {
		var arrow = new GameObject ("generic_arrow");
		arrow.transform.parent = chessboardComponent.boardParent;
		arrow.AddComponent<SpriteRenderer> ().sprite = angleArrowSprite;
		arrow.GetComponent<SpriteRenderer> ().sortingOrder = chessboardComponent.sortingOrder + 1;
		arrow.GetComponent<SpriteRenderer> ().sortingLayerName = chessboardComponent.sortingLayer;

		arrow.transform.position = chessboardComponent.getPosition (chessboardComponent.fromString(cell), true);
		
		// Half a cell width, added on each axis, moves the arrow from the cell centre to a corner.
		// Example for TopRight: (+offset, +offset), with the sprite flipped vertically by scale y
		// -1.
		var offset = chessboardComponent.halfSquare ();
		switch (direction) {
		case Direction.TopLeft:
			arrow.transform.localScale = new Vector3(-1, -1, 1);
			arrow.transform.position += new Vector3(-offset, offset);
			break;
		case Direction.TopRight:
			arrow.transform.localScale = new Vector3(1, -1, 1);
			arrow.transform.position += new Vector3(offset, offset);
			break;
		case Direction.BottomRight:
			// The unflipped sprite marks the bottom-right corner; the other cases mirror it on x,
			// y or both.
			arrow.transform.localScale = new Vector3(1, 1, 1);
			arrow.transform.position += new Vector3(offset, -offset);
			break;
		case Direction.BottomLeft:
			arrow.transform.localScale = new Vector3(-1, 1, 1);
			arrow.transform.position += new Vector3(-offset, -offset);
			break;
		}

		var result = new PositionedObject ();
		result.self = arrow;
		result.position = cell;
		angleArrows.Add (result);
	}
	public void removeAngleArrow(string cell) {
		// Matches by cell string only, so the first arrow on that cell is removed whatever its
		// direction.
		var index = angleArrows.FindIndex (x => x.position == cell);
		if (index > -1) {
			GameObject.Destroy (angleArrows [index].self);
			angleArrows.RemoveAt (index);
		}
	}
	public void removeAllAngleArrows() {
		foreach (var arrow in angleArrows) {
			GameObject.Destroy(arrow.self);
		}
		angleArrows.Clear ();
	}

	/// <summary>
	/// Re-activates a file's label pair, which prepareBoard leaves inactive when switchOffSymbols
	/// is set.
	/// </summary>
	public void showLetter(int index) {
		chessboardComponent.genericLetters() [index * 2].SetActive (true);
		chessboardComponent.genericLetters() [index * 2 + 1].SetActive (true);
	}
	public void showNumber(int index) {
		chessboardComponent.genericNumbers() [index * 2].SetActive (true);
		chessboardComponent.genericNumbers() [index * 2 + 1].SetActive (true);
	}
}
