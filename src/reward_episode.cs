/*
 * Asks the shared reward system to reward the named game and finishes the episode when the reward
 * is confirmed, when Reward returns false, or when there is no reward system. If a reward sound is
 * set, finishing waits until that sound stops playing. Start subscribes to the reward event before
 * calling Reward and unsubscribes again when Reward returns false.
 */
using UnityEngine;
/// <summary>
/// Эпизод представляет собой скрипт фасад для системы наград.
/// </summary>
public class reward_episode : AbstractEpisode
{
    /// <summary>
    /// Название игры за которую выдается награда.
    /// </summary>
    public reward_enum nameOfGameThatWasWon;
    [SerializeField] string rewardSoundID;
    [SerializeField] visual_manager visualManager;
    bool episodeCanBeFinished = false;
    void Start()
    {
        ValidateScriptSettings();
        var rewardSystem = rewards_system.GetInstance();
        if (rewardSystem == null)
        {
            Debug.LogWarning("rewarding " + nameOfGameThatWasWon + ": null reward system");
            episodeCanBeFinished = true;
            return;
        }
        // Subscribed before calling Reward, so a notification raised during that call still
        // reaches this episode.
        rewardSystem.PlayerHasBeenRewarded += OnPlayerHasBeenRewarded;
        if (!rewardSystem.Reward(nameOfGameThatWasWon))
        {
            rewardSystem.PlayerHasBeenRewarded -= OnPlayerHasBeenRewarded;
            episodeCanBeFinished = true;
        }
    }

    void Update()
    {
        if (episodeCanBeFinished)
        {
            if (rewardSoundID != null && rewardSoundID != string.Empty)
            {
                if (visualManager == null)
                {
                    throw new UnityException("Отсутствует ссылка на скрипт, управляющий воспроизведением звуковых файлов!");
                }
                if (visualManager.isPlaying(rewardSoundID))
                {
                    return;
                }
            }
            // Cleared before finishing so FinishEpisode runs once even if Update keeps being
            // called.
            episodeCanBeFinished = false;
            FinishEpisode();
        }
    }

    void OnPlayerHasBeenRewarded()
    {
        // Unsubscribes itself so a later reward does not reach this episode.
        rewards_system.GetInstance().PlayerHasBeenRewarded -= OnPlayerHasBeenRewarded;
        episodeCanBeFinished = true;
    }

    void ValidateScriptSettings()
    {
        if (nameOfGameThatWasWon == reward_enum.None)
        {
            throw new UnityException("Не указано имя выигранной игры, за которую должна быть получена награда!");
        }
    }
}
