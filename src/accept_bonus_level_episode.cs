/*
 * Presents an accept-or-decline choice at the end of an episode. Each button press detaches both
 * handlers, shows the matching ending object and hides the other, and stores P2_7 for accept or
 * P2_8 for decline as the manager's next scene. onAnyButton then hides the buttons' parent, passes
 * that scene to the scene dispatcher and finishes the episode.
 */
using UnityEngine;
using System;

public class accept_bonus_level_episode : AbstractEpisode {
    [SerializeField] private button acceptButton;
    [SerializeField] private button declineButton;
    [SerializeField] private GameObject acceptEndingEpisode;
    [SerializeField] private GameObject denyEndingEpisode;
    [SerializeField] private episodes_manager episodesManager;

	void Start () {
        AddEventListeners();
    }

    void onAccept(object sender, EventArgs e) {
        // Both handlers are detached first, so the choice is taken once and a later press cannot
        // overwrite the stored scene.
        RemoveEventListeners();
        acceptEndingEpisode.SetActive(true);
        denyEndingEpisode.SetActive(false);
        episodesManager.nextScene = scenes_enum.P2_7;
        onAnyButton();
    }

    void onDecline(object sender, EventArgs e) {
        RemoveEventListeners();
        acceptEndingEpisode.SetActive(false);
        denyEndingEpisode.SetActive(true);
        episodesManager.nextScene = scenes_enum.P2_8;
        onAnyButton();
    }

    void onAnyButton() {
        acceptButton.transform.parent.gameObject.SetActive(false);
        // The manager hands its scene to the loader only in Start, so the choice is handed on here.
        scene_event_dispatcher.SetupNextSceneLoad(episodesManager.nextScene);
        FinishEpisode();
    }

    void AddEventListeners() {
        acceptButton.ButtonPressed += onAccept;
        declineButton.ButtonPressed += onDecline;
    }

    void RemoveEventListeners() {
        acceptButton.ButtonPressed -= onAccept;
        declineButton.ButtonPressed -= onDecline;
    }
}
