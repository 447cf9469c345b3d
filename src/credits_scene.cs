/*
 * Shows credits and leaves for nextScene on a click or once the credits text object is gone,
 * hiding the rewards panel in the meantime.
 */
using UnityEngine;

public class credits_scene : MonoBehaviour
{
	[SerializeField]
	[Tooltip("Игровой объект с текстом титров")]
	private GameObject creditsTextGameObject;

	[Tooltip("Название следующей сцены после титров")]
	[SerializeField]
	private scenes_enum nextScene;

	private void Awake()
	{
		// Null-checked because rewards_system may have no instance in this scene.
		if(rewards_system.GetInstance() != null)
		{
			rewards_system.GetInstance().HidePanelRewards();
		}
	}

	void Start()
	{
		scene_event_dispatcher.SetupNextSceneLoad(nextScene, -1.0f, false);
	}

	void Update()
	{
		if(creditsTextGameObject == null || Input.GetMouseButtonDown(0))
		{
			scene_event_dispatcher.RequestSceneChange();

			if(rewards_system.GetInstance() != null)
			{
				rewards_system.GetInstance().ShowPanelRewards();
			}
		}
	}
}
