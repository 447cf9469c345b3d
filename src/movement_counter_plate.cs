/*
 * Shows how many moves remain by subtracting the counter's completed moves from maximumMovesNumber
 * each frame. On enable it can also place its sprite in the camera's bottom-left corner, and on
 * disable it clears the text.
 */
using UnityEngine;

public class movement_counter_plate : MonoBehaviour
{
	public int maximumMovesNumber;
	public piece_movements_counter counter;
	[SerializeField]
	private TextMesh textMesh;
	[SerializeField]
	private bool adjustCenteredSpriteToCameraBottomLeft = true;
	
	/// <summary>
	/// Shows the full maximum before any frame has run.
	/// </summary>
	void OnEnable()
	{
		textMesh.text = maximumMovesNumber.ToString();
		
		//передвигаем спрайт в левый нижний угол камеры
		if(adjustCenteredSpriteToCameraBottomLeft)
		{
			// Moves the sprite center inward by half its size from the camera's left and bottom
			// edges; orthographicSize is half the view height, e.g. camera at (0,0), width 10,
			// size 3 and extents (1,0.5) give (-4,-2.5).
			gameObject.transform.position = new Vector3(
                                    Camera.main.transform.position.x - camera_utils.getCameraWidth() / 2.0f + gameObject.renderer.bounds.extents.x,
									Camera.main.transform.position.y - Camera.main.orthographicSize + gameObject.renderer.bounds.extents.y,
                                    gameObject.transform.position.z);
		}
	}
	
	void OnDisable()
	{
		textMesh.text = string.Empty;
	}

    void Update()
    {
        // Negative results are skipped, so the text stays at its last value, 0 if reached, once
        // the maximum is passed.
        int num = maximumMovesNumber - counter.getCounter();
        if (num >= 0)
        {
            textMesh.text = num.ToString();
        }
    }
}
