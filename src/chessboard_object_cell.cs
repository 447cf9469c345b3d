/*
 * Tags each board cell object with its square colour and its board_2D_position.
 */
using UnityEngine;

public class chessboard_object_cell : MonoBehaviour {

	public bool whiteColor;
	public board_2D_position position;
}
