/*
 * Plays four narrated steps in turn, cutting between a mouse close-up and a king close-up: mouse,
 * king, mouse with a scared-eyes animation, then king. Each step starts its clip on the first
 * frame and advances once the clip stops. Start queues scene P2_6 with the scene dispatcher; after
 * the last step the script disables itself and requests the scene change.
 */
using UnityEngine;

public class screen_101 : MonoBehaviour {
    const string ST_1 = "1";
    const string ST_2 = "2";
    const string ST_3 = "3";
    const string ST_4 = "4";

    const string SND_SEE_KING = "see_king";
    const string SND_EVEN_DUNGEON = "even_dangeon";
    const string SND_DUNGEON = "dangeon";
    const string SND_COME_ON = "come_on";

    [SerializeField] private GameObject mouseCloseUpScene;
    [SerializeField] private GameObject kingCloseUpScene;

    [SerializeField] private Animator mouseEyesAnimator;

    private state_processor stateProcessor = new state_processor();

    visual_manager visualManager;

	void Start () {
        switchScene(true);
        visualManager = GetComponent<visual_manager>();
        stateProcessor.addStates(ST_1, ST_2, ST_3, ST_4);
        // Queued early; the change itself is only requested once every state is done.
        scene_event_dispatcher.SetupNextSceneLoad(scenes_enum.P2_6.AsString());
	}

	void Update () {
        switch(stateProcessor.stateName()) {
            case ST_1:
                if (stateProcessor.firstPass()) visualManager.play(SND_SEE_KING);
                else stateProcessor.nextState(!visualManager.isPlaying(SND_SEE_KING));
                break;
            case ST_2:
                if (stateProcessor.firstPass()) {
                    switchScene(false);
                    visualManager.play(SND_EVEN_DUNGEON);
                }
                else stateProcessor.nextState(!visualManager.isPlaying(SND_EVEN_DUNGEON));
                break;
            case ST_3:
                if (stateProcessor.firstPass()) {
                    switchScene(true);
                    visualManager.play(SND_DUNGEON);
                    mouseEyesAnimator.SetTrigger("scare");
                    // Passing true includes inactive child renderers; each one's sortingOrder goes
                    // up by 14.
                    foreach (var renderer in mouseEyesAnimator.gameObject.GetComponentsInChildren<SpriteRenderer>(true)) {
                        renderer.sortingOrder += 14;
                    }
                }
                else stateProcessor.nextState(!visualManager.isPlaying(SND_DUNGEON));
                break;
            case ST_4:
                if (stateProcessor.firstPass()) {
                    switchScene(false);
                    visualManager.play(SND_COME_ON);
                }
                else stateProcessor.nextState(!visualManager.isPlaying(SND_COME_ON));
                break;
        }

        // Disabling stops further Update calls, so the scene change is requested once.
        if (stateProcessor.noStates()) {        
            enabled = false;
            scene_event_dispatcher.RequestSceneChange();
        }
        stateProcessor.updateTime ();
	}

    /// <summary>
    /// Keeps exactly one of the two close-ups active.
    /// </summary>
    void switchScene(bool isMouseScene) {
        mouseCloseUpScene.SetActive(isMouseScene);
        kingCloseUpScene.SetActive(!isMouseScene);
    }
}
