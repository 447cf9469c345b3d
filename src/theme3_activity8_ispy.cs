/*
 * Plays an intro, then runs three i-spy episodes in turn. A reward is granted after each episode,
 * and praise clips play after the first and third. A StateProcessor walks a fixed state list, and
 * processISpy enables an episode on first entry and advances once that episode reports it is
 * finished. Once the list is empty, it hides lifeElements, disables itself and enables
 * theme3_cut1_walking_right on the same GameObject.
 */
using UnityEngine;


public class theme3_activity8_ispy : MonoBehaviour
{
	private enum States {
		CowboyLetsPlay,
        TouchGreen,
        RewardGreen,
        TouchBlue,
        TouchYellow,
        RewardYellow,
 	}
    public GameObject backgroundObject;
    [SerializeField] private GameObject lifeElements;
    /// <summary>
    /// Needs at least three entries: indices 0, 1 and 2 serve the green, blue and yellow rounds.
    /// </summary>
    public i_spy_episode[] ispyEpisodes;
    StateProcessor<States> stateProcessor = new StateProcessor<States>();
    private visual_manager visualManager;
	// Use this for initialization
	void Start ()
    {
        visualManager = GetComponent<visual_manager>();
        scene_event_dispatcher.SetupNextSceneLoad(scenes_enum.P1_4);
        // There is no reward state between TouchBlue and TouchYellow, so the blue round leads
        // straight into the yellow one.
        stateProcessor.addStates(States.CowboyLetsPlay, States.TouchGreen, States.RewardGreen, States.TouchBlue, States.TouchYellow, States.RewardYellow);
        if (lifeElements != null)
        {
            lifeElements.SetActive(true);
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
	    switch (stateProcessor.stateName())
	    {
            case States.CowboyLetsPlay:
	            if (stateProcessor.firstPass())
	            {
	                visualManager.play("cowboy_lets_play", 0.0f, float.MaxValue);
	            }
	            if (!visualManager.isPlaying())
	            {
	                stateProcessor.nextState();
	            }
	            break;
            case States.TouchGreen:
                processISpy(ispyEpisodes[0], reward_enum.Game_08_1);
                break;
            case States.RewardGreen:
                if (stateProcessor.firstPass())
                {
                    visualManager.play("good_job", 0.0f, float.MaxValue);
                    // Returning on the first pass skips updateTime for that frame.
                    return;
                }
                else
                {
                    // The condition passed is true once good_job has stopped and rewards_system
                    // reports no reward in progress.
                    stateProcessor.nextState(!visualManager.isPlaying("good_job") && !rewards_system.IsRewardingNow());
                }
                break;
            case States.TouchBlue:
                processISpy(ispyEpisodes[1], reward_enum.Game_08_2);
                break;
            case States.TouchYellow:
                processISpy(ispyEpisodes[2], reward_enum.Game_08_3);
                break;
            case States.RewardYellow:
                if (stateProcessor.firstPass())
                {
                    visualManager.play("fantastic", 0.0f, float.MaxValue);
                    return;
                }
                else
                {
                    stateProcessor.nextState(!visualManager.isPlaying("fantastic") && !rewards_system.IsRewardingNow());
                }
                break;
	    }
        stateProcessor.updateTime();

        // scene functionality finished
        if (stateProcessor.noStates())
        {
            if (lifeElements != null)
            {
                lifeElements.SetActive(false);
            }

            // Hands control to the walking cutscene on this same GameObject.
            GetComponent<theme3_activity8_ispy>().enabled = false;
            GetComponent<theme3_cut1_walking_right>().enabled = true;
        }
	}

    private void processISpy(i_spy_episode episode, reward_enum reward)
    {
        // The episode is enabled once, on the first frame of its state; its reward is granted in
        // the frame it reports finished.
        if (stateProcessor.firstPass())
        {
            episode.enabled = true;
        }
        if (episode.IsEpisodeFinished())
        {
            rewards_system.GetInstance().Reward(reward);
            stateProcessor.nextState();
        }
    }
}
