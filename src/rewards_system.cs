/*
 * Runs the reward ceremony after a game is won and keeps one rewards UI alive across scenes.
 * Reward checks the saved mark, dims the screen and hides the listed objects. It then starts a
 * coroutine that lays out as many reward objects as RewardsService gives for the game and shows
 * them one after another. Afterwards it sends them back to the panel's star icon in reverse order,
 * earning one coin per object. When the last one is gone, the game is marked rewarded, the hidden
 * objects return and PlayerHasBeenRewarded fires. nameOfGameForWhichPlayerIsRewarding acts as the
 * busy flag, with None meaning idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Награды системы.
/// </summary>
public class rewards_system : MonoBehaviour
{
    [SerializeField]
    private GameObject panelRewards;

    public GameObject RewardPanel
    {
        get
        {
            return panelRewards;
        }
    }


    [SerializeField]
    private GameObject panelRewardsIconStar;

    [SerializeField]
    private Vector2 panelRewardsDefaultPositionRelativelyToScreen;

    [SerializeField]
    private List<PositionRelativelyToScreen> panelRewardsPositionsRelativelyToScreen;

    [SerializeField]
    private MeshRenderer indicatorOfRewards;

    [SerializeField]
    private List<GameObject> rewardObjects;

    [SerializeField]
    private Vector2 targetScaleOfRewardObjectsAfterTheyHaveAppeared;

    [SerializeField]
    private Vector2 targetScaleOfRewardObjectsAfterTheyHaveDisappeared;

    [SerializeField]
    private float delayBetweenAppearanceAndDisappearanceOfRewardObjects;

    [SerializeField]
    private float delayBetweenAppearancesOfRewardObjects;

    [SerializeField]
    private List<GameObject> gameObjectsWhichShouldBeDisabledDuringRewarding;

    /// <summary>
    /// Records only objects that were active when rewarding began, so objects that were already
    /// inactive stay inactive afterwards.
    /// </summary>
    private List<GameObject> gameObjectsWhichHaveBeenDisabledBeforeRewarding = new List<GameObject>();

    /// <summary>
    /// Holds the game being rewarded while the ceremony runs and None otherwise;
    /// IsPlayerRewardingNow compares it with None.
    /// </summary>
    private reward_enum nameOfGameForWhichPlayerIsRewarding;

    /// <summary>
    /// Set by the first Awake and kept for the rest of the session; later copies destroy
    /// themselves.
    /// </summary>
    private static rewards_system rewardsSystemInstance;

    /// <summary>
    /// Получить экземпляр класса <see cref="rewards_system"/>.
    /// </summary>
    /// <returns>Экземпляр класса <see cref="rewards_system"/>.</returns>
    public static rewards_system GetInstance()
    {
        if (rewardsSystemInstance == null)
        {
            // With no registered instance, a fresh object is returned on each call and never
            // stored. Its Reward then returns true without doing anything, because that check
            // reads the static field.
            return new rewards_system();
        }
        else
        {
            return rewardsSystemInstance;
        }
    }

    /// <summary>
    /// Starts as an empty delegate, so raising the event needs no null check even without
    /// subscribers.
    /// </summary>
    public event VoidDelegate PlayerHasBeenRewarded = delegate { };

    /// <summary>
    /// Наградить игрока.
    /// </summary>
    /// <param name="nameOfGameThatWasWon">Название игры, за которую игроку выдается награда.</param>    
    /// <returns>Если награда была выдана - true, иначе - false.</returns>
    public bool Reward(reward_enum nameOfGameThatWasWon)
    {
        // Without a registered instance, the call returns true although no coins are given and no
        // mark is saved.
        if (rewardsSystemInstance == null)
		{
			return true;
		}

        if (IsPlayerRewardingNow())
        {
            throw new System.Exception("Невозможно наградить игрока, т.к. он уже награждается в данный момент!");
        }

        // Returns false for a repeated win, so each game pays out only while its preferences key
        // is absent.
        if (RewardsService.isAlreadyRewarded(nameOfGameThatWasWon))
        {
            Debug.Log("Already rewarded: " + nameOfGameThatWasWon);
            return false;
        }

        Debug.Log("Rewarding: " + nameOfGameThatWasWon);
        fade_screen.EnableNormal(this);

        foreach (GameObject gameObject in gameObjectsWhichShouldBeDisabledDuringRewarding)
        {
            if (gameObject.activeInHierarchy)
            {
                gameObject.SetActive(false);
                gameObjectsWhichHaveBeenDisabledBeforeRewarding.Add(gameObject);
            }
        }

        // From here until OnAllRewardObjectsHaveDisappeared, IsPlayerRewardingNow reports true and
        // a second Reward call throws.
        nameOfGameForWhichPlayerIsRewarding = nameOfGameThatWasWon;
        StartRewarding(RewardsService.getRewardAmount(nameOfGameThatWasWon));
        return true;
    }

    /// <summary>
    /// Играет ли игрок награждается в данный момент?
    /// </summary>
    public bool IsPlayerRewardingNow()
    {
        if (rewardsSystemInstance == null)
        {
            return false;
        }
        else
        {
            return nameOfGameForWhichPlayerIsRewarding != reward_enum.None;
        }
    }
    /// <summary>
    /// Включить панель 'Награды'.
    /// </summary>
    public void ShowPanelRewards()
    {
        ValidatePanelRewardsSettings();
        panelRewards.SetActive(true);
    }

    /// <summary>
    /// Выключить панель 'Награды'.
    /// </summary>
    public void HidePanelRewards()
    {
        ValidatePanelRewardsSettings();
        panelRewards.SetActive(false);
    }

    private static void SetActive(bool active)
    {
        if (rewardsSystemInstance == null)
        {
            return;
        }

        // Enumerating a Transform visits only direct children. The root object stays active; only
        // this component is enabled or disabled.
        foreach (Transform child in rewardsSystemInstance.transform)
        {
            child.gameObject.SetActive(active);
        }

        rewardsSystemInstance.enabled = active;
    }

    public static void Enable()
    {
        SetActive(true);
    }

    public static void Disable()
    {
        SetActive(false);
    }

    public static bool IsRewardingNow()
    {
        // Uses Unity's object truth test, so a destroyed instance also reads as not rewarding.
        if (rewardsSystemInstance)
        {
            return rewardsSystemInstance.IsPlayerRewardingNow();
        }
        else
        {
            return false;
        }
    }

    public void ModifyScaleOfRewardsSystem(float factor)
    {
		ValidatePanelRewardsSettings();
        // Scales multiply, so repeated calls compound: a factor of 2 applied twice makes the panel
        // and target scales four times larger. Particle systems in every reward object, inactive
        // children included, get the same factor on start size and start speed.
        panelRewards.transform.localScale *= factor;
        targetScaleOfRewardObjectsAfterTheyHaveAppeared *= factor;
        targetScaleOfRewardObjectsAfterTheyHaveDisappeared *= factor;

        foreach (GameObject rewardObject in rewardObjects)
        {
            foreach (ParticleSystem pSystem in rewardObject.GetComponentsInChildren<ParticleSystem>(true))
            {
                pSystem.startSize *= factor;
                pSystem.startSpeed *= factor;
            }
        }
    }

    public void PlaceRewardsSystem()
    {
        PlacePanelRewards();
        // Keeps x and y and sets z to the main camera's z plus its near clip distance plus 0.5, so
        // Camera.main must exist when this runs.
        transform.position = new Vector3(transform.position.x, transform.position.y, Camera.main.transform.position.z + Camera.main.nearClipPlane + 0.5f);
    }

    void Awake()
    {
        if (rewardsSystemInstance)
        {
            // A second copy is destroyed at once and skips placement and panel setup.
            Object.DestroyImmediate(this.gameObject);
            return;
        }
        else
        {
            DontDestroyOnLoad(this.gameObject);
            rewardsSystemInstance = this;
        }

        PlaceRewardsSystem();

        #region your_rewards_panel
        ShowPanelRewards();
        #endregion your_rewards_panel
    }

    private void StartRewarding(int amountOfRewards)
    {
        // Two limits apply: at least one reward, and no more than rewardObjects holds, because
        // objects are taken by index from the start of that list.
        if (amountOfRewards <= 0)
        {
            throw new UnityException("Количество получаемых наград должно быть больше нуля!");
        }

        if (rewardObjects.Count < amountOfRewards)
        {
            throw new UnityException("Количество получаемых наград {" + amountOfRewards + "} превышает допустимое {" + rewardObjects.Count + "}!");
        }

        ConfigureRewardObjects(amountOfRewards);
        StartCoroutine(RewardingProcess(amountOfRewards));
    }

    private IEnumerator RewardingProcess(int amountOfRewards)
    {
        List<Coroutine> appearanceCoroutines = new List<Coroutine>();

        // Each appearance runs as its own coroutine, and the loop waits only the fixed delay
        // before starting the next, so appearances overlap. The following loop then waits for all
        // of them.
        for (int i = 0; i < amountOfRewards; i++)
        {
            GameObject rewardObject = rewardObjects[i];
            Coroutine appearanceCoroutine = StartCoroutine(AppearRewardObject(rewardObject));
            appearanceCoroutines.Add(appearanceCoroutine);
            yield return new WaitForSeconds(delayBetweenAppearancesOfRewardObjects);
        }

        foreach (Coroutine appearanceCoroutine in appearanceCoroutines)
        {
            yield return appearanceCoroutine;
        }

        yield return new WaitForSeconds(delayBetweenAppearanceAndDisappearanceOfRewardObjects);

        // Disappearances run one at a time in reverse order, last shown first. Each one adds a
        // coin as it finishes, while the game is marked rewarded only after the final one.
        for (int i = amountOfRewards; i > 0; i--)
        {
            GameObject rewardObject = rewardObjects[i - 1];
            yield return StartCoroutine(DisappearRewardObject(rewardObject));
        }

        OnAllRewardObjectsHaveDisappeared();
    }

    private IEnumerator AppearRewardObject(GameObject rewardObject)
    {
        ValidateAppearanceScriptSettings(rewardObject);
        // The object is activated before Appear is called. Its fall animation and fireworks start
        // only once IsAppearing turns false.
        rewardObject.SetActive(true);
        IAppearanceOfGameObjectOnScene appearanceScript = rewardObject.GetInterface<IAppearanceOfGameObjectOnScene>();
        appearanceScript.Appear();

        while (appearanceScript.IsAppearing)
        {
            yield return null;
        }

        reward_object rewardObjectScript = rewardObject.GetComponent<reward_object>();

        if (rewardObjectScript == null)
        {
            throw new UnityException("У игрового объекта награды отсутствует скрипт reward_object!");
        }

        rewardObjectScript.StartAnimationOfFallForRewardObject();
        rewardObjectScript.StartFireworks();
    }

    private IEnumerator DisappearRewardObject(GameObject rewardObject)
    {
        ValidateDisappearanceScriptSettings(rewardObject);
        IDisappearanceOfGameObjectFromScene disappearanceScript = rewardObject.GetInterface<IDisappearanceOfGameObjectFromScene>();
        disappearanceScript.Disappear();

        while (disappearanceScript.IsDisappearing)
        {
            yield return null;
        }

        rewardObject.SetActive(false);
        // Adds one coin per object, saved as each finishes, so the balance climbs in steps during
        // the ceremony.
        RewardsService.earnCoins(1);
    }

    private void PlacePanelRewards()
    {
        ValidatePanelRewardsSettings();
        GameObjectService.placeRelativelyToScreen(panelRewards, panelRewardsDefaultPositionRelativelyToScreen);

        // Переопределение позиции панели 'Награды' для отдельных сцен.
        foreach (PositionRelativelyToScreen panel in panelRewardsPositionsRelativelyToScreen)
        {
            // The first entry whose scene matches the loaded level overrides the default
            // placement; later matches are ignored.
            if (panel.sceneName.AsString() == Application.loadedLevelName)
            {
                GameObjectService.placeRelativelyToScreen(panelRewards, panel.position);
                break;
            }
        }
    }

    private void ConfigureRewardObjects(int amountOfRewards)
    {
        ValidatePanelRewardsSettings();
        // Spreads n objects evenly across the screen width, away from both edges. With 3 rewards
        // the interval is 0.25, giving objects at 0.25, 0.5 and 0.75, all at height 1.0.
        float positionInterval = 1.0f / (amountOfRewards + 1);

        for (int i = 0; i < amountOfRewards; i++)
        {
            ValidateAppearanceScriptSettings(rewardObjects[i]);
            ValidateDisappearanceScriptSettings(rewardObjects[i]);

            if (panelRewardsIconStar == null)
            {
                throw new UnityException("Отсутствует ссылка на игровой объект иконки звезды на панели 'Награды'!");
            }

            GameObjectService.placeRelativelyToScreen(rewardObjects[i], new Vector2(positionInterval * (i + 1), 1.0f));
            rewardObjects[i].transform.localScale = new Vector3
            (
                targetScaleOfRewardObjectsAfterTheyHaveAppeared.x,
                targetScaleOfRewardObjectsAfterTheyHaveAppeared.y,
                rewardObjects[i].transform.localScale.z
            );

            IAppearanceOfGameObjectOnScene appearanceScriptObject = rewardObjects[i].GetInterface<IAppearanceOfGameObjectOnScene>();
            appearanceScriptObject.targetPosition = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width / 2, Screen.height / 2));
            // Takes only the y of the screen centre in world space and keeps the object's own x,
            // so each object moves vertically to the height of the screen centre.
            appearanceScriptObject.targetPosition = new Vector2(rewardObjects[i].transform.position.x, appearanceScriptObject.targetPosition.y);
            appearanceScriptObject.targetScale = targetScaleOfRewardObjectsAfterTheyHaveAppeared;

            IDisappearanceOfGameObjectFromScene disappearanceScriptObject = rewardObjects[i].GetInterface<IDisappearanceOfGameObjectFromScene>();
            // Every object targets the star icon's position and shrinks to the shared disappeared
            // scale.
            disappearanceScriptObject.targetPosition = panelRewardsIconStar.transform.position;
            disappearanceScriptObject.targetScale = targetScaleOfRewardObjectsAfterTheyHaveDisappeared;
        }
    }

    private void OnAllRewardObjectsHaveDisappeared()
    {
        // The mark is saved and the busy flag cleared before the event fires, so a subscriber can
        // call Reward again without hitting the "already rewarding" exception.
        RewardsService.setRewarded(nameOfGameForWhichPlayerIsRewarding);
        nameOfGameForWhichPlayerIsRewarding = reward_enum.None;
        fade_screen.Disable(this);

        foreach (GameObject gameObject in gameObjectsWhichHaveBeenDisabledBeforeRewarding)
        {
            gameObject.SetActive(true);
        }

        // Cleared so the next ceremony records its own set of hidden objects.
        gameObjectsWhichHaveBeenDisabledBeforeRewarding.Clear();

        PlayerHasBeenRewarded();
    }

    private void ValidateDisappearanceScriptSettings(GameObject rewardObject)
    {
        if (rewardObject == null)
        {
            throw new UnityException("Игровой объект награды равен null!");
        }

        if (rewardObject.GetInterface<IDisappearanceOfGameObjectFromScene>() == null)
        {
            throw new UnityException("У игрового объекта награды отсутствует скрипт, реализующий интерфейс IDisappearanceOfGameObjectFromScene!");
        }
    }

    private void ValidateAppearanceScriptSettings(GameObject rewardObject)
    {
        if (rewardObject == null)
        {
            throw new UnityException("Игровой объект награды равен null!");
        }

        if (rewardObject.GetInterface<IAppearanceOfGameObjectOnScene>() == null)
        {
            throw new UnityException("У игрового объекта награды отсутствует скрипт, реализующий интерфейс IAppearanceOfGameObjectOnScene!");
        }
    }

    private void ValidatePanelRewardsSettings()
    {
        if (panelRewards == null)
        {
            throw new UnityException("Отсутствует ссылка на игровой объект панели 'Награды'!");
        }
    }
}
