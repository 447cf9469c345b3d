/*
 * Shows a counting hint for the current target cell of activity_39. It highlights the
 * row-by-column block, frames each cell and counts it aloud, then states the product. Any answer,
 * right or wrong, raises an activity event that disables the hint. OnDisabled then undoes
 * everything the coroutine showed and restores the activity's own highlights.
 */
using System.Collections;
using CoroutinesExtension;
using UnityEngine;

public class activity_39_hint_new : AbstractHint
{
    [SerializeField] private visual_manager visualManager;
    [SerializeField] private activity_39 activity;
    [SerializeField] private bottle_holder bottleHolder;

    protected override void OnEnabled()
    {
        if (activity.GetExpectedPosition() == null)
        {
            Disable();
            return;
        }
        // Started by name so that OnDisabled can stop it with StopCoroutine("Hint").
        StartCoroutine("Hint");
        activity.CorrectNumber += StopHint;
        activity.IncorrectNumber += StopHint;
    }

    private void StopHint(int_vector2 obj)
    {
        Disable();
    }

    protected override void OnDisabled()
    {
        activity.CorrectNumber -= StopHint;
        activity.IncorrectNumber -= StopHint;
        StopCoroutine("Hint");
        visualManager.stop();
        bottleHolder.hideAllCellFrames();
        activity.HighlightExpectedPosition();
    }

    IEnumerator Hint()
    {
        int_vector2 expectedPosition = activity.GetExpectedPosition();

        //highlight prod area
        bottleHolder.highlightArea(expectedPosition.X, expectedPosition.Y);
        
        //play help sound
        yield return this.PlaySound("hint_mathematic1", visualManager);
        
        //calculate expected answer
        int expectedAnswer = activity.GetExpectedAnswer(expectedPosition);

        //frame product boxes one by one
        int counter = 0;
        // Walks the block row by row. For (2,3) it frames six cells in turn and plays "1" through
        // "6", then the answer 6.
        for (int i = 1; i <= expectedPosition.X; i++)
        {
            for (int j = 1; j <= expectedPosition.Y; j++)
            {
                counter++;
                bottleHolder.frameCell(i, j);
                yield return this.PlaySound(counter.ToString(), visualManager);
                bottleHolder.hideAllCellFrames();
            }
        }
        yield return this.PlaySound("hint_mathematic2_1", visualManager);
        yield return this.PlaySound(expectedAnswer.ToString(), visualManager);
        yield return this.PlaySound("hint_mathematic2_2", visualManager);
        IsFinished = true;
    }
}
