using UnityEngine;

/// <summary>
/// Отключатель подсказки, который отключает подсказку, 
/// если произошел клик мыши (или мультитач на touch экране).
/// </summary>
public class mouse_click_hint_deactivator : HintDeactivator
{
    public override void OnInit()
    {

    }

    public override void OnDeinitialize()
    {

    }

    private void Update()
    {
        // Fires on every left click in every frame this component is enabled, whether or not Init
        // has run.
        if (Input.GetMouseButtonDown(0))
        {
            DispatchDeactivationEvent();
        }
    }
}
