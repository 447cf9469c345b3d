/*
 * Runs between the shooting round and the directions round. When half of target-tastic has played,
 * it hides lifeElements and starts a comics strip. When the comics end, it destroys the western
 * scenery and leftover targets, then enables theme3_activity10_directions and disables itself.
 * targetsToDestroy is filled by theme3_activity9_shot before this component is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class theme3_cut2_walk_further : MonoBehaviour
{
    [SerializeField] private GameObject lifeElements;
    public GameObject parallaxers;
    public GameObject scene_objects;
    public GameObject canyonObject;
    public GameObject comicsPrefab;
    public List<GameObject> targetsToDestroy = new List<GameObject>();
    private comics_player player;
    // Use this for initialization
    void Start()
    {
        // Parallax scrolling on this GameObject stops as soon as this component starts.
        foreach (var v in GetComponents<parallaxer>())
        {
            v.enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // player doubles as a started flag, so the comics are created only once; for example, an 8
        // s clip starts them after 4 s of play time.
        if (player == null && GetComponent<visual_manager>().playTime() > GetComponent<visual_manager>().length("target-tastic")*0.5f)//scene half played
        {
            if (lifeElements != null)
            {
                lifeElements.SetActive(false);
            }
            player = new comics_player(comicsPrefab, GetComponent<visual_manager>());
            player.play();
        }
        if (player != null && player.finished())
        {
            GameObject[] road = GameObject.FindGameObjectsWithTag("roadbrick");
            foreach (var t in road)
            {
                Destroy(t);
            }

            GameObject[] hills = GameObject.FindGameObjectsWithTag("hill");
            foreach (var t in hills)
            {
                Destroy(t);
            }

            GameObject[] clouds = GameObject.FindGameObjectsWithTag("cloud");
            foreach (var t in clouds)
            {
                Destroy(t);
            }
            // Targets handed over by the shooting round are destroyed along with the tagged
            // scenery.
            foreach (var t in targetsToDestroy)
            {
                Destroy(t);
            }

            GameObject[] canyons = GameObject.FindGameObjectsWithTag("western_canyon");
            foreach (var t in canyons)
            {
                Destroy(t);
            }

            Destroy(parallaxers);
            Destroy(scene_objects);

           GetComponent<theme3_activity10_directions>().enabled = true;
            // This component turns itself off after one cleanup pass, so the destroy pass is not
            // repeated.
            GetComponent<theme3_cut2_walk_further>().enabled = false;
        }
    }
}
