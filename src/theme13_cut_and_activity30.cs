/*
 * Runs a narrated map sequence and then a click puzzle on a chessboard. A state_processor steps
 * through "show_start", "show_finish" and one "path_N" state per child of mapLayersParent. In each
 * path state, clicking the cell listed in positions moves the donkey there and reveals that map
 * layer. A wrong click inside the board inserts an "again_N" state that plays a retry clip and
 * steps back. Clips play through visual_manager on this object. When no states remain, it enables
 * the map's disappear_object and theme13_final_cut.
 */
using UnityEngine;
using System.Collections.Generic;

public class theme13_cut_and_activity30 : MonoBehaviour
{
    private class ChessPos
    {
        public int i, j;
        public ChessPos(int initI, int initJ)
        {
            i = initI;
            j = initJ;
        }
    }

    public GameObject mapScene;
    public GameObject navigationScene;
    public GameObject mapLayersParent;
    public GameObject donkeyObject;
    public GameObject crossObject;
    public GameObject arrowBottom;
    public GameObject arrowTop;
    public GameObject boardObject;
    public GameObject blackCell;
    public GameObject textObject;
    public float waitDuration;
    public List<AbstractHint> pointHints;

    private state_processor states = new state_processor();
    /// <summary>
    /// pathText, positions and the pointHints sequence are read by the path number or by the count
    /// of solved steps, so each child of mapLayersParent needs a matching entry in them.
    /// </summary>
    private string[] pathText = new string[] { "path_1", "path_2", "path_3", "path_4", "path_5", "path_6", "path_7", "path_8" };
    private ChessPos[] positions = new ChessPos[]
    {
        new ChessPos(2, 0),
        new ChessPos(2, 3),
        new ChessPos(5, 3),
        new ChessPos(6, 4),
        new ChessPos(6, 5),
        new ChessPos(4, 5),
        new ChessPos(4, 7),
        new ChessPos(7, 7)
    };
    private int current_hint = 0;

    private void setText(string text)
    {
    }

    private void play(string resource)
    {
        visual_manager vm = GetComponent<visual_manager>();
        vm.play(resource);
    }

    private float length(string resource)
    {
        visual_manager vm = GetComponent<visual_manager>();
        return vm.length(resource);
    }

    /// <summary>
    /// Gives the centre of cell i: the board's left edge plus i + 0.5 cell widths. For a board
    /// centred at x = 0 that is 8 wide with 1-wide cells, i = 2 gives -4 + 2.5 = -1.5.
    /// </summary>
    private float getCellX(int i)
    {
        return boardObject.transform.position.x - boardObject.renderer.bounds.size.x * 0.5f + (i + 0.5f) * blackCell.renderer.bounds.size.x;
    }

    private float getCellY(int j)
    {
        return boardObject.transform.position.y - boardObject.renderer.bounds.size.y * 0.5f + (j + 0.5f) * blackCell.renderer.bounds.size.y;
    }

    /// <summary>
    /// Inverse of getCellX, rounded to the nearest cell. Any x from -2 to -1 on the example board
    /// maps to 2. Clicks off the board give indices outside 0 to 7.
    /// </summary>
    private int getCellI(float x)
    {
        return Mathf.RoundToInt((x - boardObject.transform.position.x + boardObject.renderer.bounds.size.x * 0.5f) / blackCell.renderer.bounds.size.x - 0.5f);
    }

    private int getCellJ(float y)
    {
        return Mathf.RoundToInt((y - boardObject.transform.position.y + boardObject.renderer.bounds.size.y * 0.5f) / blackCell.renderer.bounds.size.y - 0.5f);
    }

    void Start()
    {
        navigationScene.SetActive(true);
        states.addState("show_start");
        states.addState("show_finish");
        // Path states are numbered from zero, one per map layer child, after the two intro states.
        for (int i = 0; i < mapLayersParent.transform.childCount; i++)
        {
            states.addState("path_" + i);
        }

        // The board's pending fade-out is removed and its alpha forced to 1 before the fade-in
        // components are added.
        Destroy(boardObject.GetComponent<disappear_object>());
        Color c = boardObject.renderer.material.color;
        c.a = 1;
        boardObject.renderer.material.color = c;

        appear_object appear1 = boardObject.AddComponent<appear_object>();
        appear_object appear2 = navigationScene.AddComponent<appear_object>();
        appear1.duration = appear2.duration = 1;
        appear1.shaderColorToFade = appear2.shaderColorToFade = "_Color";
    }

    private bool correctChessPos(int index, int i, int j)
    {
        return positions[index].i == i && positions[index].j == j;
    }

    /// <summary>
    /// The state checks below are separate ifs, not else-ifs. A branch that changes state lets the
    /// following branch handle the new state in the same frame, for example path_0 starting right
    /// after show_finish ends.
    /// </summary>
    void Update()
    {
        states.updateTime(Time.deltaTime);

        if (states.noStates())
        {
            mapScene.GetComponent<disappear_object>().enabled = true;
            GetComponent<theme13_final_cut>().enabled = true;
            this.enabled = false;
            return;
        }

        if (states.stateName() == "show_start")
        {
            if (states.firstPass())
            {
                setText("So, Mister Farmer, we are here...");
                play("we_here");
                arrowBottom.SetActive(true);
            }

            states.checkStateTime(length("we_here"));
        }
        if (states.stateName() == "show_finish")
        {
            if (states.firstPass())
            {
                setText("...and that's where we want to go.");
                play("we_want");
                arrowBottom.SetActive(false);
                arrowTop.SetActive(true);
            }

            if (states.stateTime() > length("we_want"))
            {
                arrowTop.SetActive(false);
                setText(string.Empty);
                states.nextState(true);
            }
        }
        if (states.stateName().StartsWith("path"))
        {
            // Only the last character of the state name is parsed, so "path_3" gives 3 and only
            // single-digit numbers work.
            int index = int.Parse(new string(states.stateName()[states.stateName().Length - 1], 1));

            if (states.firstPass())
            {
                play(pathText[index]);
                // Steps 5 and 6 set the donkey's x scale to 1. Every other step sets it to -1.
                if (index > 4 && index < 7)
                {
                    Vector3 s = donkeyObject.transform.localScale;
                    s.x = 1;
                    donkeyObject.transform.localScale = s;
                }
                else
                {
                    Vector3 s = donkeyObject.transform.localScale;
                    s.x = -1;
                    donkeyObject.transform.localScale = s;
                }
                // current_hint only advances on a correct click, so re-entering this state after a
                // retry shows the same hint.
                hint_system.SetHints(new AbstractHint[]{pointHints[current_hint]});
            }

            if (Input.GetMouseButtonDown(0))
            {
                Vector3 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                int i = getCellI(worldPos.x), j = getCellJ(worldPos.y);

                if (correctChessPos(index, i, j))
                {
                    //move donkey to new position and show map layer
                    donkeyObject.transform.position = new Vector3(getCellX(i), getCellY(j));
                    mapLayersParent.transform.GetChild(index).gameObject.SetActive(true);

                    states.nextState(true);

                    hint_system.ClearHints();
                    current_hint++;

                    // After the last layer the cross is hidden. The next Update takes the noStates
                    // branch and hands over.
                    if (states.noStates())
                    {
                        crossObject.SetActive(false);
                        return;
                    }
                }
                else
                {
                    //check if board clicked, go back to path state
                    Bounds bounds = boardObject.renderer.bounds;

                    // The click is given the board's z so that Bounds.Contains tests only x and y.
                    // Clicks outside the board do nothing.
                    if (bounds.Contains(new Vector3(worldPos.x, worldPos.y, boardObject.transform.position.z)))
                    {
                        states.insertState("again_" + index);
                        states.nextState(true);
                    }
                }
            }
        }
        if (states.stateName().StartsWith("again"))
        {
            if (states.firstPass())
            {
                setText("Try again");
                play("try_again");
            }

            if (states.stateTime() > length("try_again"))
            {
                // The again state is removed first, then prevState steps back toward the path
                // state that inserted it.
                states.removeCurrentState();
                states.prevState();
            }
        }
    }
}
