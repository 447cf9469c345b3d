/*
 * Instantiates prefab at position with no rotation and finishes at once; disabling destroys the
 * instance made by the latest Enable.
 */
using UnityEngine;

public class instantiate_hint : AbstractHint
{
    public GameObject prefab;

    public Vector3 position;

    GameObject instantiatedObject;
    protected override void OnEnabled()
    {
        instantiatedObject = Instantiate(prefab, position, Quaternion.identity) as GameObject;
        IsFinished = true;
    }

    protected override void OnDisabled()
    {
        Destroy(instantiatedObject);
    }
}
