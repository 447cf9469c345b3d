/*
 * An episode that writes a number into every board square, column by column, and then finishes at
 * once. Each value comes from activity_38_episode.CalculateExpectedNumber for that position.
 */
using UnityEngine;

public class p2t6_fill_board_numbers : AbstractEpisode
{
    [SerializeField] private board_2D_numbers_service boardNumbersService;

    void Start()
    {
        board_2D_service boardService = boardNumbersService.boardService;
        for (uint x = 0; x < boardService.Width; x++)
        {
            for (uint y = 0; y < boardService.Height; y++)
            {
                board_2D_position position = new board_2D_position(x, y);
                boardNumbersService.setNumber(position, activity_38_episode.CalculateExpectedNumber(position, boardService));
            }
        }
        FinishEpisode();
    }
}
