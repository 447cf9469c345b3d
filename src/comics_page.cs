/*
 * This reveals a page's child pictures one at a time. Start moves the page so that the combined
 * renderer bounds of all its pictures are centred on the main camera in x and y, then activates
 * the first picture. Update waits for the current picture's comics_picture to report finished and
 * then activates the next one. After the last picture it sets the flag that comics polls through
 * IsPageShowingFinished.
 */
using UnityEngine;

public class comics_page : MonoBehaviour
{
    private bool pageShowingFinished;
    /// <summary>
    /// This is the index of the picture being waited on.
    /// </summary>
    private int currentPictureID;

    public bool IsPageShowingFinished()
    {
        return pageShowingFinished;
    }

	// Use this for initialization
	void Start ()
	{
        if (transform.childCount > 0)
	    {
	        PlacePageInCenterOfScreen();
	        transform.GetChild(0).gameObject.SetActive(true);
	    }
        else
        {
            // A page without pictures counts as finished immediately.
            pageShowingFinished = true;
        }
    }

    // Update is called once per frame
    void Update ()
    {
        if (pageShowingFinished)
        {
            return;
        }
        // This throws UnityException if the index is out of range or the picture lacks
        // comics_picture.
        ValidateCurrentPictureSettings();
        if (transform.GetChild(currentPictureID).gameObject.GetComponent<comics_picture>().IsPictureShowingFinished())
        {
            NextPicture();
        }
    }

    private void NextPicture()
    {
        // Earlier pictures are not deactivated here, so shown pictures stay on screen as later
        // ones appear.
        currentPictureID++;
        if (currentPictureID < 0)
        {
            throw new UnityException("Текущий ID изображения некорректен!");
        }
        if (currentPictureID >= transform.childCount)
        {
            pageShowingFinished = true;
        }
        else
        {
            transform.GetChild(currentPictureID).gameObject.SetActive(true);
        }
    }

    private void PlacePageInCenterOfScreen()
    {
        // Start calls this only when children exist. This check throws if it is called otherwise.
        if (transform.childCount < 1)
        {
            throw new UnityException("У игрового объекта страницы комикса отсутствуют дочерние игровые объекты изображений!");
        }
        GameObject firstPicture = transform.GetChild(0).gameObject;
        if (firstPicture.GetComponent<SpriteRenderer>() == null)
        {
            throw new UnityException("У игрового объекта изображения комикса отсутствует компонент SpriteRenderer!");
        }
        // The bounds start from the first picture, and Encapsulate grows them to cover every
        // child. Each child must have a SpriteRenderer or an exception is thrown.
        Bounds superBounds = firstPicture.renderer.bounds;
        for (int i = 1; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).GetComponent<SpriteRenderer>() == null)
            {
                throw new UnityException("У игрового объекта изображения комикса отсутствует компонент SpriteRenderer!");
            }
            superBounds.Encapsulate(transform.GetChild(i).renderer.bounds);
        }

        Vector3 centerPositionForPage = Camera.main.transform.position;
        // Vector3 minus Vector3 converts to Vector2 here, dropping z. Example: camera at (5, 2,
        // -10) and bounds centre (1, 1, 0) give an offset of (4, 1). The page moves by (4, 1, 0),
        // and its z is unchanged.
        Vector2 distanceFromCenterOfPageToCameraCenter = centerPositionForPage - superBounds.center;
        transform.position = transform.position +
                             new Vector3(distanceFromCenterOfPageToCameraCenter.x,
                                         distanceFromCenterOfPageToCameraCenter.y, 0);
    }
    
    private void ValidateCurrentPictureSettings()
    {
        if (currentPictureID < 0 || currentPictureID >= transform.childCount)
        {
            throw new UnityException("Текущий ID изображения некорректен!");
        }
        GameObject currentPictureGameObject = transform.GetChild(currentPictureID).gameObject;
        if (currentPictureGameObject.GetComponent<comics_picture>() == null)
        {
            throw new UnityException("У игрового объекта изображения комикса отсутствует скрипт comics_picture!");
        }
    }
}
