/*
 * Plays three voice lines in turn (the trumpet blow, a line asking for help, and a prompt to use
 * multiplication) through a state_processor. Each state starts its sound on the first pass and, on
 * later frames, passes whether the sound has stopped to nextState. When no states remain, it
 * disables itself and requests the scene change that Start set up.
 */
using UnityEngine;
using System.Collections.Generic;

public class screen_108 : MonoBehaviour {
    const string ST_TRUMPET = "trumpet";
    const string ST_KING = "king";
    const string ST_SIP_AND_MOUSE = "sip";

    const string SND_TRUMPET_BLOW = "trumpet_blow";
    const string SND_YOU_CAN_HELP = "you_can_help";
    const string SND_USE_MULTIPLICATION = "use_multiplication";

    private visual_manager visualManager;

    state_processor stateProcessor = new state_processor();
    static Dictionary<string, int> pu;
    void Start()
    {
        visualManager = GetComponent<visual_manager>();

        stateProcessor.addStates(new string[]{
            ST_TRUMPET,
            ST_KING,
            ST_SIP_AND_MOUSE
        });

        // Only the next scene is registered here; the switch happens later, at RequestSceneChange.
        scene_event_dispatcher.SetupNextSceneLoad(scenes_enum.P2_7_activity.AsString());
    }

    void Update()
    {
        switch (stateProcessor.stateName())
        {
            case ST_TRUMPET:
                if (stateProcessor.firstPass()) { 
                    visualManager.play(SND_TRUMPET_BLOW, 0, float.MaxValue);
                } else
                {
                    // The argument is true only once the trumpet sound has stopped playing.
                    stateProcessor.nextState(!visualManager.isPlaying(SND_TRUMPET_BLOW));
                }
                break;

            case ST_KING:
                if (stateProcessor.firstPass())
                {
                    visualManager.play(SND_YOU_CAN_HELP, 0, float.MaxValue);
                }
                else
                {
                    stateProcessor.nextState(!visualManager.isPlaying(SND_YOU_CAN_HELP));
                }
                break;

            case ST_SIP_AND_MOUSE:
                if (stateProcessor.firstPass())
                {
                    visualManager.play(SND_USE_MULTIPLICATION, 0, float.MaxValue);
                }
                else
                {
                    stateProcessor.nextState(!visualManager.isPlaying(SND_USE_MULTIPLICATION));
                }
                break;
        }

        if (stateProcessor.noStates())
        {
            // Disabling first keeps Update from requesting the scene change again on later frames.
            this.enabled = false;
            scene_event_dispatcher.RequestSceneChange();
        }

        stateProcessor.updateTime();
    }
}
