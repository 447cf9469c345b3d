/*
 * Plays the singing-girl clip as a sound effect, passing 0.25.
 */
using UnityEngine;

public class sing_effect : MonoBehaviour {
    [SerializeField] private visual_manager visualManager;

    void sing() {
        visualManager.playSoundEffect("music_room_singing_girl", 0.25f);
    }
}
