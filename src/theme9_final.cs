/*
 * Queues gf_theme10 and grants the Game_19 reward, then the Start coroutine waits frame by frame
 * while IsPlayerRewardingNow() is true before requesting the scene change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class theme9_final : MonoBehaviour {
    // Use this for initialization
    IEnumerator Start() {
        scene_event_dispatcher.SetupNextSceneLoad("gf_theme10", -1.0f, false);
        rewards_system.GetInstance().Reward(reward_enum.Game_19);
        while (rewards_system.GetInstance().IsPlayerRewardingNow()) {
            yield return null;
        }
        scene_event_dispatcher.RequestSceneChange();
    }//end function

}//end class
