/*
 * Runs a pick-the-right-number episode through two states, wait and then move. In wait, the task
 * sound and its hint start once. Clicks are checked against numbers[correctNumberIndex]: a hit
 * places correctNumber there and advances the state, and a miss plays one of two sounds. In move,
 * the stripe slides down by stripeYOffset over stripeMoveDuration. When no states remain, the
 * hints are cleared and the episode ends.
 */
using System.Linq;
using UnityEngine;

public class p2theme17_chest_game : AbstractEpisode 
{
	[SerializeField] private visual_manager visualManager;
	[SerializeField] private GameObject stripe;
	[SerializeField] private float stripeYOffset;
	[SerializeField] private float stripeMoveDuration;
	[SerializeField] private string taskResource;
	[SerializeField] private GameObject[] numbers;
	[SerializeField] private GameObject correctNumber;
	[SerializeField] private int correctNumberIndex;
	[SerializeField] private bool deactivateNumbers;
	[SerializeField] private AbstractHint hint;

	private bool taskPlayed;
	private float moveTime;
	private state_processor states = new state_processor();
    
	// Use this for initialization
    void Start()
    {
        foreach (GameObject number in numbers)
        {
            number.SetActive(true);
            // Camera y minus orthographicSize is the bottom of the main camera's view, and adding
            // half the number's height rests its bottom edge on that line.
            number.transform.position = new Vector3(number.transform.position.x, Camera.main.transform.position.y - Camera.main.orthographicSize + number.renderer.bounds.size.y * 0.5f);
        }
        correctNumber.transform.position = new Vector3(correctNumber.transform.position.x, Camera.main.transform.position.y - Camera.main.orthographicSize + correctNumber.renderer.bounds.size.y * 0.5f);
		states.addState("wait");
		states.addState("move");
	}
	
	// Update is called once per frame
	void Update () 
	{
		states.updateTime(Time.deltaTime);
		
		if (states.noStates())
		{
			if (deactivateNumbers)
				foreach (GameObject number in numbers)
					number.SetActive(false);        
                    
            hint_system.ClearHints();
			FinishEpisode();
			return;
		}
		
		if (states.stateName() == "wait")
		{
			// taskPlayed keeps the task sound and hint from starting more than once, even if
			// firstPass reports true again.
			if (states.firstPass() && !taskPlayed)
			{
				taskPlayed = true;
				visualManager.play(taskResource, 0, float.MaxValue);
                hint_system.SetHints(new AbstractHint[] { hint });
			}
            
			if (Input.GetMouseButtonDown(0))
			{
                Collider2D pressedCollider = InputUtils.GetPressedCollider();
                if (pressedCollider != null)
                {
                    GameObject needed = numbers[correctNumberIndex];
                    GameObject pressedNumber = pressedCollider.gameObject;
                    if (pressedNumber == needed)
                    {
                        correctNumber.transform.position = needed.transform.position;
                        correctNumber.SetActive(true);
                        states.nextState(true);
                        // Returning skips the move block for this frame.
                        return;
                    }
                    else
                    {
                        hint_system.DisableCurrentHint();
                        int index = numbers.ToList().FindIndex(n => n == pressedNumber);
                        // A click's index is compared with the correct one. With correct index 2,
                        // pressing 4 plays the first sound and pressing 0 plays the second. A
                        // collider outside the array gives -1 and also plays the second.
                        if (index > correctNumberIndex)
                            visualManager.play("incorrect_treasure_number1", 0, float.MaxValue);
                        else
                            visualManager.play("incorrect_treasure_number2", 0, float.MaxValue);
                    }
                }
			}
		}
		
		if (states.stateName() == "move")
		{
			moveTime += Time.deltaTime;
			stripe.transform.position -= new Vector3(0, Time.deltaTime * stripeYOffset / stripeMoveDuration);
			states.nextState(moveTime > stripeMoveDuration);
		}
	}
}
