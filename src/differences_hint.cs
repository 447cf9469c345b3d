/*
 * Points out one difference: on enable it validates the configured list, collects the differences
 * whose object is inactive in the hierarchy, picks one at random and instantiates its left and
 * right highlight prefabs. The hint finishes immediately, and OnDisabled destroys every highlight
 * it created. When every difference object is already active, nothing is spawned.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class differences_hint : AbstractHint 
{
	#region members
	
	[SerializeField]
	private List<Difference> differences;
	
	#endregion
	
	#region auxiliary_classes

	[Serializable]
	private class Difference
	{
		public GameObject differenceGameObj;
		public GameObject leftSideHighlightPrefab;
		public GameObject rightSideHighlightPrefab;
	}

	#endregion

	#region private_members
	
	private List<GameObject> highlights = new List<GameObject>();

	#endregion

	#region MonoBehaviour_methods

	void Awake()
	{
		// Reseeds the shared UnityEngine.Random state from a fresh Guid hash, so the pick in
		// OnEnabled varies between runs; every other Random user in the scene sees the new seed
		// too.
		UnityEngine.Random.seed = UnityEngine.Random.Range(0, System.Guid.NewGuid().GetHashCode());
	}

	#endregion

	#region overrides
	
	protected override void OnEnabled ()
	{
		ValidateScriptSettings();
		
		List<Difference> notActiveDifferences = new List<Difference>();;
		
        foreach (Difference difference in differences)
        {
            // Only differences whose object is inactive in the hierarchy, including through an
            // inactive parent, become candidates.
            if (!difference.differenceGameObj.activeInHierarchy)
            {
				notActiveDifferences.Add(difference);
            }
        }
		
		if (notActiveDifferences.Count != 0)
		{
			// The integer Range excludes its upper bound, so with 3 candidates the index is 0, 1
			// or 2.
			Difference chosenDifference = notActiveDifferences[UnityEngine.Random.Range(0, notActiveDifferences.Count)];

			if (highlights == null)
			{
				highlights = new List<GameObject>();
			}

			GameObject highlight1 = Instantiate(chosenDifference.leftSideHighlightPrefab) as GameObject;
			GameObject highlight2 = Instantiate(chosenDifference.rightSideHighlightPrefab) as GameObject;

			highlights.Add(highlight1);
			highlights.Add(highlight2);
		}
		
		IsFinished = true;
	}
	
	protected override void OnDisabled ()
	{
		if (highlights != null)
		{
			foreach (GameObject highlight in highlights)
			{
				Destroy(highlight);
			}
			
			// Cleared after destroying, so the list only ever holds highlights from the current
			// activation.
			highlights.Clear();
		}
	}
	
	#endregion
	
	#region private_methods
    private void ValidateScriptSettings()
    {
        if (differences == null)
        {
            throw new UnityException("Отсутствует коллекция отличий между двумя игровыми изображениями!");
        }

        foreach (Difference difference in differences)
        {
            if (difference.differenceGameObj == null)
            {
                throw new UnityException("У одного из элементов коллекции отличий между двумя игровыми изображениями отсутствует ссылка на игровой объект отличия!");
            }

            if (difference.leftSideHighlightPrefab == null)
            {
                throw new UnityException("У одного из элементов коллекции отличий между двумя игровыми изображениями отсутствует ссылка на prefab игрового объекта подсветки отличия с левой стороны!");
            }

            if (difference.rightSideHighlightPrefab == null)
            {
                throw new UnityException("У одного из элементов коллекции отличий между двумя игровыми изображениями отсутствует ссылка на prefab игрового объекта подсветки отличия с правой стороны!");
            }
        }
    }

	#endregion
}
