/*
 * Tints one board square for part of a clip and then restores its colour. While the clip plays,
 * the square is tinted once playback passes soundTimeStart. It is restored when the frame timer
 * exceeds soundTimeStart plus highlightDuration, and the timer resets whenever the clip is not
 * playing. With a start of 1.5 and a duration of 2, the tint appears after 1.5 s and is removed
 * after about 3.5 s.
 */
using UnityEngine;

public class highlight_square_on_sound_part_playing : MonoBehaviour
{
    [SerializeField]
    private visual_manager visualManager;
    [SerializeField]
    private bool workOnce = true;
    [SerializeField]
    private string soundId;
    [SerializeField]
    private float soundTimeStart;
    [SerializeField]
    private float highlightDuration;
    [SerializeField]    
    private string positionToHighlight;
    [SerializeField]
    private board_2D_color_highlights_service highlight_service;
    [SerializeField]
    private Color highlightColor;
    
    private float timer;
    private bool alreadyLighted;
    private Color previousColor;

    private void Update()
    {
        if (visualManager.isPlaying(soundId))
        {
            if (timer > highlightDuration + soundTimeStart)
            {
                var pos = new board_2D_position(positionToHighlight);
                highlight_service.HighlightSquareWithColor(pos.X, pos.Y, previousColor);
                alreadyLighted = false;
                enabled = !workOnce;
                return;
            }

            if (visualManager.playTime() > soundTimeStart && !alreadyLighted)
            {
                var pos = new board_2D_position(positionToHighlight);
                alreadyLighted = true;
                // The current colour is kept so the restore step can put it back.
                previousColor = highlight_service.boardService.GetSquare(pos.X, pos.Y).GetComponent<SpriteRenderer>().color;
                highlight_service.HighlightSquareWithColor(pos.X, pos.Y, highlightColor);
            }

            timer += Time.deltaTime;
        }
        else
        {
            timer = 0;
        }
    }
}
