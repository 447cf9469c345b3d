/*
 * Base component for fail activities. Each time it is enabled it builds a fresh
 * consecutive_episodes_group from the subclass's episodes, all disabled. It switches itself off on
 * a left click or when the group reports finished, and destroying the group happens on disable.
 */
using UnityEngine;
using System.Collections.Generic;

//использовать для всех конкретных активностей fail,
// поскольку основная логика одна и та же
public abstract class abstract_activity_fail : MonoBehaviour
{
	protected consecutive_episodes_group episodeGroup;

	protected void Start()
	{

	}

	protected void Update ()
	{
		if ( Input.GetMouseButtonDown(0) 
		    || episodeGroup.IsEpisodeFinished() )
		{
			this.enabled = false;
		}
	}

	protected void OnEnable()
	{
		episodeGroup = gameObject.AddComponent<consecutive_episodes_group> ();
		episodeGroup.episodes = createAbstractEpisodes().ToArray();

		foreach ( AbstractEpisode episode in episodeGroup.episodes )
		{
			episode.enabled = false;
		}
	}

	protected void OnDisable()
	{
		Destroy ( episodeGroup );
	}

	protected abstract List<AbstractEpisode> createAbstractEpisodes();
}
