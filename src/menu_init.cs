/*
 * Builds the unlock sequence for the my-pieces menu from values stored in
 * my_pieces_menu_parameters. Buttons for puzzles ordered before the completed one lose their lock
 * at once. The completed puzzle's button gets queued steps: unlock animation, lock sound, a
 * 2-second wait, the arrow, enabling its input, then the theme sound. Each step is a component
 * added to this object and handed to episodes_manager in list order.
 */
using System.Linq;
using System.Collections.Generic;
using Object = UnityEngine.Object;

using UnityEngine;

public class menu_init : MonoBehaviour
{
	public visual_manager visualManager;

	void Start()
	{
		visualManager.themeNumber = my_pieces_menu_parameters.getThemeNumber().ToString();
		visualManager.enabled = true;

		var episodes = new List<AbstractEpisode>();

		var completedPuzzle = my_pieces_menu_parameters.getCompletedPuzzle();

		foreach (puzzles_enum puzzle in puzzles_enum.GetValues(typeof (puzzles_enum)))
		{
			// Enum order decides which puzzles count as already unlocked, and the none value is
			// excluded from lookup.
			if (puzzle < completedPuzzle && puzzle != puzzles_enum.none)
			{
				var button = GameObject.Find(puzzle.AsString());
				if (button == null)
				{
					throw new UnityException("button " + puzzle + " not found");
				}
				button.GetComponent<menu_my_pieces_button>().hideLock();
			}
		}

		var currentButtonScript = GameObject.Find(completedPuzzle.AsString()).GetComponent<menu_my_pieces_button>();

		var unlockAnimation = execute_method_episode.addToGameObject(gameObject, currentButtonScript.playUnlockAnimation);
		var playLockSound = play_sound.addToGameObject(gameObject, "locked_unlocking", visualManager, false, true);

		var waitForLockAnimation = delay.addToGameObject(gameObject, 2f);

		var showArrow = execute_method_episode.addToGameObject(gameObject, currentButtonScript.showArrow);

		// Enabling the button component is what lets its Update react to clicks.
		var enableInputEpisode = execute_method_episode.addToGameObject(gameObject, () => { currentButtonScript.enabled = true; });

		var playThemeSound = play_sound.addToGameObject(gameObject, my_pieces_menu_parameters.getSoundName(), visualManager, false, false);

		episodes.Add(unlockAnimation);
		episodes.Add(playLockSound);
		episodes.Add(waitForLockAnimation);

		episodes.Add(showArrow);

		episodes.Add(enableInputEpisode);

		episodes.Add(playThemeSound);

		// Unity runs Start only on enabled components, so disabling each step keeps it from firing
		// on its own before episodes_manager takes the array.
		foreach (var episode in episodes)
		{
			episode.enabled = false;
		}

		var episodesManager = GetComponent<episodes_manager>();
		episodesManager.episodes = episodes.ToArray();
		episodesManager.enabled = true;
	}
}
