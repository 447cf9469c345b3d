/*
 * Stops the screen from sleeping, and does not keep the app running in the background.
 */
using UnityEngine;

public class never_sleep : MonoBehaviour {
	void Awake () {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.runInBackground = false;
	}
}
