/*
 * Runs a drag-and-drop exercise. Start creates one piece per sprite and parks it at its start
 * position, and Update lets the mouse pick, drag and drop a piece. A drop sticks only on a free
 * cell listed in targetPositions for the same piece kind. When as many pieces are placed as there
 * are kinds, the component disables itself and enables nextComponent.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class pieces_arrange : MonoBehaviour {

	private List<piece_object.container> pieces = new List<piece_object.container>();

	/// <summary>
	/// piecesTypes, initialPieces, initialPositions and targetPositions are parallel arrays. Start
	/// iterates initialPieces, so the other three need at least as many entries.
	/// </summary>
	public piece_object.Piece[] piecesTypes;
	public Sprite[] initialPieces;
	public Vector3[] initialPositions;
	public string[] targetPositions;

	public chessboard_object chessboardComponent;
	public MonoBehaviour nextComponent;

	private piece_object.container dragging = null;
	private int piecesCounter = 0;
	private List<string> filledPositions = new List<string>();

	private void __I_AM_IOS_LINQ_HACK_FUNC() {
		List<int> X = new List<int>();
	}

	private void Start () {
		int index = 0;
		foreach (Sprite sprite in initialPieces) {
			piece_object.container p = piece_configuration.createPiece(piecesTypes[index], sprite, chessboardComponent, targetPositions[index]);
			p.gameObject.transform.position = initialPositions[index];
			pieces.Add(p);
			index++;
		}
	}
	private void Update () {
		if (Input.GetMouseButtonDown(0)) {
			if (dragging != null)
				return;

			Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z));
			foreach (Collider2D collider in Physics2D.OverlapPointAll(new Vector2(pos.x, pos.y))) {
				if (collider.gameObject != null) {
					piece_object.container result = pieces.Find((x) => { return x.gameObject == collider.gameObject; } );
					if (result != null) {
						dragging = result;
						break;
					}
				}
			}
			return;
		}
		if (Input.GetMouseButton(0)) {
			if (dragging != null) {
				Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z));
				pos.z = 0;
				dragging.gameObject.transform.position = pos;
			}
			return;
		}
		if (Input.GetMouseButtonUp(0)) {
			if (dragging != null) {
				chessboard_object.ChessboardPos _pos = chessboardComponent.getCell(dragging.gameObject.transform.position);
				// A drop on an occupied cell returns with dragging still set. The piece stays
				// grabbed: the next press skips picking, and holding the button drags it again.
				if (filledPositions.Count(x => x == _pos.ToString()) > 0) {
					//target cell already filled
					return;
				}
				string pos = _pos.ToString();
				bool target = false;
				int index = 0;
				foreach (string s in targetPositions) {
					if (s == pos) {
						// Any matching target entry of this kind is enough. For example, two white
						// rooks with targets a1 and h1 can each land on either cell.
						target = target || (piecesTypes[index] == dragging.piece);
					}
					index++;
				}
				if (target) {
					// Removing the collider keeps OverlapPointAll from finding this piece again,
					// so a placed piece can no longer be picked up.
					Destroy(dragging.gameObject.GetComponent<BoxCollider2D>());
					dragging.gameObject.transform.position = chessboardComponent.getPosition(_pos, false);
					filledPositions.Add(pos);
					dragging = null;
					piecesCounter++;
					if (piecesCounter == piecesTypes.Length) {
						enabled = false;
						if (nextComponent != null) { nextComponent.enabled = true; }
					}
				} else {
					dragging = null;
				}
			}
		}
	}
}
