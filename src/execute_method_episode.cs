/*
 * Wraps a delegate as an episode component that runs it once in Start and then finishes.
 */
using System;

using UnityEngine;
using Object = UnityEngine.Object;

public class execute_method_episode : AbstractEpisode
{
	public Action action;

	public static execute_method_episode addToGameObject(GameObject gameObject, Action action)
	{
		var episode = gameObject.AddComponent<execute_method_episode>();
		episode.action = action;
		return episode;
	}

	void Start()
	{
		if (action != null)
		{
			action.Invoke();
		}
		else
		{
			// A null action throws here, so FinishEpisode is never reached and the episode never
			// finishes.
			throw new UnityException("null action");
		}

		FinishEpisode();
	}
}
