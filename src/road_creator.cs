/*
 * Builds a row of alternating brick sprites under this object across the background's width, then
 * shifts the road into place. Awake passes minus half the background width as the start, and
 * createRoad steps by the first brick's width up to the same distance on the positive side. Awake
 * then moves the road half a brick width in x, and in y by the background's bottom edge plus half
 * a brick height.
 */
using UnityEngine;

/// <summary>
/// создает мощеную дорогу между указанной точкой и центром мира
/// </summary>
public class road_creator : MonoBehaviour
{
    [SerializeField]
    private GameObject backgroundObject;
    [SerializeField]
    private GameObject roadBrickOne;
    [SerializeField]
    private GameObject roadBrickTwo;

    public static void createRoad(float minX, GameObject roadObject, GameObject roadBrickOne, GameObject roadBrickTwo)
    {
        var brickX = roadBrickOne.GetComponent<SpriteRenderer> ().bounds.size.x; 
        var brickBool = true;

        // Example: minX of -5 and a brick width of 2 give x = -5, -3, -1, 1 and 3, which is five
        // bricks. A non-negative minX gives none.
        for (var x = minX; x < Mathf.Abs(minX); x = x + brickX)
        {
            var intendedRoadBrick = brickBool ? roadBrickOne : roadBrickTwo;
            var obj = Instantiate(intendedRoadBrick) as GameObject;
            obj.transform.Translate(new Vector3 ( x, roadObject.transform.position.y, 0));
            obj.transform.parent = roadObject.transform;
            brickBool = !brickBool;
        }
    }

	void Awake ()
	{
	    var backgroundSizeY = backgroundObject.renderer.bounds.size.y;
	    createRoad(-backgroundObject.renderer.bounds.size.x * 0.5f, gameObject, roadBrickOne, roadBrickTwo);
        transform.Translate (new Vector2 (roadBrickOne.renderer.bounds.size.x * 0.5f, backgroundObject.transform.position.y - backgroundSizeY * 0.5f + roadBrickOne.renderer.bounds.size.y * 0.5f));
	}
	
}
