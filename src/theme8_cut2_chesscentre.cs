/*
 * Runs the chess-centre task: a voice prompt, then a wait for it to finish, then touches on the
 * four centre squares. Touching a square with expectedSquareTagName lights its highlight once.
 * Four distinct tagged touches clear the hint, give the Game_18 reward and end the states, while
 * touching the board elsewhere flashes fading copies of all four highlights. When done, it hides
 * leftObjects, enables theme8_cut3_squares and adds the four highlights to that component's
 * smallCenterSquares list.
 */
using UnityEngine;
using Holoville.HOTween;

public class theme8_cut2_chesscentre : MonoBehaviour {
    public GameObject textObject;

    public GameObject leftObjects;
    public GameObject sceneObjects;

    public float textDuration;

    public GameObject leftUpSquare;
    public GameObject leftDownSquare;
    public GameObject rightUpSquare;
    public GameObject rightDownSquare;

    public GameObject highLeftUp;
    public GameObject highLeftDown;
    public GameObject highRightUp;
    public GameObject highRightDown;

    public Collider2D chessboardCollider;

    public AbstractHint hint;

    /// <summary>
    /// Tag that marks a touchable centre square.
    /// </summary>
    [SerializeField]
    private string expectedSquareTagName;

    state_processor states;

    /// <summary>
    /// Counts distinct tagged colliders touched; reaching four ends the task.
    /// </summary>
    int squaresCounter;
    
    /// <summary>
    /// Colliders already counted, so repeat taps on a square are ignored.
    /// </summary>
    System.Collections.Generic.List<Collider2D> touched = new System.Collections.Generic.List<Collider2D>();

    void Start ()
    {
        sceneObjects.SetActive(true);
        Camera.main.transform.position = new Vector3(0, 0, Camera.main.transform.position.z);

        states = new state_processor();
        states.addState("SHOW_TEXT");
        states.addState("SHOW_ARROW");
        states.addState("WAIT_TOUCH");
    }

    void Update () {
        states.updateTime(Time.deltaTime);

        // Runs once, because the component disables itself here.
        if (states.noStates())
        {
            enabled = false;
            leftObjects.SetActive(false);

            theme8_cut3_squares squaresGame = GetComponent<theme8_cut3_squares>();
            squaresGame.enabled = true;

            System.Collections.Generic.List<GameObject> smallCenterSquares = squaresGame.smallCenterSquares;

            smallCenterSquares.Add(highLeftUp);
            smallCenterSquares.Add(highRightUp);
            smallCenterSquares.Add(highLeftDown);
            smallCenterSquares.Add(highRightDown);

            return;
        }

        if (states.stateName() == "SHOW_TEXT")
        {
            if (states.firstPass())
            {
                GetComponent<visual_manager>().play("touch_centre");
            }

            // Waits for the longer of textDuration and half the voice clip; e.g. 2 s and a 6 s
            // clip give a 3 s wait, after which leftObjects appear while the voice continues.
            if (states.stateTime() > Mathf.Max(textDuration, GetComponent<visual_manager>().length("touch_centre")*0.5f))
            {
                leftObjects.SetActive(true);
                states.nextState();
            }
        }

        if (states.stateName() == "SHOW_ARROW")
        {
            // Advances only when the voice has finished.
            if (GetComponent<visual_manager>().isPlaying() == false)
            {
                states.nextState();
            }        
        }

        if (states.stateName() == "WAIT_TOUCH")
        {
            if (states.firstPass())
            {
                hint_system.SetHints(new AbstractHint[] { hint});
            }

            // GetMouseButtonDown fires once per press, so one tap counts once.
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Collider2D touched = Physics2D.OverlapPoint(new Vector2(mousePos.x, mousePos.y));
                if (touched == null)
                {
                    return;
                }

                // Any tagged collider counts once, even one that is not among the four squares and
                // lights no highlight.
                if (touched.tag == expectedSquareTagName)
                {
                    if (this.touched.Find(x => x == touched) != null)
                    {
                        return;
                    }

                    if (touched.gameObject == leftUpSquare)
                    {
                        highLeftUp.SetActive(true);
                    }
                    else
                    if (touched.gameObject == rightUpSquare)
                    {
                        highRightUp.SetActive(true);
                    }
                    else
                    if (touched.gameObject == leftDownSquare)
                    {
                        highLeftDown.SetActive(true);
                    }
                    else
                    if (touched.gameObject == rightDownSquare)
                    {
                        highRightDown.SetActive(true);
                    }
                    this.touched.Add(touched);
                    squaresCounter++;
                    if (squaresCounter == 4)
                    {
                        hint_system.ClearHints();
                        rewards_system.GetInstance().Reward(reward_enum.Game_18);
                        states.nextState();
                    }
                }
                else
                if (touched == chessboardCollider)
                {
                    makeHighlight(highLeftDown);
                    makeHighlight(highLeftUp);
                    makeHighlight(highRightUp);
                    makeHighlight(highRightDown);
                }
            }
        }
    }

    /// <summary>
    /// Spawns an active copy of a highlight that fades its _Color property over 1 s and then
    /// destroys itself; the sample object passed in is not changed.
    /// </summary>
    void makeHighlight(GameObject sample)
    {
        GameObject highlight = Instantiate(sample) as GameObject;

        highlight.SetActive(true);
        disappear_object cmp = highlight.AddComponent<disappear_object>();
        cmp.duration = 1.0f;
        cmp.doDestroy = true;
        cmp.shaderColorToFade = "_Color";
        cmp.enabled = true;
    }

}
