/*
 * Shows a scene and, after startDelay seconds, plays a comics clip; when the clip finishes, it
 * hides the scene, disables itself and enables theme8_cut2_chesscentre.
 */
using UnityEngine;

public class theme8_cut1_talk : MonoBehaviour {

    public GameObject sceneObject;
    public GameObject comicsPrefab;

    public float startDelay = 2.0f;
    private float timer;

    comics_player player;



    // Use this for initialization
    void Start () {

        sceneObject.SetActive(true);

        Camera.main.orthographicSize = camera_utils.getCameraOrthographicSizeByWidth(15.0f * 1.28f);
        // Camera y is the orthographic size minus half the scene height, which puts the view's
        // bottom edge at minus half that height.
        Camera.main.transform.position = new Vector3(
             0,
             Camera.main.orthographicSize -  parallaxer.getObjectBounds(sceneObject).size.y * 0.5f,
             Camera.main.transform.position.z
         );

    }

    // Update is called once per frame
    void Update () {

        timer += Time.deltaTime;
        if (timer < startDelay) return; 

        // A null player marks the first frame after the delay.
        if (player == null)
        {
            player = new comics_player(comicsPrefab, GetComponent<visual_manager>());
            player.play();
        }
        else
        if (player.finished())
        {
            enabled = false;
            sceneObject.SetActive(false);
            GetComponent<theme8_cut2_chesscentre>().enabled = true;
        }
	
	}
}
