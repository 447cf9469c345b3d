/*
 * Builds and maps an 8x8 chessboard of sprite cells centred on boardParent, with file and rank
 * labels on all four edges. ChessboardPos holds a zero-based file and rank and converts to
 * algebraic text such as "e2", and fromString goes the other way. getPosition turns a cell into
 * the world centre of its square and getCell turns a world point back into a cell; both honour
 * inverseBoard, which mirrors the board through its centre. Start calls prepareBoard, which
 * instantiates the cells with optional colliders and the label objects whose lists the decorator
 * reads through genericLetters and genericNumbers.
 */
using System.Collections.Generic;
using UnityEngine;



public class chessboard_object : MonoBehaviour {

	/// <summary>
	/// x is the file and y the rank; out-of-range values are kept but flagged invalid, which label
	/// placement uses with -1 and 8.
	/// </summary>
	public class ChessboardPos { // 0:7 0:7
		public readonly int x;
		public readonly int y;
		
		private bool valid;
		
		public ChessboardPos(int i, int j) {
			x = i;
			y = j;
			valid = x > -1 && x < 8 && y > -1 && y < 8;
		}
		public bool isInvalid() {
			return !valid;
		}

		public override string ToString ()
		{
			// 97 is the character code of 'a', so x=4, y=1 becomes "e2".
			return new string((char)(97 + x), 1) + (y + 1).ToString();
		}

		public static bool operator==(ChessboardPos a, ChessboardPos b) {
			return a.x == b.x && a.y == b.y;
		}
		public static bool operator!=(ChessboardPos a, ChessboardPos b) {
			return a.x != b.x || a.y != b.y;
		}
	}

	public Sprite[] letterSprites;
	public Sprite[] numberSprites;
	public Sprite whiteCellSprite;
	public Sprite blackCellSprite;
	public bool touchable;
	public bool inverseBoard;
	public bool switchOffSymbols;
	
	public Color symbolsColor = Color.white;
	public string sortingLayer = "Background";
	public int sortingOrder = 5;

	public Transform boardParent;
	public Vector2 symbolOffset;
	
	/// <summary>
	/// Indexed [file][rank] after prepareBoard, holding the 64 cell objects.
	/// </summary>
	private List<List<GameObject>> cells = new List<List<GameObject>>();
	private List<GameObject> letters = new List<GameObject>();
	private List<GameObject> numbers = new List<GameObject>();

	/// <summary>
	/// Inverse of ToString: "e2" gives (4, 1). The rank part goes through int.Parse, which throws
	/// on non-digits, and a file letter outside a to h yields an invalid position.
	/// </summary>
	public ChessboardPos fromString(string cell) {
		int h = cell[0] - 'a';
		int v = int.Parse (cell.Substring (1)) - 1;
		
		return new ChessboardPos(h, v);
	}

	/// <summary>
	/// Inverts getPosition by taking the offset from boardParent in cell units, adding 3.5 and
	/// rounding. Example: a point 0.5 cells right of boardParent gives 0.5 + 3.5 = 4, file e.
	/// Points off the board give out-of-range, invalid positions, which are not rejected here.
	/// Width comes from the black cell sprite and height from the white one.
	/// </summary>
	public ChessboardPos getCell(Vector3 worldPos) {
		if(inverseBoard) {
			// On a mirrored board each index becomes 7 - n, so a1 sits at the top right.
			return new ChessboardPos(7 - Mathf.RoundToInt((worldPos.x - boardParent.transform.position.x) / blackCellSprite.bounds.size.x + 3.5f), 7 - Mathf.RoundToInt((worldPos.y - boardParent.transform.position.y) / whiteCellSprite.bounds.size.y + 3.5f));
		}

		return new ChessboardPos(Mathf.RoundToInt((worldPos.x - boardParent.transform.position.x) / blackCellSprite.bounds.size.x + 3.5f), Mathf.RoundToInt((worldPos.y - boardParent.transform.position.y) / whiteCellSprite.bounds.size.y + 3.5f));
	}
	/// <summary>
	/// Returns the world centre of a square on a board centred on boardParent: file x lies (x -
	/// 3.5) cell widths from it, so file 0 is 3.5 widths left and file 7 3.5 right. Invalid cells
	/// return Vector3.zero unless symbol is true, which lets labels use rows and columns -1 and 8,
	/// one cell outside the edge.
	/// </summary>
	public Vector3 getPosition(ChessboardPos pos, bool symbol = false) {

		if (pos.isInvalid () && !symbol)
			return Vector3.zero;

		if (inverseBoard) {
			return new Vector3((7 - pos.x - 3.5f) * blackCellSprite.bounds.size.x + boardParent.transform.position.x, (7 - pos.y - 3.5f) * whiteCellSprite.bounds.size.y + boardParent.transform.position.y);
		}

		return new Vector3((pos.x - 3.5f) * blackCellSprite.bounds.size.x + boardParent.transform.position.x, (pos.y - 3.5f) * whiteCellSprite.bounds.size.y + boardParent.transform.position.y);
	}

	/// <summary>
	/// Builds one template object per colour, instantiates a copy for each of the 64 squares, then
	/// destroys the templates, so only the copies remain.
	/// </summary>
	private void prepareBoard() {
		var blackCellObject = new GameObject ("generic_black_cell");
		var whiteCellObject = new GameObject ("generic_white_cell");

		blackCellObject.AddComponent<SpriteRenderer>().sprite = blackCellSprite;
		whiteCellObject.AddComponent<SpriteRenderer>().sprite = whiteCellSprite;

		blackCellObject.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayer;
		whiteCellObject.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayer;

		blackCellObject.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder;
		whiteCellObject.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder;

		for (int i = 0; i < 8; ++i) {
			cells.Add (new List<GameObject>());
			for(int j = 0; j < 8; ++j) {

				bool whiteColor = i % 2 == 0;
				bool jIsEven = j % 2 == 0;
				// A square is white when its file and rank differ in parity, so (0,0), a1, is
				// black.
				bool w = jIsEven && !whiteColor || !jIsEven && whiteColor;
			
				cells[i].Add (Instantiate(w ? whiteCellObject : blackCellObject) as GameObject);
				cells[i][j].transform.parent = boardParent;
				cells[i][j].transform.position = getPosition(new ChessboardPos(i, j));

				var cellComponent = cells[i][j].AddComponent<chessboard_object_cell>();
				cellComponent.whiteColor = w;
				// The stored board_2D_position flips the rank as 7 - j, so a1 is stored as (0, 7).
				cellComponent.position = new board_2D_position((uint)i, (uint)(7 - j));

				if (touchable) {
					// Without a collider a cell cannot be found by Physics2D.OverlapPointAll,
					// which the click handling uses.
					cells[i][j].AddComponent<BoxCollider2D>();
				}
			}
		}

		Destroy (blackCellObject);
		Destroy (whiteCellObject);

		// Mirrored boards place labels on the opposite sides, so the inward direction flips.
		float offsetSign = inverseBoard ? -1f : 1f;
		int counter = 0;
		foreach (var s in letterSprites) {
			var letter = new GameObject("generic_letter");
			var letterSprite = letter.AddComponent<SpriteRenderer>();
			letterSprite.sprite = s;
			letterSprite.sortingLayerName = sortingLayer;
			letterSprite.sortingOrder = sortingOrder;
			letterSprite.color = symbolsColor;
			
			// Cloned before positioning, so the copy carries the sprite settings but gets its own
			// position below.
			var anotherLetter = Instantiate(letter) as GameObject;
			// Each file gets one label at rank 8 and one at rank -1, each nudged inward by
			// symbolOffset.y; they are appended consecutively, so letters[2k] and letters[2k+1]
			// belong to file k.
			letter.transform.position = getPosition(new ChessboardPos(counter, 8), true) + new Vector3(0, -symbolOffset.y * offsetSign);
			anotherLetter.transform.position = getPosition(new ChessboardPos(counter, -1), true) + new Vector3(0, symbolOffset.y * offsetSign);
			
			letter.transform.parent = boardParent;
			anotherLetter.transform.parent = boardParent;

			letters.Add(letter);
			letters.Add(anotherLetter);

			// Switched-off labels are still created and listed, so the decorator can show them
			// later.
			if (switchOffSymbols) {
				letter.SetActive(false);
				anotherLetter.SetActive(false);
			}
			
			++counter;
		}
		counter = 0;
		foreach (var s in numberSprites) {
			var number = new GameObject("generic_number");
			var numberSprite = number.AddComponent<SpriteRenderer>();
			numberSprite.sprite = s;
			numberSprite.sortingLayerName = sortingLayer;
			numberSprite.sortingOrder = sortingOrder;
			numberSprite.color = symbolsColor;
			
			var anotherNumber = Instantiate(number) as GameObject;
			
			// Rank labels sit in columns -1 and 8, nudged inward by symbolOffset.x; numbers[2k]
			// and numbers[2k+1] belong to rank k.
			number.transform.position = getPosition(new ChessboardPos(-1, counter), true) + new Vector3(symbolOffset.x * offsetSign, 0);
			anotherNumber.transform.position = getPosition(new ChessboardPos(8, counter), true) + new Vector3(-symbolOffset.x * offsetSign, 0);
			
			number.transform.parent = boardParent;
			anotherNumber.transform.parent = boardParent;

			numbers.Add(number);
			numbers.Add(anotherNumber);
			
			if (switchOffSymbols) {
				number.SetActive(false);
				anotherNumber.SetActive(false);
			}
			
			++counter;
		}
	}

	/// <summary>
	/// Returns the field list itself, which callers index in pairs per rank.
	/// </summary>
	public List<GameObject> genericNumbers() {
		return numbers;
	}
	public List<GameObject> genericLetters() {
		return letters;
	}


	// Use this for initialization
	void Start () {
		prepareBoard ();
	}

	/// <summary>
	/// Half the width of a black cell, used to move overlays from a square's centre to its edge.
	/// </summary>
	public float halfSquare() {
		return blackCellSprite.bounds.size.x * 0.5f;
	}
}
