/*
 * Builds and animates a theme-selection map from saved progress. Start reads the current part and
 * theme from GamePreferences, seeding them when missing. It activates one child point for each
 * reached theme, makes each point a button that loads its scene, and places the theme marker and
 * the mouse marker. Update then plays the greeting voice lines, reveals the marker after the
 * unlock delay, walks the mouse from the previous point to the current one, and switches on traces
 * one by one. One component serves either map: weWorkWithSecondMap offsets every point index by 15
 * into themeScenes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class map_episode : AbstractEpisode {

    public const string PART_SETTING_STRING = "GF_CURRENT_PART";
    public const string THEME_SETTING_STRING = "GF_CURRENT_THEME";
    /// <summary>
    /// Read to decide whether the mouse walks; this class never writes it.
    /// </summary>
    public const string LAST_PLAYED_THEME = "GF_LAST_PLAYED_THEME";
    public const string PLAYING_THEME_FIRST_SCENE = "GF_PLAYING_THEME_FIRST_SCENE";
    /// <summary>
    /// While this is 1 (the default), the first part-two theme is still reached from the part-one
    /// map, and that map shows no button to the other map.
    /// </summary>
    public const string WE_CAN_PLAY_PART_TWO_INTRO = "GF_WE_CAN_PLAY_PART_TWO_INTRO";
    /// <summary>
    /// Set to 1 when seeding finds a saved theme past the first one. Start clears it once the walk
    /// animation has been scheduled.
    /// </summary>
    public const string SHOW_PROGRESS_ANIMATION = "GF_SHOW_PROGRESS_ANIMATION";
    /// <summary>
    /// First themeScenes index of part two, and the index offset for points on the second map.
    /// </summary>
    public const int secondPartScenesStartIndex = 15;
    /// <summary>
    /// Index of the map_part_two_scene entry, which closes part one in themeScenes.
    /// </summary>
    public const int mapPartTwoArrayIndex = 14;

    [SerializeField]
    private bool weWorkWithSecondMap = false;
    
    [SerializeField]
    private GameObject activeThemePointsContainer;
    
    [SerializeField]
    private GameObject inactiveThemePointsContainer;

    [SerializeField]
    private GameObject unlockingAnimated;

    [SerializeField]
    private GameObject currentThemeMarker;
    
    [SerializeField]
    private GameObject currentMouseMarker;
    
    [SerializeField]
    private float mouseMoveDuration = 2f;
    
    [SerializeField]
    private float unlockAnimateTime = 1f;
    
    [SerializeField]    
    private bool deactivateMouseMarker;
    
    /// <summary>
    /// Entry k is the number of traces between point k and point k+1. The traces of all gaps lie in
    /// that order as children of tracesContainer.
    /// </summary>
    [SerializeField]
    private int[] tracesNumberBetweenThemes;
    
    [SerializeField]
    private GameObject tracesContainer;
    
    [SerializeField]
    private GameObject gotoOtherMapButton;

    [SerializeField]
    private GameObject firstThemeArrow;

    [SerializeField]
    private visual_manager visualManager;

    [SerializeField]
    private List<string> greetingsResources;

    /// <summary>
    /// Paired by position with themesForResourcesValues in Start, so the values list must be at
    /// least as long as this one.
    /// </summary>
    [SerializeField]
    private List<string> themesForResourcesKeys;

    [SerializeField]
    private List<string> themesForResourcesValues;

    /// <summary>
    /// Themes whose own voice resource plays straight away, with no random greeting before it.
    /// </summary>
    [SerializeField]
    private List<string> themesDoNotGreet;

    /// <summary>
    /// Takes effect only when no progress is saved yet; seeding then sets part two and the last
    /// theme as reached.
    /// </summary>
    [SerializeField]
    private bool developmentBuildOpenAllScenes;

    Dictionary<string, string> themesForResources = new Dictionary<string, string>();

    /// <summary>
    /// Added to a point's child index to get its themeScenes index: 0 on the first map, 15 on the
    /// second.
    /// </summary>
    private int startIndexInThemesArray = 0;
    private int currentPart;
    private string currentTheme;
    /// <summary>
    /// Start and end of the mouse walk; when they are equal the mouse stays in place.
    /// </summary>
    private Vector3 mouseInitialPosition;
    private Vector3 mouseTargetPosition;
	/// <summary>
	/// Point of the current theme. Start hides it, and Update shows it again after the unlock
	/// delay.
	/// </summary>
	private GameObject currentThemeButton;
    
    /// <summary>
    /// The order here defines progress. Indices 0 to 13 are part-one themes, 14 is the part-two map
    /// entry, and 15 onward are part-two themes.
    /// </summary>
    public static string[] themeScenes = new string[] {
        // part one, 15 scenes
        "gf_theme1",
        "gf_theme2",
        "gf_theme3",
        "gf_theme4",
        "gf_theme5",
        "gf_theme6",
        "gf_theme7",
        "gf_theme8",
        "gf_theme9",
        "gf_theme10",
        "gf_theme11",
        "gf_theme12",
        "gf_theme13",
        "gf_theme14",
        "map_part_two_scene",

        // part two, 23 scenes
        "gf_p2_theme0",
        "gf_p2_theme1a_cut1",
        "GF_p2theme2_Exposition",
        "gf_p2theme3",
        "gf_p2theme4",
        "gf_p2theme5",
        "gf_p2theme6",
        "gf_p2theme7",
        "gf_p2theme8",
        "gf_p2theme9",
        "gf_p2theme10",
        "gf_p2theme11_cut1_choice",
        "gf_p2theme12_cut1_mouse_walk",
        "gf_p2theme13_cut1",
        "gf_p2theme14_cut1_ladder_up",
        "gf_p2theme15_cut1_on_the_battlements_of_roof",
        "gf_p2theme16_cut1_distincts",
        "gf_p2theme17_cut1",
        "gf_p2theme18_puzzle",
        "gf_p2theme19_cut",
        "gf_p2theme20_cut1",
        "gf_p2theme21_cut_1",
        "gf_p2theme22_cut1a",
    };

    /// <summary>
    /// Preference that equals 1 once the game is completed; this class only reads it.
    /// </summary>
    public static readonly string GF_GAME_COMPLETED_SETTING = "GF_GAME_COMPLETED";

    /// <summary>
    /// True while Update is still switching on the traces of the current gap.
    /// </summary>
    bool animateTraces = true;
    /// <summary>
    /// Gap whose traces are animated; sumOfTraces of it gives the first child of that gap.
    /// </summary>
    int tracesStartIndex = 0;
    float mouseMoveTimeCounter = 0;
    /// <summary>
    /// Number of traces in the animated gap shown so far.
    /// </summary>
    int currentTrace;
    /// <summary>
    /// Seconds since the last trace appeared.
    /// </summary>
    float traceTimeCounter;
    /// <summary>
    /// Makes the first Update only choose and start a voice line, skipping the animation steps for
    /// that frame.
    /// </summary>
    bool firstMapRunCheck = true;
    float timer;
    /// <summary>
    /// True while a random greeting plays; the theme's own resource starts once it ends.
    /// </summary>
    bool playingGreeting;
    string currentGreeting;

    /// <summary>
    /// Returns direct children in hierarchy order, inactive ones included. Point order must
    /// therefore match themeScenes order from startIndexInThemesArray.
    /// </summary>
    List<GameObject> childObjectsList(GameObject parent) {
        List<GameObject> list = new List<GameObject>();
        for(int i = 0; i < parent.transform.childCount; i++) {
            list.Add(parent.transform.GetChild(i).gameObject);
        }
        return list;
    }

    /// <summary>
    /// True for any listed scene except the part-two map entry; an unlisted name gives false.
    /// </summary>
    public static bool sceneIsThemeStart(string sceneName) {
        return themeScenes.Any(name => name == sceneName && name != "map_part_two_scene");
    }

    public static bool IsThemeFromSecondPart(string sceneName) {
        // IndexOf gives -1 for an unlisted name, so such names count as part one.
        int index = System.Array.IndexOf(themeScenes, sceneName);
        return index >= map_episode.secondPartScenesStartIndex;
    }

    /// <summary>
    /// Picks the map that hosts a theme. While WE_CAN_PLAY_PART_TWO_INTRO is 1, index 15 still maps
    /// to part one. Otherwise, indices above 14 go to the part-two map. For example,
    /// gf_p2_theme1a_cut1 at index 16 gives map_part_two_scene. An unlisted name gives -1 and the
    /// part-one map.
    /// </summary>
    public static string getMapForNextScene(string nextScene) {
        int nextThemeIndex = map_episode.themeScenes.ToList().FindIndex(name => name == nextScene);
        bool intro = ((GamePreferences.GetInt(map_episode.WE_CAN_PLAY_PART_TWO_INTRO, 1) == 1) && (nextThemeIndex == map_episode.secondPartScenesStartIndex));
        if (intro) {
            return "map_part_one_scene";
        }
        if (nextThemeIndex > map_episode.mapPartTwoArrayIndex) {
            return "map_part_two_scene";
        } else {
            return "map_part_one_scene";
        }
    }

    /// <summary>
    /// Part two counts as unlocked only when the saved part is exactly 2.
    /// </summary>
    public static bool checkPartTwoAvailable() {
        return (GamePreferences.GetInt(PART_SETTING_STRING, 0) == 2);
    }

    /// <summary>
    /// Seeds progress when none is saved. A saved part below 1 becomes 1, and a saved theme not in
    /// themeScenes falls back to the first theme. A valid saved theme past the first sets the
    /// progress-animation flag, which is cleared in every other case.
    /// </summary>
    void preparePersistentSettings(out int currentPart, out string currentTheme) {
        GamePreferences.SetInt(SHOW_PROGRESS_ANIMATION, 0);

        if (developmentBuildOpenAllScenes) {
            currentPart = 2;
            currentTheme = themeScenes[themeScenes.Length - 1];
        } else {
            currentPart = GamePreferences.GetInt(PART_SETTING_STRING, 1);
            if (currentPart < 1) {
                currentPart = 1;
            }
            string savedTheme = GamePreferences.GetString(THEME_SETTING_STRING, string.Empty);
            if (savedTheme != string.Empty) {
                int index = map_episode.themeScenes.ToList().FindIndex(name => name == savedTheme);
                if (index < 0)
                    index = 0;
                else if (index > 0)
                    GamePreferences.SetInt(SHOW_PROGRESS_ANIMATION, 1);
                currentTheme = themeScenes[index];
            } else {
                currentTheme = themeScenes[0];
            }
        }
        // Writing both values back means the next Start finds part 1 or more and a non-empty
        // theme, so seeding is skipped.
        GamePreferences.SetInt(PART_SETTING_STRING, currentPart);
        GamePreferences.SetString(THEME_SETTING_STRING, currentTheme);
        GamePreferences.Save();
    }

    /// <summary>
    /// The walk plays only when the last played theme sits directly before the current one, for
    /// example last played 4 and current 5. Index 0 and the map entry 14 never walk, and the first
    /// map also rejects part-two indices. If no theme has been played yet, the result is false.
    /// </summary>
    bool weNeedToMoveMouseMarker(int currentThemeIndex) {
        string lastPlayedTheme = GamePreferences.GetString(LAST_PLAYED_THEME, string.Empty);
        bool result = false;
        if (lastPlayedTheme != string.Empty) {
            int lastPlayedThemeIndex = map_episode.themeScenes.ToList().FindIndex(name => name == lastPlayedTheme);
            result = currentThemeIndex == 0 || currentThemeIndex == map_episode.mapPartTwoArrayIndex ? false : (lastPlayedThemeIndex + 1) == currentThemeIndex;
            if (!weWorkWithSecondMap) {
                result = result && (currentThemeIndex < map_episode.secondPartScenesStartIndex);
            }
        }
        return result;
    }

    void Start() {
        int valueIndex = 0;
        // Key i gets value i; a values list shorter than the keys list throws here.
        foreach (var r in themesForResourcesKeys) {
            themesForResources[r] = themesForResourcesValues[valueIndex++];
        }

        // if we are starting the game, check and fill persistent settings with start values
        currentPart = GamePreferences.GetInt(PART_SETTING_STRING, 0);
        currentTheme = GamePreferences.GetString(THEME_SETTING_STRING, string.Empty);
        if (currentPart == 0 || currentTheme == string.Empty) {
            preparePersistentSettings(out currentPart, out currentTheme);
        }

        // Second map case init
        if (weWorkWithSecondMap) {
            startIndexInThemesArray = map_episode.secondPartScenesStartIndex;
        }

        bool showProgressAnimation = GamePreferences.GetInt(SHOW_PROGRESS_ANIMATION, 0) == 1;

        // compute current theme index
        List<string> sceneList = map_episode.themeScenes.ToList();
        // Position of the current theme in themeScenes; it decides which points are active and
        // where the markers go.
        int currentThemeIndex = sceneList.FindIndex(scene => scene == currentTheme);
        // An unknown theme stops setup before any point, marker or button is touched.
        if (currentThemeIndex < 0) {
            Debug.LogError("Current theme scene not found in map");
            return;
        }

        // set map points
        List<GameObject> themePointsList = childObjectsList(activeThemePointsContainer);
        bool tracesFlagFirst = false;
        // Child i - startIndexInThemesArray is the point for theme i, so point 0 of the second map
        // stands for index 15.
        for (int i = startIndexInThemesArray; i < sceneList.Count; i++) {
            // The first map covers only indices 0 to 14.
            if (!weWorkWithSecondMap && (i >= map_episode.secondPartScenesStartIndex)) {
                break;
            }
            // Reached themes get an active, clickable point, and later themes are hidden.
            if (i <= currentThemeIndex) {
                themePointsList[i - startIndexInThemesArray].SetActive(true);
                // On the first map with part two saved, index 14 also takes the marker, since any
                // later theme lies beyond this map.
                if (i == currentThemeIndex || (!weWorkWithSecondMap && (currentPart > 1) && (i == map_episode.mapPartTwoArrayIndex))) { // it is last theme
                    positionMarker(themePointsList[i - startIndexInThemesArray].transform.position);
					currentThemeButton = themePointsList[i - startIndexInThemesArray];
                    // deactivate active and inactive points
                    themePointsList[i - startIndexInThemesArray].SetActive(false);
                    childObjectsList(inactiveThemePointsContainer)[i - startIndexInThemesArray].SetActive(false);
                    // init mouse position
                    if ((!weWorkWithSecondMap && i > 0) || (weWorkWithSecondMap && (i > secondPartScenesStartIndex))) {
                        tracesFlagFirst = true;
                        initTracesStart(i - startIndexInThemesArray - 1);
                        setMouseInitialPositionXY(themePointsList[i - startIndexInThemesArray - 1].transform.position);
                    }
                }
                // The hidden current point also gets a button, so it works once Update shows it
                // again.
                button button = themePointsList[i - startIndexInThemesArray].AddComponent<button>();
                button.ButtonPressed += new System.EventHandler(HandleThemeButtonPressed);
            } else {
                themePointsList[i - startIndexInThemesArray].SetActive(false);
            }
        }

        // calculating marker and mouse positions
        if (!tracesFlagFirst) {
            positionMarkerWhenFirstTheme();
            initMousePositionsAsEqual();
        } else {
            calculateTargetPosition();
            initTracesTarget();
        }
        // The walk plays only when stepping forward one theme with the progress flag set. Clearing
        // and saving the flag makes a later visit show a still map, and the marker stays hidden
        // until Update's unlock timer runs out.
        if (weNeedToMoveMouseMarker(currentThemeIndex) && showProgressAnimation) {
            // init animations to play
            currentThemeMarker.SetActive(false);
            unlockingAnimated.transform.position = currentThemeMarker.transform.position;
            GamePreferences.SetInt(SHOW_PROGRESS_ANIMATION, 0);
            GamePreferences.Save();
        } else {
            setDoNotMoveMouse();
            // Without the walk, the mouse stays at its target and all traces up to the current
            // point show at once. At a map's first theme, initTracesStart(0) shows none.
            disableTracesAnimation(!(currentThemeIndex == 0 || (currentThemeIndex == map_episode.secondPartScenesStartIndex && weWorkWithSecondMap)));
            unlockingAnimated.SetActive(false);
        }
        if (currentThemeMarker.GetComponent<Animator>()) {
            currentThemeMarker.GetComponent<Animator>().enabled = true;
        }
        // init animations in all cases
        switchMouseMarkerAnimation(true);
        // init start mouse position is always
        initStartMousePosition();

        if (deactivateMouseMarker) {
            currentMouseMarker.SetActive(false);
        }

        // init change map buttons
        initChangeMapButtons(currentThemeIndex);
    }

	private bool showMapButton = false;

    /// <summary>
    /// Shows the button to the other map when progress has reached it. On the second map the button
    /// always shows and the first point is hidden. At index 15 the marker and current point are
    /// hidden too, and showMapButton stops Update from showing them again. On the first map the
    /// same happens from index 14 on, but only once WE_CAN_PLAY_PART_TWO_INTRO is no longer 1, and
    /// there the last point is hidden.
    /// </summary>
    void initChangeMapButtons(int activeTheme) {
        List<GameObject> themePointsList = childObjectsList(activeThemePointsContainer);
        if (weWorkWithSecondMap) {
            gotoOtherMapButton.SetActive(true);
            themePointsList[0].SetActive(false);
            if (activeTheme == startIndexInThemesArray) {
                currentThemeMarker.SetActive(false);
                currentThemeButton.SetActive(false);
                showMapButton = true;
            }
        } else {
            bool part_two_intro = GamePreferences.GetInt(WE_CAN_PLAY_PART_TWO_INTRO, 1) == 1;
            if (!part_two_intro && (activeTheme >= mapPartTwoArrayIndex)) {
                gotoOtherMapButton.SetActive(true);
                themePointsList[themePointsList.Count - 1].SetActive(false);
                currentThemeMarker.SetActive(false);
                currentThemeButton.SetActive(false);
                showMapButton = true;
            } else {
                gotoOtherMapButton.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Gives the first trace child of a gap by summing the counts of all earlier gaps. For example,
    /// counts {3,4,2} give 7 for gap 2, so its traces are children 7 and 8.
    /// </summary>
    int sumOfTraces(int tracesThemeIndex) {
        int sumNumber = 0;
        for (int i = 0; i < tracesThemeIndex; ++i) {
            sumNumber += tracesNumberBetweenThemes[i];
        }
        return sumNumber;
    }

    /// <summary>
    /// Records the gap to animate and shows exactly the traces of earlier gaps, hiding every later
    /// child.
    /// </summary>
    void initTracesStart(int startTheme) {
        tracesStartIndex = startTheme;
        int sum = sumOfTraces(tracesStartIndex);
        for (int i = 0; i < tracesContainer.transform.childCount; i++) {
            tracesContainer.transform.GetChild(i).gameObject.SetActive(i < sum); // as uncompleted
        }
    }

    void initTracesTarget() {
        animateTraces = true;
    }

    /// <summary>
    /// Stops the per-frame reveal. True also shows the traces of the current gap, while false
    /// leaves only earlier gaps shown.
    /// </summary>
    void disableTracesAnimation(bool initNextStep) {
        animateTraces = false;
        if (initNextStep) {
            initTracesStart(tracesStartIndex + 1);
        } else {
            initTracesStart(tracesStartIndex);
        }
    }

    void switchMouseMarkerAnimation(bool on) {
        if (currentMouseMarker.GetComponent<Animator>()) {
            currentMouseMarker.GetComponent<Animator>().enabled = on;
        }
    }

    void initStartMousePosition() {
        currentMouseMarker.transform.position = this.mouseInitialPosition;
    }

    void setDoNotMoveMouse() {
        mouseInitialPosition = mouseTargetPosition;
    }

    void setMouseInitialPositionXY(Vector3 position) {
        mouseInitialPosition = position;
        // Keeps the mouse marker's own z, so only x and y follow the point.
        mouseInitialPosition.z = currentMouseMarker.transform.position.z;
    }

    void positionMarker(Vector3 positionOfPoint) {
        currentThemeMarker.transform.position = new Vector3(
            positionOfPoint.x, positionOfPoint.y, currentThemeMarker.transform.position.z
        );
    }

    /// <summary>
    /// Puts the mouse half its width left of the marker and sets the target to the same spot, so no
    /// walk happens.
    /// </summary>
    void initMousePositionsAsEqual() {
        mouseInitialPosition = new Vector3(
            currentThemeMarker.transform.position.x - currentMouseMarker.renderer.bounds.size.x / 2,
            currentThemeMarker.transform.position.y,
            currentMouseMarker.transform.position.z
        );
        mouseTargetPosition = mouseInitialPosition;
    }

    void positionMarkerWhenFirstTheme() {
        List<GameObject> themePointsList = childObjectsList(activeThemePointsContainer);
        positionMarker(themePointsList[0].transform.position);
        themePointsList[0].SetActive(true);
    }

    void calculateTargetPosition() {
        Vector3 Q = new Vector3(currentThemeMarker.transform.position.x,
            currentThemeMarker.transform.position.y,
            currentMouseMarker.transform.position.z); // final location
        // Length times direction rebuilds Q minus the start, so the target equals the marker's x
        // and y at the mouse's z, up to rounding.
        mouseTargetPosition = mouseInitialPosition + (Q - mouseInitialPosition).magnitude * (Q - mouseInitialPosition).normalized;
    }

    /// <summary>
    /// Maps the pressed point back to a themeScenes index: its child position plus the map offset.
    /// On the first map, point 14 stands for the map entry. While no map button is shown, that
    /// point loads index 15, the first part-two theme, instead.
    /// </summary>
    void HandleThemeButtonPressed(object sender, System.EventArgs e) {
        // A sender that is not a point gives -1 and is ignored.
        int index = childObjectsList(activeThemePointsContainer).FindIndex(go => go == sender);
        if (index > -1) {
            int realIndex = index + startIndexInThemesArray;
            if (!showMapButton && index == mapPartTwoArrayIndex && !weWorkWithSecondMap) {
                ++realIndex; // we assert that button to second map is already pressed
            }
            scene_event_dispatcher.SetupNextSceneLoad(map_episode.themeScenes[realIndex], 0f, true);
            scene_event_dispatcher.RequestSceneChange();
        }
    }

    /// <summary>
    /// Lerps the mouse from its start to its target over mouseMoveDuration seconds. For example,
    /// with a duration of 2, it is a quarter of the way after 0.5 s. Touching the marker's bounds
    /// ends the walk early, and from then on the mouse animator is off.
    /// </summary>
    void moveMouseMarker() {
        mouseMoveTimeCounter += Time.deltaTime;
        if (mouseMoveTimeCounter < mouseMoveDuration) {
            Vector3 newPosition = Vector3.Lerp(mouseInitialPosition, mouseTargetPosition, mouseMoveTimeCounter / mouseMoveDuration);
            // Moving left makes the x scale negative, and moving right makes it positive, so the
            // sprite faces the way it walks.
            if (currentMouseMarker.transform.position.x - newPosition.x > 0)
                if (currentMouseMarker.transform.localScale.x > 0)
                    currentMouseMarker.transform.localScale = new Vector3(-currentMouseMarker.transform.localScale.x, currentMouseMarker.transform.localScale.y, currentMouseMarker.transform.localScale.z);
            if (currentMouseMarker.transform.position.x - newPosition.x < 0)
                if (currentMouseMarker.transform.localScale.x < 0)
                    currentMouseMarker.transform.localScale = new Vector3(-currentMouseMarker.transform.localScale.x, currentMouseMarker.transform.localScale.y, currentMouseMarker.transform.localScale.z);
            currentMouseMarker.transform.position = newPosition;
            if (currentMouseMarker.renderer.bounds.Intersects(currentThemeMarker.renderer.bounds)) {
                mouseMoveTimeCounter = mouseMoveDuration; // stop mouse anim too
            }
        } else {
            switchMouseMarkerAnimation(false);
        }
    }

    bool isGameCompleted() {
        return GamePreferences.GetInt(GF_GAME_COMPLETED_SETTING, 0) == 1;
    }

    void Update() {
        if (firstMapRunCheck) {
            firstMapRunCheck = false;
            // After a completed game the second map keeps the marker hidden and plays a
            // welcome-back line instead of a greeting.
            if (isGameCompleted() && weWorkWithSecondMap) {
                currentThemeMarker.SetActive(false);
                unlockingAnimated.SetActive(false);
                currentThemeButton.SetActive(true);
                visualManager.play("welcome_back");
            } else {
                // An object named signal_first_map_run marks the first map visit. It is destroyed
                // after the hint starts and the first theme is saved as the playing theme.
                GameObject firstRunSignal = GameObject.Find("signal_first_map_run");
                if (firstRunSignal) {
                    Destroy(firstRunSignal);
                    firstThemeArrow.SetActive(true);
                    visualManager.play("hint_p1map1");
                    GamePreferences.SetString(map_episode.PLAYING_THEME_FIRST_SCENE, map_episode.themeScenes[0]);
                    GamePreferences.Save();
                } else if (themesForResources.ContainsKey(currentTheme)) {
                    // Listed themes play their resource directly. Others play a random greeting
                    // first, and the resource follows in a later frame.
                    if (themesDoNotGreet.Find(s => s == currentTheme) != null) {
                        visualManager.play(themesForResources[currentTheme]);
                    } else {
                        // The integer Random.Range excludes its upper bound, so any index from 0
                        // to Count-1 can be chosen. The list needs at least one entry.
                        currentGreeting = greetingsResources[Random.Range(0, greetingsResources.Count)];
                        visualManager.play(currentGreeting);
                        playingGreeting = true;
                    }
                }
            }
            return;
        }

        if (playingGreeting && !visualManager.isPlaying(currentGreeting)) {
            playingGreeting = false;
            visualManager.play(themesForResources[currentTheme]);
        }
        timer += Time.deltaTime;
        // After unlockAnimateTime seconds, the unlock animation is hidden and the marker and
        // current point are shown, unless the map button replaced them.
        if (timer > unlockAnimateTime) {
            unlockingAnimated.SetActive(false);
            if (!showMapButton) {
                if (!isGameCompleted() || !weWorkWithSecondMap) {
                    currentThemeMarker.SetActive(true);
                }
				currentThemeButton.SetActive(true);
            }
        }
        if (!deactivateMouseMarker) {
            moveMouseMarker();
        }
        if (animateTraces) {
            // One trace of the current gap appears every mouseMoveDuration / numTraces seconds, so
            // all of them appear over one walk. For example, 4 traces and a duration of 2 give one
            // every 0.5 s, at children sum+0 to sum+3. A count of 0 ends at once.
            int numTraces = tracesNumberBetweenThemes[tracesStartIndex];
            if (currentTrace < numTraces) {
                if (traceTimeCounter > mouseMoveDuration / numTraces) {
                    tracesContainer.transform.GetChild(sumOfTraces(tracesStartIndex) + currentTrace++).gameObject.SetActive(true);
                    traceTimeCounter = 0f;
                }
            } else {
                animateTraces = false; // stop animate, finish!
            }
            traceTimeCounter += Time.deltaTime;
        }
    }
}
