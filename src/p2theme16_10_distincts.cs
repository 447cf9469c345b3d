/*
 * Runs a spot-the-difference episode. A click on a collider from either the left or the right
 * array marks the pair at that index as found. It reveals the right object's children, hides the
 * current number and shows the next one, and the episode finishes after the last number. A click
 * that hits no collider starts a chain of failure sounds. Each frame, the chain moves on to the
 * next sound ID in the list once the current one has stopped.
 */
using System.Collections.Generic;
using UnityEngine;

public class p2theme16_10_distincts : AbstractEpisode
{
	[SerializeField] private GameObject[] distinctsLeft;    
	[SerializeField] private GameObject[] distinctsRight;
	[SerializeField] private GameObject[] numbers;
	[SerializeField] private visual_manager visualManager;
	[SerializeField] private List<string> failedTrySoundIDs;

    private string currentSoundID;
	private int current;
	
	// Update is called once per frame
	void Update () 
	{
		if (visualManager != null && currentSoundID != string.Empty)
            if (!visualManager.isPlaying(currentSoundID))
            {
                // Finds the sound that just stopped and plays the one after it; with IDs [a, b,
                // c], a stopping starts b, and c stopping clears currentSoundID.
                for (int i = 0; i < failedTrySoundIDs.Count; i++)
                {
                    if (failedTrySoundIDs[i] == currentSoundID)
                    {
                        if (i < failedTrySoundIDs.Count - 1)
                        {
                            visualManager.play(failedTrySoundIDs[i + 1], 0, float.MaxValue);
                            currentSoundID = failedTrySoundIDs[i + 1];
                            break;
                        }
                        else
                            currentSoundID = string.Empty;
                    }
                }
            }

		if (Input.GetMouseButtonDown(0))
        {
			Vector3 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Collider2D neededCollider = Physics2D.OverlapPoint(new Vector2(worldPoint.x, worldPoint.y));
			if (neededCollider != null)
        	{
                bool left = false;
        		int index = -1;
        		for (int i = 0; i < distinctsLeft.Length; i++)
					if (neededCollider.gameObject == distinctsLeft[i])
					{
						index = i;
                        left = true;
						break;
					}
                
                // A right-side hit uses the same index because the left and right arrays are
                // paired by position.
                if (!left)
                {
					for (int i = 0; i < distinctsRight.Length; i++)
                        if (neededCollider.gameObject == distinctsRight[i])
                        {
                            index = i;
                            break;
                        }
                }
				
				if (index > -1)
                {
					numbers[current++].SetActive(false);
                    // Removing both colliders stops the same pair from being found again, so
                    // current can't advance twice for one difference.
                    Destroy(distinctsLeft[index].GetComponent<BoxCollider2D>());
                    Destroy(distinctsRight[index].GetComponent<BoxCollider2D>());
					for (int i = 0; i < distinctsRight[index].transform.childCount; i++)
						distinctsRight[index].transform.GetChild(i).gameObject.SetActive(true);						
					// current counts the pairs found, and reaching numbers.Length ends the episode
					// before numbers[current] would be read past the end.
					if (current == numbers.Length)
                    {
                        FinishEpisode();
						return;
                    }
					numbers[current].SetActive(true);
				}
        	}
            else if (failedTrySoundIDs != null && failedTrySoundIDs.Count > 0)
            {
                if (visualManager == null)
                    throw new UnityException("Отсутствует ссылка на скрипт, управляющий воспроизведением звуков");
                
                visualManager.play(failedTrySoundIDs[0], 0, float.MaxValue);
                currentSoundID = failedTrySoundIDs[0];
            }
        }
    }
}
