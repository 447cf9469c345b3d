/*
 * Walks an object horizontally at a constant speed and finishes the episode after duration
 * seconds. It can first place the object just outside the background's left or right edge. An
 * object entering from the right is mirrored on x.
 */
using UnityEngine;

public class p2theme16_move_bishop : AbstractEpisode 
{	
	[SerializeField] private GameObject objectWalking;
    [SerializeField] private GameObject background;
    [SerializeField] private bool fromLeft;
    [SerializeField] private bool startOutside;
    [SerializeField] private float duration;
    [SerializeField] private float distance;
    
    private float time;
	
	// Use this for initialization
	void Start() 
    {
        Bounds objectBounds = objectWalking.GetRendererBounds();
        // The background's bounds come from its own renderer, or from the bounds of its direct
        // children when it has none.
        Bounds backgroundBounds = background.renderer != null? background.renderer.bounds: GameObjectService.calculateRendererBoundsOfDirectChildren(background);
        
        if (startOutside)
        {
            if (fromLeft)
                objectWalking.transform.position = new Vector3(background.transform.position.x - backgroundBounds.size.x * 0.5f - objectBounds.size.x * 0.5f, objectWalking.transform.position.y);
            else
            {
                objectWalking.transform.position = new Vector3(background.transform.position.x + backgroundBounds.size.x * 0.5f + objectBounds.size.x * 0.5f, objectWalking.transform.position.y);
                Vector3 scale = objectWalking.transform.localScale;
                scale.x = -scale.x;
                objectWalking.transform.localScale = scale;
            }
        }
    }
	
	// Update is called once per frame
	void Update() 
    {
        time += Time.deltaTime;
        // Speed is distance / duration per second; with distance 10 and duration 5 the object
        // moves 2 units a second, about 10 in total.
        objectWalking.transform.position += new Vector3((fromLeft? Time.deltaTime: -Time.deltaTime) * distance / duration, 0);
        if (time > duration)
            FinishEpisode();
    }
}
