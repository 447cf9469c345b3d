/*
 * Blinks the object's renderer by toggling it every interval seconds, then restores its starting
 * visibility and removes itself.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class blink : MonoBehaviour
{
	private float time;
	private int currentAmount;

	[SerializeField]
	private float interval = 0.2f;

	[SerializeField]
	private int amount = 3;

	private bool visibleAtStart;
	public float Interval { get { return interval; } set { interval = value; } }
	public int Amount { get { return amount; } set { amount = value; } }
	
	private void Start () 
	{
		visibleAtStart = gameObject.renderer.enabled;	
	}

	private void Update () 
	{
		time += Time.deltaTime;

		// The timer resets to 0 on each toggle, so each toggle comes on the first frame after more
		// than interval seconds. With amount 3 that makes 6 toggles.
		if ( time > interval )
		{
			renderer.enabled = !renderer.enabled;
			
			time = 0;

			currentAmount ++;
		}

		//amount * 2 потомучто enabled = true и enabled = false одно мигание

		if ( currentAmount >= amount * 2 )
		{
			renderer.enabled = visibleAtStart;

			Destroy (this);
		}
	}
}
