/*
 * Moves and zooms the main camera over duration seconds, from the position and orthographic size
 * it has at Start to the configured ones, then ends the episode once elapsed time passes duration.
 */
using UnityEngine;

public class camera_zoom_episode : AbstractEpisode
{
    [SerializeField] float targetZoom = 2F;
    [SerializeField] UnityEngine.Vector2 targetPosition;
    [SerializeField] float duration = 1F;

    float startZoom;
    UnityEngine.Vector2 startPosition;
    float currentTime;

    void Start(){
        startPosition = Camera.main.transform.position;
        startZoom = Camera.main.orthographicSize;
    }

    void Update(){
        // Lerp clamps progress at 1.
        currentTime += Time.deltaTime;

        // Progress is elapsed time over duration. With duration 1 and 0.5 s elapsed it is 0.5,
        // which gives the midpoint of both position and zoom.
        float currentTimePercents = (currentTime / duration);

        UnityEngine.Vector2 newPosition = Vector2.Lerp(startPosition, targetPosition, currentTimePercents);

        // Only x and y are interpolated, and the camera keeps its own z.
        Camera.main.transform.position = new Vector3(newPosition.x, newPosition.y, Camera.main.transform.position.z); ;
        Camera.main.orthographicSize = Mathf.Lerp(startZoom, targetZoom, currentTimePercents);

        if (currentTime > duration){
            FinishEpisode();
        }
    }
}
