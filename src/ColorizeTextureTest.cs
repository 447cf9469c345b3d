/*
 * Swaps the renderer's material for the serialized one at start; each mouse release on the object
 * then toggles between it and the material saved by the last swap.
 */
using UnityEngine;

public class ColorizeTextureTest : MonoBehaviour
{
	[SerializeField] private Material material;
	private Material oldMaterial;
	bool enabled;
	
	// Use this for initialization
	void Start ()
	{
		Enable();
	}
	
	void OnMouseUp()
	{
		if (enabled)
		{
			Disable();
		}
		else
		{
			Enable();
		}
	}
	
	private void Enable()
	{
		oldMaterial = renderer.material;
		renderer.material = material;
		enabled = true;
	}
	
	private void Disable()
	{
		renderer.material = oldMaterial;
		enabled = false;
	}
}
