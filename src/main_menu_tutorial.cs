/*
 * Runs a one-step main-menu tutorial chosen by which tutorials are already done. After the first
 * puzzle it points at the castle button. After the castle tutorial it points at the play button
 * and marks the main-menu tutorial done. Otherwise the component disables itself. Each step shows
 * an arrow, plays a voice line through the visual manager and then sets the colliders around the
 * target button.
 */
using UnityEngine;
using System.Collections;

public class main_menu_tutorial : MonoBehaviour {

    [SerializeField]
    private visual_manager visualManager;

    [SerializeField]
	private GameObject playButton;

    [SerializeField]
	private GameObject castleButton;

    [SerializeField]
	private GameObject playTutorialArrow;

    [SerializeField]
	private GameObject castleTutorialArrow;

    IEnumerator Start() {
        bool p1Completed = TutorialService.IsCompletedIn(scenes_enum.P1_1_angles);
        bool castleCompleted = TutorialService.IsCompletedIn(scenes_enum.Castle);
        bool mainMenuCompleted = TutorialService.IsCompletedIn(scenes_enum.MainMenu);
        // The castle step is not marked done here, so it shows on every visit until the castle
        // tutorial itself is completed.
        bool firstPart = p1Completed && !castleCompleted && !mainMenuCompleted;
        bool secondPart = p1Completed && castleCompleted && !mainMenuCompleted;
        if (firstPart) {
            yield return StartCoroutine(Tutorial("extra_first_build_castle3", castleButton, castleTutorialArrow));
        } else if (secondPart) {
            yield return StartCoroutine(Tutorial("extra_first_build_castle12", playButton, playTutorialArrow));
            TutorialService.SetCompletedIn(scenes_enum.MainMenu);
        } else {
            enabled = false;
        }
    }

    IEnumerator Tutorial(string sound, GameObject button, GameObject tutorialArrow) {
        tutorialArrow.SetActive(true);
        GameService.DisableColliders(new Collider2D[0]);
        // Waits one frame between switching off colliders and starting the sound.
        yield return null;
        yield return StartCoroutine(Coroutines.PlaySound(sound, visualManager));
        GameService.RedisableColliders(new Collider2D[] { button.collider2D });
    }
}
