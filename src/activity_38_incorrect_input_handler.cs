/*
 * Reacts to the episode's answer events. A correct answer stops any running explanation. A wrong
 * one restarts a coroutine that waits a frame, plays the try-again sound and then explains the sum
 * for that square.
 */
using UnityEngine;
using System.Collections;

public class activity_38_incorrect_input_handler : MonoBehaviour {
    [SerializeField] private activity_38_episode activity;
    [SerializeField] private p2t6_tell_sum_script tellSumScript;
    [SerializeField] private visual_manager visualManager;

	void Start () {
        activity.IncorrectNumber += HandleIncorrectNumber;
        activity.CorrectNumber += HandleCorrectNumber;
	}

    void HandleCorrectNumber(board_2D_position position) {
        StopScript();
    }

    void HandleIncorrectNumber(board_2D_position position) {
        StopScript();
        // Started by name so that StopCoroutine("PlayScript") can cancel it.
        StartCoroutine("PlayScript", position);
    }

    void StopScript() {
        StopCoroutine("PlayScript");
        visualManager.stop();
        tellSumScript.Stop();
    }

    IEnumerator PlayScript(board_2D_position position) {
        yield return null;
        yield return StartCoroutine(Coroutines.PlaySound("try_again", visualManager));
        tellSumScript.Play(position);
    }
}
