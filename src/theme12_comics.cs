/*
 * Shows the scene and plays the comic through comics_player, then asks for the change to the
 * gf_theme13 scene, which Start prepares, once the player reports it has finished.
 */
using UnityEngine;

public class theme12_comics : MonoBehaviour 
{
	[SerializeField] private GameObject scene;
	[SerializeField] private GameObject comics;

	private comics_player player;

	void Start()
	{
		scene_event_dispatcher.SetupNextSceneLoad("gf_theme13", -1f, false);
		scene.SetActive(true);
		player = new comics_player(comics, GetComponent<visual_manager>());
		player.play();
	}

	void Update()
	{
		if (player.finished())
		{
			scene_event_dispatcher.RequestSceneChange();
		}
	}
}
