/*
 * Runs a drag-and-drop puzzle where each letter must land on the symbol at the same array index,
 * using a four-state machine that Update steps each frame. A wrong drop switches to MOVE_LETTER,
 * which slides the letter back to its position saved in Start and then returns to DRAG_LETTER.
 * After seven correct drops, PLAY_GUESS waits for the word_guess speech and any reward to end,
 * then OPEN_DOOR slides the door left while shaking the camera. Once the door has moved its own
 * width, the camera saved at the seventh drop is restored, the scene is hidden and
 * theme5_cut3_tunnel is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class theme5_activity14_dragndrop : MonoBehaviour
{
    private enum States
    {
        DRAG_LETTER,
        MOVE_LETTER,
        PLAY_GUESS,
        OPEN_DOOR
    }

    public GameObject sceneObject;
    public GameObject doorObject;
    public GameObject pyramideWall;
    public GameObject backPlane;
    public float doorSpeed;
    /// <summary>
    /// Parallel to symbols: letters[i] is accepted only on symbols[i].
    /// </summary>
    public GameObject[] letters;
    public GameObject[] symbols;

    private GameObject letterDragged;
    private List<Vector3> lettersInitialPositions = new List<Vector3>();
    private States state;
    /// <summary>
    /// Seconds spent in the current state; reset to zero on each state change so MOVE_LETTER and
    /// OPEN_DOOR can time themselves from it.
    /// </summary>
    private float currentStateTime;
    private float moveDuration;
    /// <summary>
    /// Index in letters of the letter picked on the last press, or -1 when the press hit a collider
    /// that is not a letter.
    /// </summary>
    private int lastLetterIndex;
    private int currentFilledLetters = 0;
    private Vector3 lastLetterInitialPosition;
    private Vector3 lastLetterDropPosition;
    private float cameraSize;
    private Vector3 cameraPos;
    private bool speechStarted;
    private int leftCount = -4;

    // hail linq cpp
    private void __I_AM_IOS_LINQ_HACK_FUNC () { var primes = new List<int> ();}

    void Start() 
    {
        sceneObject.transform.position = new Vector3(Camera.main.transform.position.x, 0f);
            sceneObject.SetActive(true);

        Camera.main.orthographicSize = camera_utils.getCameraOrthographicSizeByWidth(19);
        // Places the camera so the bottom of the view meets the bottom of the wall: wall centre
        // minus half its height, plus the orthographic half-height. For example, wall centre 0 and
        // height 8 give a bottom of -4; with size 6 the camera sits at y 2 and sees -4 to 8.
        Camera.main.transform.position = new Vector3(
                                                                 Camera.main.transform.position.x,
                                                                 pyramideWall.transform.position.y - pyramideWall.renderer.bounds.size.y * 0.5f + Camera.main.orthographicSize,
                                                                 Camera.main.transform.position.z);
        state = States.DRAG_LETTER;
        moveDuration = 0.5f;
        currentStateTime = 0f;
        currentFilledLetters = 0;

        foreach(var letter in letters)
        {
            lettersInitialPositions.Add(letter.transform.position);
        }
    }

    void Update() 
    {
        if (!speechStarted) {GetComponent<visual_manager>().play("secret_code",0,float.MaxValue);speechStarted = true;}
        // Input and timers stay frozen while appear_object is still running the scene's entrance.
        if (sceneObject.GetComponent<appear_object>().enabled) return;
        currentStateTime += Time.deltaTime;
        switch (state)
        {
            case States.DRAG_LETTER:
                processDragLetter();
                break;
            case States.MOVE_LETTER:
                processMoveLetter();
                break;
            case States.OPEN_DOOR:
                processOpenDoor();
                break;
            case States.PLAY_GUESS:
                processPlayGuess();
                break;
        }
    }

    void processDragLetter()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Collider2D hit = Physics2D.OverlapPoint(new Vector2(mousePos.x, mousePos.y));
            if (hit == null) return;
            letterDragged = null;
            lastLetterIndex = 0;
            foreach (GameObject letter in letters)
            {
                if (letter == hit.gameObject)
                {
                    letterDragged = letter;
                    break;
                }
                ++lastLetterIndex;
            }
            if (letterDragged == null)
            {
                lastLetterIndex = -1;
                return;
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            if (letterDragged == null) return;
            bool returnLetter = false;
            if (lastLetterIndex > -1)
            {
                GameObject symbol = symbols[lastLetterIndex];
                // The drop counts only when the letter's render bounds overlap the symbol with its
                // own index; overlapping any other symbol is handled as a miss.
                if (letterDragged.renderer.bounds.Intersects(symbol.renderer.bounds))
                {
                    // Snaps the letter onto the symbol and disables its collider, so OverlapPoint
                    // can no longer pick it up.
                    letterDragged.transform.position = symbol.transform.position;
                    letterDragged.GetComponent<BoxCollider2D>().enabled = false;
                    letterDragged = null;
                    currentFilledLetters++;
                    if (currentFilledLetters == 7)
                    {
                        state = States.PLAY_GUESS;
                        currentStateTime = 0f;
                        cameraSize = Camera.main.orthographicSize;
                        cameraPos = Camera.main.transform.position;
                        GetComponent<visual_manager>().play("word_guess", 0, float.MaxValue);
                        rewards_system.GetInstance().Reward(reward_enum.Game_14);
                    }
                    return;
                }
                else
                {
                    returnLetter = true;
                }
            }
            else
            {
                returnLetter = true;
            }
            if (returnLetter)
            {
                currentStateTime = 0f;
                state = States.MOVE_LETTER;
                lastLetterDropPosition = letterDragged.transform.position;
                lastLetterInitialPosition = lettersInitialPositions[letters.ToList().FindIndex(obj => obj == letterDragged)];
                return;
            }
        }
        if (letterDragged != null && Input.GetMouseButton(0))
        {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            letterDragged.transform.position = new Vector3(mousePos.x, mousePos.y, letterDragged.transform.position.z); 
        }
        // Catches a held letter whose button is up on a frame without a release event, sending it
        // back the same way as a miss.
        if (letterDragged != null && !Input.GetMouseButton(0))
        {
            currentStateTime = 0f;
            state = States.MOVE_LETTER;
            lastLetterDropPosition = letterDragged.transform.position;
            lastLetterInitialPosition = lettersInitialPositions[letters.ToList().FindIndex(obj => obj == letterDragged)];

            return;
        }
    }

    void processMoveLetter()
    {
        // Vector3.Lerp clamps its factor to 0..1, so after moveDuration (0.5 s) the letter rests
        // exactly on its start; at 0.25 s it is halfway.
        letterDragged.transform.position = Vector3.Lerp(lastLetterDropPosition, lastLetterInitialPosition, currentStateTime / moveDuration);
        if (currentStateTime > moveDuration)
        {
            letterDragged = null;
            state = States.DRAG_LETTER;
            currentStateTime = 0f;
        }
    }

    void processOpenDoor()
    {
        // The door moves left at doorSpeed units per second and the test below stops it after it
        // has moved its own width, e.g. width 4 at speed 2 takes 2 seconds.
        doorObject.transform.Translate(new Vector3(-Time.deltaTime * doorSpeed, 0f, 0f));
        tiltCamera(Time.deltaTime);
        if (currentStateTime > doorObject.renderer.bounds.size.x / doorSpeed)
        {
            GetComponent<visual_manager>().stop();
            Camera.main.transform.position = cameraPos;
            Camera.main.orthographicSize = cameraSize;
            sceneObject.SetActive(false);
            this.enabled = false;
            GetComponent<theme5_cut3_tunnel>().enabled = true;
        }
    }

    void processPlayGuess()
    {
        if (!GetComponent<visual_manager>().isPlaying("word_guess") && !rewards_system.GetInstance().IsPlayerRewardingNow())
        {
            state = States.OPEN_DOOR;
            currentStateTime = 0f;
            GetComponent<visual_manager>().play("grohot", 0, float.MaxValue);
            backPlane.SetActive(true);
        }
    }

    void tiltCamera(float deltaTime)
    {
        // Mathf.Sign returns 1 for zero, so leftCount -4..-1 moves the camera left by deltaTime
        // and 0..3 moves it right; reaching 4 wraps it to -4, an eight-frame back-and-forth cycle.
        Camera.main.transform.position += new Vector3(deltaTime * Mathf.Sign(leftCount), 0f, 0f);
        ++leftCount;
        if (leftCount == 4)
        {
            leftCount = -4;
        }
    }
}
