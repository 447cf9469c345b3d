/*
 * Implements IGameObjectHighlight by toggling two objects: highlighting activates highlightState
 * and deactivates normalState, and removing the highlight does the reverse. Either reference may
 * be null. Awake starts in the normal state.
 */
using UnityEngine;

public class highlight_switcher : MonoBehaviour, IGameObjectHighlight
{
    [SerializeField]
    private GameObject normalState;
    [SerializeField]
    private GameObject highlightState;

    private bool highlighted;

    /// <summary>
    /// Awake runs inside AddComponent on an active object, before the states are assigned here, so
    /// the given objects keep their current active state until the first Highlight or
    /// RemoveHighlight.
    /// </summary>
    public static highlight_switcher AddToGameObject(GameObject gameObject, GameObject highlightState, GameObject normalState = null)
    {
        highlight_switcher switcher = gameObject.AddComponent<highlight_switcher>();

        switcher.normalState = normalState;
        switcher.highlightState = highlightState;

        return switcher;
    }

    void Awake()
    {
        switchState(false);
    }
    
    [System.Obsolete]
    public void highlight()
    {
        switchState(true);
    }
    [System.Obsolete]
    public void dehighligt()
    {
        switchState(false);
    }

    private void switchState(bool highlight)
    {
        highlighted = highlight;

        if (normalState != null)
        {
            normalState.SetActive(!highlight);
        }

        if (highlightState != null)
        {
            highlightState.SetActive(highlight);
        }
    }

    public bool IsGameObjectHighlighted()
    {
        return highlighted;
    }

    public void Highlight()
    {
        switchState(true);
    }

    public void RemoveHighlight()
    {
        switchState(false);
    }
}
