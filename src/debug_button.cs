/*
 * Raises OnPressed when a click is released over this object's collider.
 */
using UnityEngine;
using static ScriptsPause;

public class debug_button : MonoBehaviour, INotPausable 
{
	public event System.EventHandler OnPressed = (s, e) => { };

	private void OnMouseUpAsButton()
	{
		OnPressed(this, null);
	}
}
