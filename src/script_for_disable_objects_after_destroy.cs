/*
 * When this component is destroyed, enables objectsToEnable and then disables objectsToDisable
 * through GameObjectService.
 */
using System.Collections.Generic;
using UnityEngine;

public class script_for_disable_objects_after_destroy : MonoBehaviour
{
    [SerializeField] private List<Object> objectsToDisable;

    [SerializeField] private List<Object> objectsToEnable;

    private void OnDestroy()
    {
        GameObjectService.SetActive(objectsToEnable, true);
        GameObjectService.SetActive(objectsToDisable, false);
    }
}
