using UnityEngine;

public class control_animator_wait : MonoBehaviour
{
    [SerializeField]
    private float waitBetweenDuration;
    private float timer;

    [SerializeField]
    private float animationDuration = 1;

    [SerializeField]
    private bool considerCameraXMove = true;

    // Update is called once per frame
    void Update ()
    {
        timer += Time.deltaTime;
        // The animation is allowed animationDuration seconds, then held off for
        // waitBetweenDuration.
        if (timer > animationDuration)
        {
            if (GetComponent<Animator>().enabled)
            {
                GetComponent<Animator>().enabled = false;
            }
        }
        if (timer > animationDuration + waitBetweenDuration)
        {
            timer = 0;
            GetComponent<Animator>().enabled = true;
            // Toggling the object restarts the animator from its initial state.
            gameObject.SetActive(false);
            gameObject.SetActive(true);

            //This is nasty code cause in game object we should work with its transform coordinates but if we dont the
            // animation will not work randomly.
            if (considerCameraXMove)
            {
                Vector3 current = gameObject.transform.position;
                current.x = current.x + Camera.main.gameObject.transform.position.x;
                gameObject.transform.position = current;

            }
        }
    }
}
