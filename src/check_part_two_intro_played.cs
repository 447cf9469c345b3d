/*
 * When leaving the scene map_episode.themeScenes[15], saves GF_WE_CAN_PLAY_PART_TWO_INTRO as 0,
 * then lets the base handler decide readiness.
 */
using UnityEngine;

public class check_part_two_intro_played : scene_event_handler
{
    public override bool OnLeaveSceneIsReady(string nextSceneName)
    {
        if (Application.loadedLevelName == map_episode.themeScenes[15])
        {
            GamePreferences.SetInt("GF_WE_CAN_PLAY_PART_TWO_INTRO", 0);
            GamePreferences.Save();
        }

        return base.OnLeaveSceneIsReady(nextSceneName);
    }
}
