/*
 * Shows the closing comic, then grants the EndOfPart1 reward once, and after the reward display
 * ends it asks for the scene change queued in Start.
 */
using UnityEngine;

public class theme14_final_comics : MonoBehaviour {
	[SerializeField] private GameObject backScene;
	[SerializeField] private GameObject comicsPrefab;
	private comics_player player;
	private bool do_reward;

	private void Start() {
		scene_event_dispatcher.SetupNextSceneLoad("gf_p2_theme0");
		backScene.SetActive(true);
		// Centres the backdrop on the camera in x and y while keeping its own depth.
		backScene.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, backScene.transform.position.z);

		player = new comics_player(comicsPrefab, GetComponent<visual_manager>());
		player.play();
	}

	private void Update() {
		// do_reward makes sure the reward is granted only once, on the first frame the comic
		// reports finished.
		if (player.finished() && !do_reward) {
			rewards_system.GetInstance().Reward(reward_enum.EndOfPart1);
			do_reward = true;
		}

		// From then on, every frame with no reward showing calls RequestSceneChange.
		if (do_reward && !rewards_system.GetInstance().IsPlayerRewardingNow()) {
			scene_event_dispatcher.RequestSceneChange();
		}
	}
}
