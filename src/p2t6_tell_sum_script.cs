/*
 * Plays a spoken sum hint for one board square. It highlights the square's left and bottom frame
 * labels, highlights the square itself, and voices "y plus x equals sum". Play ignores calls while
 * a hint is running. Both Stop and the coroutine's own end go through _Stop, which silences audio,
 * clears highlights and hands highlighting back to the activity.
 */
using System.Collections;
using UnityEngine;

public class p2t6_tell_sum_script : MonoBehaviour
{
    [SerializeField] private activity_38_episode activity;
    [SerializeField] private visual_manager visualManager;
    [SerializeField] private frame_numbers frameNumbers;
    [SerializeField] private board_2D_material_highlight_service highlightService;
    [SerializeField] private Material highlightMaterial;
    [SerializeField] private float highlightTime;
    public bool IsPlaying { get; private set; }

    public void Play(board_2D_position position)
    {
        if (IsPlaying)
        {
            return;
        }
        // Started by name so that Stop can halt it with StopCoroutine("Hint").
        StartCoroutine("Hint", position);
        IsPlaying = true;
    }

    public void Stop()
    {
        StopCoroutine("Hint");
        _Stop();
    }

    private void _Stop()
    {
        visualManager.stop();
        highlightService.RemoveAllHighlights();
        frameNumbers.removeHighlights();
        activity.HighlightPreferedPosition();
        IsPlaying = false;
    }

    IEnumerator Hint(board_2D_position expectedPosition)
    {
        highlightService.RemoveAllHighlights();
        frameNumbers.removeHighlights();

        int xNum = activity.GetXNum(expectedPosition);
        int yNum = activity.GetYNum(expectedPosition);
        // With xNum 3 and yNum 2, left label 2 and bottom label 3 are highlighted, and the clips
        // are "2", "plus_3", "equals" and "5".
        int sum = xNum + yNum;

        frameNumbers.highlightLeftNumber(yNum);
        yield return StartCoroutine(Coroutines.PlaySound(yNum+"", visualManager));

        frameNumbers.highlightBottomNumber(xNum);
        yield return StartCoroutine(Coroutines.PlaySound("plus_"+xNum, visualManager));

        highlightService.Highlight(expectedPosition, highlightMaterial);
        yield return StartCoroutine(Coroutines.PlaySound("equals", visualManager));
        yield return StartCoroutine(Coroutines.PlaySound(sum+"", visualManager));
        yield return new WaitForSeconds(highlightTime);

        _Stop();
    }
}
