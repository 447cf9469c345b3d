/*
 * Plays the same letter-to-symbol puzzle as one coroutine chain started from Start, so each step
 * waits for the previous one. After the intro speech and the scene's appear_object entrance, it
 * flickers symbols and letters during spoken instructions, and a hand animation drags letters[0]
 * onto symbols[0] as a demonstration. The player then places six more letters, while a registered
 * hint can highlight the first empty symbol and restrict picking to its matching letter. Finally
 * the door slides open with a camera shake, a reward plays, and once it ends the saved camera is
 * restored and theme5_cut3_tunnel is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class theme5_activity14_dragndrop_coroutines : MonoBehaviour 
{
    public AbstractHint hint;
    public GameObject sceneObject;
    public GameObject doorObject;
    public GameObject pyramideWall;
    public GameObject backPlane;
    public float doorSpeed;
    public GameObject[] letters;
    public GameObject[] symbols;
    /// <summary>
    /// Hand sprite used in the demonstration; it is returned to the position saved in Start.
    /// </summary>
    public GameObject cheddarHand;

    private GameObject letterDragged;
    private List<Vector3> lettersInitialPositions = new List<Vector3>();
    /// <summary>
    /// Shared timer: the drag loop resets it before each return slide and once more when it ends,
    /// so processMoveLetterCrt and processOpenDoor each start from zero.
    /// </summary>
    private float currentStateTime;
    private float moveDuration;
    private visual_manager visualManager;
    private Vector3 initialCheddarHandPosition;
    /// <summary>
    /// Set by processHint; while non-null, only this letter can be picked, and any correct drop
    /// clears it.
    /// </summary>
    private GameObject hintedLetter;
    private Vector3 lastLetterInitialPosition;
    private Vector3 lastLetterDropPosition;
    /// <summary>
    /// Symbols already holding their letter, in placement order; processHint scans symbols against
    /// this list.
    /// </summary>
    private List<GameObject> filledSymbols = new List<GameObject>();
    private float cameraSize;
    private int leftCount = -4;
    private Vector3 cameraPos;

    // hail linq cpp
    private void __I_AM_IOS_LINQ_HACK_FUNC () { var primes = new List<int> ();}

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, so the yields below sequence the whole
    /// activity.
    /// </summary>
    private IEnumerator Start() 
    {
        visualManager = GetComponent<visual_manager>();

        sceneObject.transform.position = new Vector3(Camera.main.transform.position.x, 0f);
        sceneObject.SetActive(true);

        Camera mainCamera = Camera.main; 
        mainCamera.orthographicSize = camera_utils.getCameraOrthographicSizeByWidth(19);
        mainCamera.transform.position = new Vector3(
                                                                 mainCamera.transform.position.x,
                                                                 pyramideWall.transform.position.y - pyramideWall.renderer.bounds.size.y * 0.5f + mainCamera.orthographicSize,
                                                                 mainCamera.transform.position.z);
        initialCheddarHandPosition = cheddarHand.transform.position;
        moveDuration = 0.5f;
        currentStateTime = 0f;

        foreach (var letterObject in letters)
        {
            lettersInitialPositions.Add(letterObject.transform.position);
        }

        yield return StartCoroutine(secretCode());
        yield return StartCoroutine(playSound("look"));
        yield return StartCoroutine(Coroutines.Flicker(symbols, 3, 0.4f));
        yield return StartCoroutine(playSound("each_one"));
        yield return StartCoroutine(Coroutines.Flicker(letters, 3, 0.4f));
        yield return StartCoroutine(playSound("must_find"));
        // Flickers the one pair that the demonstration moves next.
        yield return StartCoroutine(Coroutines.Flicker(new[] {symbols[0], letters[0]}, 3, 0.4f));
        yield return StartCoroutine(pressAnim());
        yield return StartCoroutine(dragAnim());
        yield return StartCoroutine(playSound("try_match"));
        // Hints are registered only after the demonstration and cleared in WaitForReward, so they
        // apply to the player's drag phase only.
        hint_system.SetHints(new AbstractHint[] {hint});
        yield return StartCoroutine(processDragLetter());
        Coroutine playWordGuess = StartCoroutine(playSound("word_guess"));
        yield return playWordGuess;
        visualManager.playSoundEffect("egypt_open_pyramid", 0.25f);
        yield return StartCoroutine(processOpenDoor());

        yield return StartCoroutine(Coroutines.Reward(reward_enum.Game_14));
        yield return StartCoroutine(WaitForReward());
    }

    private IEnumerator WaitForReward()
    {
        // Clearing hints first stops further hint requests while the reward is still running.
        hint_system.ClearHints();
        while (rewards_system.GetInstance().IsPlayerRewardingNow())
        {
            yield return null;
        }
        visualManager.stop();
        Camera.main.transform.position = cameraPos;
        Camera.main.orthographicSize = cameraSize;
        sceneObject.SetActive(false);
        this.enabled = false;
        GetComponent<theme5_cut3_tunnel>().enabled = true;
    }

    /// <summary>
    /// Each hint request drops the previous restriction and picks the letter anew.
    /// </summary>
    private void dragndropHint()
    {
        hintedLetter = null;
        processHint();
    }

    private void processHint()
    {
        GameObject emptySymbol = null;
        int filledSymbolsCount = 0;
        // Finds the first symbol, in array order, not yet in filledSymbols; List.Find returns null
        // when absent. Because every earlier symbol is filled, filledSymbolsCount equals that
        // symbol's index, e.g. symbols 0 and 1 filled gives a count of 2 and hints letters[2].
        foreach (GameObject symbol in symbols)
        {
            if (filledSymbols.Find(s => s == symbol) == null)
            {
                emptySymbol = symbol;
                break;
            }
            else
            {
                ++filledSymbolsCount;
            }
        }
        // All symbols are filled, so there is nothing to hint.
        if (emptySymbol == null) return;
        emptySymbol.GetComponent<SpriteRenderer>().color = new Color(98.0f / 255.0f, 255.0f / 255.0f, 12.0f / 255.0f);
        hintedLetter = letters[filledSymbolsCount];
        StartCoroutine(playSound("hint_secret_shape"));
    }

    private IEnumerator secretCode()
    {
        yield return StartCoroutine(playSound("secret_code"));
        while (sceneObject.GetComponent<appear_object>().enabled)
        {
            yield return null;
        }
    }

    private IEnumerator pressAnim()
    {
        cheddarHand.gameObject.SetActive(true);
        Coroutine playPressSound = StartCoroutine(playSound("press"));
        // The press sound and the hand move run together; both are awaited before continuing.
        Coroutine moveHand = StartCoroutine(Coroutines.Move(cheddarHand, letters[0].transform.position, 1.0f));
        yield return moveHand;
        yield return playPressSound;
    }

    private IEnumerator dragAnim()
    {
        Coroutine soundCoroutine = StartCoroutine(playSound("and_drag"));
        Coroutine moveHandToSymbol = StartCoroutine(Coroutines.Move(cheddarHand, symbols[0].transform.position, 1f));
        Coroutine moveLetterToSymbol = StartCoroutine(Coroutines.Move(letters[0], symbols[0].transform.position, 1f));
        yield return moveHandToSymbol;
        yield return moveLetterToSymbol;
        // Marks the demo pair as done and disables the letter's collider, so the drag loop below
        // needs only six player drops.
        filledSymbols.Add(symbols[0]);
        letters[0].GetComponent<BoxCollider2D>().enabled = false;
        yield return new WaitForSeconds(0.5f);
        Coroutine moveHandToInitialPosition = StartCoroutine(Coroutines.Move(cheddarHand, initialCheddarHandPosition, 1f));
        yield return moveHandToInitialPosition;
        yield return soundCoroutine;
    }

    private IEnumerator processDragLetter()
    {
        int lastLetterIndex = 0;
        int currentFilledLetters = 0;

        // Yielding first means each pass reads input on a fresh frame; continue skips to the next
        // frame.
        while (currentFilledLetters != 6)
        {
            yield return null;
            currentStateTime += Time.deltaTime;
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Collider2D hit = Physics2D.OverlapPoint(new Vector2(mousePos.x, mousePos.y));
                if (hit == null) continue;
                letterDragged = null;
                lastLetterIndex = 0;

                foreach (GameObject letterIterator in letters)
                {
                    if (letterIterator == hit.gameObject)
                    {

                        // While a hint is active, pressing any other letter is ignored:
                        // letterDragged stays null and lastLetterIndex becomes -1.
                        if (hintedLetter != null && letterIterator != hintedLetter)
                        {
                            ++lastLetterIndex;
                            continue;
                        }
                        letterDragged = letterIterator;
                        break;
                    }
                    ++lastLetterIndex;
                }
                if (letterDragged == null)
                {
                    lastLetterIndex = -1;
                    continue;
                }
            }
            if (Input.GetMouseButtonUp(0))
            {
                if (letterDragged == null) continue;
                bool returnLetter = false;
                if (lastLetterIndex > -1)
                {
                    GameObject symbol = symbols[lastLetterIndex];
                    if (letterDragged.renderer.bounds.Intersects(symbol.renderer.bounds))
                    {
                        letterDragged.transform.position = symbol.transform.position;
                        letterDragged.GetComponent<BoxCollider2D>().enabled = false;
                        letterDragged = null;
                        currentFilledLetters++;
                        // The filled symbol is recoloured and recorded so processHint skips it,
                        // and any active hint restriction ends.
                        symbol.GetComponent<SpriteRenderer>().color = new Color(129.0f / 255.0f, 97.0f / 255.0f, 31.0f / 255.0f);
                        filledSymbols.Add(symbol);
                        hintedLetter = null;
                        continue;
                    }
                    else
                    {
                        // A miss that overlaps any symbol plays the incorrect sound, once per
                        // overlapped symbol; a drop on empty space returns silently.
                        foreach (GameObject not_match in symbols) 
                        {
                            if (not_match.renderer.bounds.Intersects(letterDragged.renderer.bounds))
                            {
                                visualManager.play("incorrect_secret_shape", 0, float.MaxValue);
                            }
                        }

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
                    lastLetterDropPosition = letterDragged.transform.position;
                    lastLetterInitialPosition = lettersInitialPositions[letters.ToList().FindIndex(obj => obj == letterDragged)];
                    // Yields until the return slide finishes, so no input is read while the letter
                    // moves back.
                    yield return StartCoroutine(processMoveLetterCrt());
                    continue;
                }
            }
            if (letterDragged != null && Input.GetMouseButton(0))
            {
                Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                letterDragged.transform.position = new Vector3(mousePos.x, mousePos.y, letterDragged.transform.position.z); 
            }
            if (letterDragged != null && !Input.GetMouseButton(0))
            {
                currentStateTime = 0f;
                lastLetterDropPosition = letterDragged.transform.position;
                lastLetterInitialPosition = lettersInitialPositions[letters.ToList().FindIndex(obj => obj == letterDragged)];
                yield return StartCoroutine(processMoveLetterCrt());
                continue;
            }
        }
        currentStateTime = 0f;
    }

    private IEnumerator processMoveLetterCrt()
    {
        // Time is advanced before the Lerp and the loop runs until it passes moveDuration; Lerp's
        // clamp then leaves the letter exactly on its start.
        while (currentStateTime <= moveDuration)
        {
            currentStateTime += Time.deltaTime;
            letterDragged.transform.position = Vector3.Lerp(lastLetterDropPosition, lastLetterInitialPosition, currentStateTime / moveDuration);
            yield return null;
        }
        letterDragged = null;
        currentStateTime = 0f;
    }

    private IEnumerator processOpenDoor()
    {
        backPlane.SetActive(true);
        // Saves the camera before tiltCamera moves it, for WaitForReward to restore.
        cameraPos = Camera.main.transform.position;
        cameraSize = Camera.main.orthographicSize;
        // Runs until the door has moved its own width, taking width over speed seconds, e.g. width
        // 4 at speed 2 runs for 2 seconds.
        while(currentStateTime <= doorObject.renderer.bounds.size.x / doorSpeed){
            currentStateTime += Time.deltaTime;
            doorObject.transform.Translate(new Vector3(-Time.deltaTime * doorSpeed, 0f, 0f));
            tiltCamera(Time.deltaTime);
            yield return null;
        }
    }

    IEnumerator playSound(string sound)
    {
        visualManager.play(sound, 0, float.MaxValue);
        // Waits while visualManager reports anything playing, not only this clip.
        while (visualManager.isPlaying())
        {
            yield return null;
        }
    }

    private void tiltCamera(float deltaTime)
    {
        // Mathf.Sign gives 1 at zero: leftCount -4..-1 nudges the camera left by deltaTime, 0..3
        // nudges it right, then 4 wraps to -4, an eight-frame cycle.
        Camera.main.transform.position += new Vector3(deltaTime * Mathf.Sign(leftCount), 0f, 0f);
        ++leftCount;
        if (leftCount == 4)
        {
            leftCount = -4;
        }
    }
}
