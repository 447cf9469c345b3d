/*
 * Rescales a cloud when the loaded scene changes, so it keeps its place and size relative to a
 * camera whose orthographic size differs in the new scene.
 */
using UnityEngine;

public class cloud_menu_to_intro_transition : MonoBehaviour
{
    string firstLevel;
    float cameraFactor = 1.0f;
    // Use this for initialization
    void Start()
    {
        firstLevel = Application.loadedLevelName;
        cameraFactor = Camera.main.orthographicSize;
    }

    // Update is called once per frame
    void Update()
    {
        if (Application.loadedLevelName != firstLevel)
        {
            firstLevel = Application.loadedLevelName;
            // cameraFactor held the old size and now becomes the ratio; e.g. size 5 then 10 gives
            // 2, which moves (3, 1) to (6, 2) and doubles the scale.
            cameraFactor = Camera.main.orthographicSize / cameraFactor;
            transform.position = new Vector3(transform.position.x * cameraFactor, transform.position.y * cameraFactor, transform.position.z);
            transform.localScale = new Vector3(transform.localScale.x * cameraFactor, transform.localScale.y * cameraFactor, transform.localScale.z);
            clouds_simple_move oldScript = GetComponent<clouds_simple_move>();
            //если был скрипт движения облак, то создать его заново
            if (oldScript)
            {
                float speed = GetComponent<clouds_simple_move>().moveSpeedInMeters * cameraFactor;
                Destroy(oldScript);
                // The movement script is rebuilt with its speed scaled by the same ratio and
                // camera bounds turned off.
                clouds_simple_move newScript = gameObject.AddComponent<clouds_simple_move>();
                newScript.moveSpeedInMeters = speed;
                newScript.useCameraBounds = false;
            }

            enabled = false;
        }

    }
}
