/*
 * Holds the sound, board and highlight services shared by activity episodes.
 */
using UnityEngine;

public class P2Theme2MiniGameManager : MonoBehaviour
{
    public visual_manager visualManager;
    public board_2D_service boardService;
    public board_2D_color_highlights_service highlightService;
}
