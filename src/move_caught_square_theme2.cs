/*
 * Slides its object from a start point to an end point at a fixed speed, fading a shader color out
 * and back in, then disables itself. setPoints supplies the endpoints and caches their distance.
 * Start captures the original color and a fully transparent copy. Update drives both position and
 * color from elapsed time.
 */
using UnityEngine;

public class move_caught_square_theme2 : MonoBehaviour
{
	public float moveSpeedInMeters;
	public string shaderColorToBlink;
    private Vector3 endPoint;
    private Vector3 startPoint;
    private float currentTime;
    private float distance;

    private Color startColor;
    private Color endColor;
    private bool colorChangedOnce;
	
	void Start ()
    {
        startColor = renderer.material.GetColor(shaderColorToBlink);
        endColor = startColor;
        endColor.a = 0.0f;
        currentTime = 0.0f;
        colorChangedOnce = false;
	}

    public void setPoints(Vector3 start, Vector3 end)
    {
        startPoint = start;
        endPoint = end;
        distance = Vector3.Distance(startPoint, endPoint);
    }

    // Update is called once per frame
    void Update ()
    {
        currentTime += Time.deltaTime;
        if (moveSpeedInMeters != 0.0f)
        {
            // The trip lasts distance / speed, so 4 m at 2 m/s takes 2 s; Lerp clamps once the
            // ratio passes 1.
            transform.position = Vector3.Lerp(startPoint, endPoint, currentTime / (distance / moveSpeedInMeters));
        }
        else
        {
            enabled = false;
            return;
        }

        if (distance > 0.0f)
        {
            // x grows from 0 to 0.5 with progress. The first half fades the original color to
            // transparent via x*4. After the swap, the second half fades back via (x-0.25)*4. For
            // example, distance 4 with 3 left gives x = 0.125 and factor 0.5.
            float x = (1.0f - Vector3.Distance(transform.position, endPoint) / distance) * 0.5f;
            if (!colorChangedOnce && x > 0.25f)
            {
                Color p = startColor;
                startColor = endColor;
                endColor = p;
                colorChangedOnce = true;
            }
            renderer.material.SetColor(shaderColorToBlink, Color.Lerp(startColor, endColor, colorChangedOnce ? (x - 0.25f) * 4.0f : x * 4.0f));
        }

        if ((currentTime / (distance / moveSpeedInMeters) > 1.0f))
        {
            enabled = false;
        }
    }
}
