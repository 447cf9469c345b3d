/*
 * An episode that highlights left or bottom frame labels on a frame_numbers component in Start,
 * optionally clearing both sides first, and then finishes immediately. number is the 1-based label
 * used by the single-label modes; the All modes and Clear ignore it. AddToGameObject lets code
 * attach and configure an instance, as p2t6_show_num_sequence does.
 */
using UnityEngine;

public class highlight_frame_number_episode : AbstractEpisode
{
    [SerializeField] private frame_numbers frameNumbers;
    [SerializeField] private Mode mode;
    [SerializeField] private int number;
    [SerializeField] private bool removePreviousHighlights;

    public static highlight_frame_number_episode AddToGameObject(GameObject gameObject, frame_numbers frameNumbers,
        Mode mode, int number, bool removePreviousHighlights = false)
    {
        var episode = gameObject.AddComponent<highlight_frame_number_episode>();
        episode.frameNumbers = frameNumbers;
        episode.mode = mode;
        episode.number = number;
        episode.removePreviousHighlights = removePreviousHighlights;
        return episode;
    }

    void Start()
    {
        // Clearing runs before the switch, so only the labels set in this step stay highlighted.
        if (removePreviousHighlights)
        {
            frameNumbers.removeHighlights();
        }
        switch (mode)
        {
            case Mode.Left:
                frameNumbers.highlightLeftNumber(number);
                break;
            case Mode.LeftAll:
                frameNumbers.highlightLeftNumbers();
                break;
            case Mode.Bottom:
                frameNumbers.highlightBottomNumber(number);
                break;
            case Mode.BottomAll:
                frameNumbers.highlightBottomNumbers();
                break;
            case Mode.Clear:
                frameNumbers.removeHighlights();
                break;
        }
        FinishEpisode();
    }

    public enum Mode
    {
        Left,
        LeftAll,
        Bottom,
        BottomAll,
        Clear
    }
}
