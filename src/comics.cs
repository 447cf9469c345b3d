/*
 * This plays the child pages in order, one at a time. When pages exist, Start pauses scripts and
 * animators, hides the in-game menu button if it is active, disables rewards, enables the fade
 * screen and shows the first page. Update waits for the current page's comics_page to report
 * finished, then hides it and advances. After the last page the game is unpaused. The hidden
 * objects, rewards and fade screen are restored in NextPage, or in OnDestroy when
 * showLastPageAfterFinish keeps the final page on screen.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class comics : MonoBehaviour
{
    public visual_manager visualManager;
    public bool showLastPageAfterFinish; //True if last page should be shown after comics is over and false otherwise
    private bool comicsFinished;
    /// <summary>
    /// This is the index of the child page currently shown. It starts at 0, the first child.
    /// </summary>
    private int currentPageID;

    public bool IsComicsFinished()
    {
        return comicsFinished;
    }

    // Use this for initialization
    void Start()
    {
        if (transform.childCount > 0)
        {
            GameService.PauseScripts(new List<MonoBehaviour>{this, visualManager});
            GameService.PauseAnimators();
            // The list must be built before the next call, which hides exactly these objects. The
            // same list is later used to re-enable them.
            gameObjectsWhichHaveBeenDisabledDuringComics = CreateListOfGameObjectsWhichShouldBeDisabledDuringComics();
            DisableGameObjectWhichShouldBeDisabledDuringComics();
            rewards_system.Disable();
            fade_screen.EnableNormal(this);
            transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            // With no pages the comics reports finished at once, and nothing is paused or hidden.
            comicsFinished = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (comicsFinished)
        {
            return;
        }
        // This throws UnityException if the index is out of range or the page has no comics_page,
        // before that component is used below.
        ValidateCurrentPageSettings();
        bool pageShowingFinished = transform.GetChild(currentPageID).gameObject.GetComponent<comics_page>().IsPageShowingFinished();
        if (pageShowingFinished)
        {
            // Example with 3 pages and showLastPageAfterFinish true: pages 0 and 1 are hidden when
            // done. For page 2, 3 < 3 is false, so it stays visible, while NextPage still marks
            // the comics finished.
            if (currentPageID + 1 < transform.childCount || !showLastPageAfterFinish)
            {
                DisableCurrentPage();
            }
            NextPage();
        }
    }

    private void NextPage()
    {
        currentPageID++;
        if (currentPageID < 0)
        {
            throw new UnityException("Текущий ID страницы комикса некорректен!");
        }
        // An index past the last child means every page has been shown.
        if (currentPageID >= transform.childCount)
        {
            // When the last page stays visible, restoring the hidden objects, rewards and fade
            // screen is left to OnDestroy.
            if (!showLastPageAfterFinish)
            {
                fade_screen.Disable(this);
                rewards_system.Enable();
                EnableGameObjectWhichHaveBeenDisabledDuringComics();
                gameObjectsWhichHaveBeenDisabledDuringComics.Clear();
            }
            comicsFinished = true;
            // The game is unpaused in both cases, even while the last page is still on screen.
            GameService.UnpauseGame();
        }
        else
        {
            transform.GetChild(currentPageID).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// This holds the objects hidden at Start. It is cleared after they are re-enabled, so the list
    /// is empty after restoration.
    /// </summary>
    private List<GameObject> gameObjectsWhichHaveBeenDisabledDuringComics = new List<GameObject>();

    /// <summary>
    /// This restores only when showLastPageAfterFinish is true, because in the other case NextPage
    /// has already done it. It runs whenever the object is destroyed, finished or not.
    /// </summary>
    private void OnDestroy()
    {
        if (showLastPageAfterFinish)
        {
            fade_screen.Disable(this);
            rewards_system.Enable();
            EnableGameObjectWhichHaveBeenDisabledDuringComics();
            gameObjectsWhichHaveBeenDisabledDuringComics.Clear();
        }
    }

    private void DisableCurrentPage()
    {
        if (currentPageID < 0 || currentPageID >= transform.childCount)
        {
            throw new UnityException("Текущий ID страницы комикса некорректен!");
        }
        GameObject objectToDestroy = transform.GetChild(currentPageID).gameObject;
        objectToDestroy.SetActive(false);
        // This also deactivates each direct child (the pictures), not only the page object.
        foreach (Transform childTransform in objectToDestroy.transform)
        {
            childTransform.gameObject.SetActive(false);
        }
    }

    private void DisableGameObjectWhichShouldBeDisabledDuringComics()
    {
        foreach (var gameObjectToDisable in gameObjectsWhichHaveBeenDisabledDuringComics)
        {
            gameObjectToDisable.SetActive(false);
        }
    }

    private void EnableGameObjectWhichHaveBeenDisabledDuringComics()
    {
        foreach (var gameObjectToDisable in gameObjectsWhichHaveBeenDisabledDuringComics)
        {
            gameObjectToDisable.SetActive(true);
        }
    }

    private List<GameObject> CreateListOfGameObjectsWhichShouldBeDisabledDuringComics()
    {
        List<GameObject> result = new List<GameObject>();
        // At most one object is collected: the menu button, and only when the flow controller, its
        // in_game_menu_handler and menuButton are all non-null.
        if (scene_event_dispatcher.getSceneFlowControllerObject() != null &&
            scene_event_dispatcher.getSceneFlowControllerObject().GetComponentInChildren<in_game_menu_handler>() != null && 
            scene_event_dispatcher.getSceneFlowControllerObject().GetComponentInChildren<in_game_menu_handler>().menuButton != null)
        {
            result.Add(scene_event_dispatcher.getSceneFlowControllerObject().GetComponentInChildren<in_game_menu_handler>().menuButton);
        }
        // Only objects active now are kept, so a button that was already hidden is not re-enabled
        // afterwards.
        return result.Where(x => x.activeInHierarchy).ToList();
    }

    private void ValidateCurrentPageSettings()
    {
        if (currentPageID < 0 || currentPageID >= transform.childCount)
        {
            throw new UnityException("Текущий ID страницы комикса некорректен!");
        }
        GameObject currentPage = transform.GetChild(currentPageID).gameObject;
        if (currentPage.GetComponent<comics_page>() == null)
        {
            throw new UnityException("У игрового объекта страницы комикса отсутствует скрипт comics_page!");
        }
    }
}
