using UnityEngine;

public class switch_scene : AbstractEpisode
{
	// ссылка на сцену, из которой нужно исчезнуть
	[SerializeField]
	private GameObject from;

	// ссылка на сцену, в которую нужно перейти
	[SerializeField]
	private GameObject to;

	private void Start()
	{
		// The old scene is deactivated before the new one is activated, so both are never active
		// together.
		from.SetActive(false);
		to.SetActive(true);
		FinishEpisode();
	}
}
