/*
 * Runs a drill where one piece is moved a fixed number of times on the shared board, with an
 * on-screen counter of the moves left. Start registers the piece with configurationComponent at
 * initialPlacing and builds the counter panel. Update then alternates between reading a click on a
 * legal cell and animating the piece there through configurationComponent.move. piecePosition,
 * targetPosition and weMoving carry state between frames, and clicks are ignored while weMoving is
 * set. After movesNumber completed moves the component disables itself, destroys the panel and
 * enables nextComponent.
 */
using UnityEngine;

public class chess_moves : MonoBehaviour {

	public piece_configuration configurationComponent;

	/// <summary>
	/// Moves needed before the drill ends; boardNumbers is indexed by movesNumber minus the moves
	/// made, so it needs at least movesNumber + 1 sprites.
	/// </summary>
	public int movesNumber = 5;

	public piece_object.Piece pieceToMove;
	public Sprite pieceSprite;

	public MonoBehaviour nextComponent;

	public Sprite boardSprite;
	public Sprite crossSprite;

	public Sprite[] boardNumbers;

	public string initialPlacing = "e2";

	private string piecePosition;
	private string targetPosition;

	/// <summary>
	/// Completed moves, raised only after the movement animation finishes.
	/// </summary>
	private int movesCounter;

	private GameObject visibleNumber;

	private GameObject board;
	private GameObject cross;

	private bool weMoving = false;

	/// <summary>
	/// Places the panel sprite with its pivot at the bottom-right screen corner, the world point of
	/// (Screen.width, 0), then positions the cross and the number relative to the panel's rendered
	/// size, so a different boardSprite moves them too. Sorting orders 3 and 4 above the chessboard
	/// draw the panel and its overlays over the cells.
	/// </summary>
	private void prepareNumberBoard() {
		board = new GameObject("generic_board");
		board.transform.parent = configurationComponent.chessboardComponent.boardParent;
		board.AddComponent<SpriteRenderer>().sprite = boardSprite;
		board.GetComponent<SpriteRenderer>().sortingOrder = configurationComponent.chessboardComponent.sortingOrder + 3;
		board.GetComponent<SpriteRenderer>().sortingLayerName = configurationComponent.chessboardComponent.sortingLayer;

		Vector3 boardPosition = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0));
		board.transform.position = new Vector3(boardPosition.x, boardPosition.y);

		cross = new GameObject("generic_board_cross");
		cross.transform.parent = configurationComponent.chessboardComponent.boardParent;
		cross.AddComponent<SpriteRenderer>().sprite = crossSprite;
		cross.GetComponent<SpriteRenderer>().sortingOrder = configurationComponent.chessboardComponent.sortingOrder + 4;
		cross.GetComponent<SpriteRenderer>().sortingLayerName = configurationComponent.chessboardComponent.sortingLayer;
		
		// The cross goes 90% of the panel width left of its pivot and 85% of its height up.
		cross.transform.position = new Vector3(board.transform.position.x - board.renderer.bounds.size.x * 0.9f, board.transform.position.y + board.renderer.bounds.size.y * 0.85f);

		// Counter 0 shows boardNumbers[movesNumber], the full count.
		decreaseNumber (0);
	}

	/// <summary>
	/// Creates a fresh number object rather than swapping the sprite, so callers destroy the old
	/// visibleNumber first. Example: movesNumber 5 and counter 2 show boardNumbers[3].
	/// </summary>
	private void decreaseNumber(int counter) {
		visibleNumber = new GameObject("generic_board_number");
		visibleNumber.transform.parent = configurationComponent.chessboardComponent.boardParent;
		visibleNumber.AddComponent<SpriteRenderer>().sprite = boardNumbers[movesNumber - counter];
		visibleNumber.GetComponent<SpriteRenderer>().sortingOrder = configurationComponent.chessboardComponent.sortingOrder + 4;
		visibleNumber.GetComponent<SpriteRenderer>().sortingLayerName = configurationComponent.chessboardComponent.sortingLayer;
		
		visibleNumber.transform.position = new Vector3(board.transform.position.x - board.renderer.bounds.size.x * 0.1f, board.transform.position.y + board.renderer.bounds.size.y * 0.9f);
	}

	// Use this for initialization
	void Start () {
		// Registers the piece in the shared configuration list at initialPlacing; piecePosition
		// tracks its cell from here on.
		configurationComponent.getConfiguration().Add(piece_configuration.createPiece(pieceToMove, pieceSprite, configurationComponent.chessboardComponent, initialPlacing));
		piecePosition = initialPlacing;
		prepareNumberBoard ();
	}
	
	// Update is called once per frame
	void Update () {

		if (weMoving) {
			// move advances the piece by this frame's time and returns false once it has arrived;
			// only then do the piece's cell and the counter change.
			if (!configurationComponent.move(piecePosition, targetPosition, Time.deltaTime)) {
				piecePosition = targetPosition;
				weMoving = false;
				
				++movesCounter;
				if (movesCounter == movesNumber) {
					enabled = false;
					Destroy(board);
					Destroy(cross);
					Destroy(visibleNumber);

					if (nextComponent != null) {
						nextComponent.enabled = true;
					}
				}
			}
		} 
		else if (Input.GetMouseButtonDown(0)) {

			Vector3 v=Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// Every collider under the pointer is tried, and the cell comes from the hit object's
			// position, so any collider sitting on a cell maps to that cell.
			Collider2D[] array=Physics2D.OverlapPointAll(new Vector2(v.x, v.y));
			
			foreach(Collider2D c in array) {
				if(c.gameObject != null) {
					string target = configurationComponent.chessboardComponent.getCell(c.gameObject.transform.position).ToString();
		
					if(configurationComponent.isLegal(piecePosition, target, false)) {
						Destroy(visibleNumber);
						// The visible counter drops on the click, before the move animates, while
						// movesCounter rises only when the move ends.
						decreaseNumber(movesCounter + 1);

						targetPosition = target;
						weMoving = true;
						// Stops at the first legal hit, so one click starts at most one move.
						return;
					}
				}
			}
		} 
	}
}
