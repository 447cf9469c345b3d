/*
 * Hint that plays the sum explanation for the episode's preferred empty square, disables itself if
 * none remain, and reports finished once that playback stops.
 */
using UnityEngine;

public class activity_38_hint : AbstractHint {
    [SerializeField] private activity_38_episode activity;
    [SerializeField] private p2t6_tell_sum_script tellSumScript;

    protected override void OnEnabled() {
        var position = activity.GetPreferedPositionToFill();
        if (position == null) Disable();
        else tellSumScript.Play (position);
    }

    protected override void OnDisabled() {
        tellSumScript.Stop();
    }

    protected override void OnUpdate() {
        base.OnUpdate();
        if (!tellSumScript.IsPlaying) IsFinished = true;
    }
}
