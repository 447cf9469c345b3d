/*
 * Sets up the opening shot: it frames the camera on the background container, lays the road along
 * its bottom and freezes parallax. After chedderComingTime it plays a voice clip and hands the
 * road-top height to theme7_cut2_walk_for_icecream, enabling that component and disabling itself.
 */
using UnityEngine;
using Holoville.HOTween;

public class theme7_cut1_chedder_incoming : MonoBehaviour {
    public GameObject roadParent;
    public GameObject roadBrickOnePrefab;
    public GameObject roadBrickTwoPrefab;
    public GameObject backsContainer;
    public float chedderComingTime;
    public float comingSpeed;
    
    private float currentChedderComingTime;

    void Start () {
        Bounds back = parallaxer.getObjectBounds(backsContainer);

        Camera.main.orthographicSize = camera_utils.getCameraOrthographicSizeByWidth (back.size.x);
        // The camera's left edge meets the background's left edge and its bottom meets the
        // background's bottom; e.g. a background 20 wide centred at 0 with a 20-wide view gives x
        // 0.
        Camera.main.transform.position = new Vector3 (-back.size.x * 0.5f + camera_utils.getCameraWidth() * 0.5f, back.center.y - back.size.y * 0.5f + Camera.main.orthographicSize, Camera.main.transform.position.z);

        road_creator.createRoad (-back.size.x * 0.5f - roadBrickOnePrefab.renderer.bounds.size.x * 0.5f, roadParent, roadBrickOnePrefab, roadBrickTwoPrefab);
        roadParent.transform.position = new Vector3 (0, back.center.y - back.size.y * 0.5f + roadBrickOnePrefab.renderer.bounds.size.y  * 0.5f, 0);

        foreach (parallaxer parallax in gameObject.GetComponents<parallaxer>())
        {
            parallax.moveSpeedInMeters = 0.0f;
        }
    }
    
    void Update () {
        currentChedderComingTime += Time.deltaTime;

        if (currentChedderComingTime < chedderComingTime)
        {
            return;
        }
	
        GetComponent<visual_manager>().play("love_parks");

        theme7_cut2_walk_for_icecream iceCreamSeller = GetComponent<theme7_cut2_walk_for_icecream>();
        // Road top is the road centre y plus half a brick height.
        iceCreamSeller.roadY = roadParent.transform.position.y + roadBrickOnePrefab.renderer.bounds.extents.y;
        iceCreamSeller.enabled = true;

        enabled = false;
    }
}
