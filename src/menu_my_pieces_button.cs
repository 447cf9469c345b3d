/*
 * Menu button for one puzzle: a left click on this object's 2D collider requests a change to the
 * configured scene, and the public methods drive its lock and arrow objects.
 */
using UnityEngine;

public class menu_my_pieces_button : MonoBehaviour
{
	public GameObject arrowComponent;
	public GameObject lockComponent;

	[SerializeField] private scenes_enum sceneToLoad;

	void Start()
	{
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			var worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// OverlapPoint returns a single collider, so the click counts only when this collider
			// is the one returned.
			if (Physics2D.OverlapPoint(new Vector2(worldPoint.x, worldPoint.y)) == collider2D)
			{
				scene_event_dispatcher.SetupNextSceneLoad(sceneToLoad.AsString(),
														  -1,
														  false);
				scene_event_dispatcher.RequestSceneChange();
			}
		}
	}

	public void hideLock()
	{
		lockComponent.SetActive(false);
	}

	public void playUnlockAnimation()
	{
		lockComponent.GetComponent<Animator>().SetTrigger("unlock");
	}

	public void showArrow()
	{
		arrowComponent.SetActive(true);
	}
}
