/*
 * Plays a one-time tutorial after the first reward. It marks the scene as completed before playing
 * anything, then plays a voice clip, flickers the star counter and plays a second clip. It
 * disables itself at the end, which the scene script waits for. Unity calls Start only on first
 * enable.
 */
using System.Collections;
using UnityEngine;

public class p1t1_tutorial : MonoBehaviour
{
    [SerializeField]
    private visual_manager visualManager;

    private IEnumerator Start()
    {
        if (TutorialService.IsCompletedIn(scenes_enum.P1_1))
        {
            this.enabled = false;
            yield break;
        }

        TutorialService.SetCompletedIn(scenes_enum.P1_1);

        yield return StartCoroutine(Coroutines.PlaySound("extra_first_star", visualManager));
        yield return StartCoroutine(FlickerStarCounter());
        yield return StartCoroutine(Coroutines.PlaySound("extra_point_to_stars", visualManager));

        this.enabled = false;
    }
    
    private IEnumerator FlickerStarCounter()
    {
        var rewardSystem = rewards_system.GetInstance();

        // Without a rewards system instance the flicker is skipped and the sequence goes on.
        if (rewardSystem == null)
        {
            yield break;
        }

        var rewardPanel = rewardSystem.RewardPanel;

        yield return StartCoroutine(Coroutines.Flicker(rewardPanel, 3, 0.3f));
    }
}
