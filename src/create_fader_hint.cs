/*
 * A hint that, when enabled, spawns faderPrefab at target's position and rotation with
 * faderMaterial, optionally parents it to target, reports itself finished at once, and destroys
 * the spawned object when disabled.
 */
using UnityEngine;

public class create_fader_hint : AbstractHint
{
    [SerializeField] private GameObject target;
    [SerializeField] private Material faderMaterial;
    [SerializeField] private GameObject faderPrefab;
    [SerializeField] private bool attachToTarget;

    private GameObject fader;

    public void changeTargetIfPossible(GameObject newTarget)
    {
        // Target changes are ignored while a spawned fader still exists.
        if(fader == null)
        {
            target = newTarget;
        }
    }

    protected override void OnEnabled()
    {
        fader = Instantiate(faderPrefab, target.transform.position, target.transform.rotation) as GameObject;
        fader.renderer.material = faderMaterial;
        if(attachToTarget)
        {
            fader.transform.parent = target.transform;
        }
        IsFinished = true;
    }

    protected override void OnDisabled()
    {
        Destroy(fader);
    }
}
