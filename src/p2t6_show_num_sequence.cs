/*
 * Builds a six-step sequence that announces the left label 1, then the bottom label bottomNumber,
 * then their sum, and writes that sum into the bottom-row square of column bottomNumber. The steps
 * are added as components and grouped in a consecutive_episodes_group. Update polls that group
 * each frame and finishes this episode once the group reports it is done.
 */
using UnityEngine;

public class p2t6_show_num_sequence : AbstractEpisode
{
    [SerializeField] private string leftNumSound;
    [SerializeField] private string bottomNumSound;
    [SerializeField] private string sumSound;
    [SerializeField] private visual_manager visualManager;
    [SerializeField] private frame_numbers frameNumbers;
    [SerializeField] private int bottomNumber;
    [SerializeField] private board_2D_numbers_service boardNumbersService;

    /// <summary>
    /// Fixed at 1, so the sum is always bottomNumber + 1.
    /// </summary>
    private int leftNumber = 1;
    private consecutive_episodes_group epsGroup;

    void Start()
    {
        play_sound leftNumberSound = play_sound.addToGameObject(gameObject, leftNumSound, visualManager);
        highlight_frame_number_episode leftNumHightlight =
            highlight_frame_number_episode.AddToGameObject(gameObject, frameNumbers,
                highlight_frame_number_episode.Mode.Left, leftNumber, true);

        play_sound bottomNumberSound = play_sound.addToGameObject(gameObject, bottomNumSound, visualManager);
        highlight_frame_number_episode bottomNumHighlight =
            highlight_frame_number_episode.AddToGameObject(gameObject, frameNumbers,
                highlight_frame_number_episode.Mode.Bottom, bottomNumber);

        play_sound sumSoundEpisode = play_sound.addToGameObject(gameObject, sumSound, visualManager);

        // For bottomNumber 3 the sum is 4, written at x=2, y=Height-1, which is the bottom row in
        // the x, y scheme that p2t6_pattern_episode uses.
        int sum = bottomNumber + leftNumber;
        highlight_number_on_board_episode setNumberEpisode = highlight_number_on_board_episode.addToGameObject(gameObject, boardNumbersService,
            highlight_number_on_board_episode.Mode.SetNumber, BoardCoordinatesConverter.ConvertToChessNotation((uint) (bottomNumber-1),(uint) (boardNumbersService.boardService.Height-1)), "a1", sum);

        epsGroup = gameObject.AddComponent<consecutive_episodes_group>();
        epsGroup.episodes = new AbstractEpisode[]
        {
            leftNumberSound,
            leftNumHightlight,
            bottomNumberSound,
            bottomNumHighlight,
            sumSoundEpisode,
            setNumberEpisode
        };

        // Unity calls Start only on enabled components, so disabling each step keeps them from all
        // running as soon as they are added.
        foreach (AbstractEpisode e in epsGroup.episodes)
        {
            e.enabled = false;
        }
    }

    void Update()
    {
        if (epsGroup.IsEpisodeFinished())
        {
            FinishEpisode();
        }
    }
}
