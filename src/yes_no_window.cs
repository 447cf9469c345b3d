/*
 * Shows at most one yes/no window at a time and routes its two buttons to caller-supplied
 * handlers. create instantiates the prefab and subscribes the handlers. It also passes on the
 * optional visual_manager and records the instance in a static field that blocks further windows.
 * Start, which Unity runs after create has returned, wires the buttons to the OK and NO events and
 * plays the play_more description if a visual_manager was given.
 */
using UnityEngine;
using System.Collections;
using System;

public class yes_no_window : MonoBehaviour
{
	[SerializeField] private button okButton;
	[SerializeField] private button noButton;
		
	
    /// <summary>
    /// This default handler is subscribed first, so it deactivates the window before any caller
    /// handler runs; deactivation calls OnDisable, which clears winInstance and destroys the
    /// window.
    /// </summary>
    public event EventHandler OK = delegate(object sender, EventArgs the_event) {
        (sender as MonoBehaviour).gameObject.SetActive(false);
    };
    public event EventHandler NO = delegate(object sender, EventArgs the_event) {
        (sender as MonoBehaviour).gameObject.SetActive(false);
    };

    private static GameObject winInstance = null;
	
	// если нужно проигрывать
	// звук с соответствующим описанием
	// передайте
	// в create(prefab, OK_F, NO_F, ...)
	// ссылку на visual_manager.
	// Имя файла звука - стоит упомянуть здесь - "play_more"
	public visual_manager visualManager;
	
    IEnumerator Start()
    {
		yield return initialize();
	}

    private IEnumerator initialize()
    {
        okButton.ButtonPressed += delegate(object sender, EventArgs the_event)
        {
            OK(this, the_event);
        };
        noButton.ButtonPressed += delegate(object sender, EventArgs the_event)
        {
            NO(this, the_event);
        };
		
		// если есть visual_manager - проиграть звуковое описание 
		if(visualManager) {
				visualManager.play("play_more");
			}
        
		// initialize contains no yield, so this null return ends it at once and Start only yields
		// null.
		return null;
	}
	
	void OnDisable()
	{
		winInstance = null;
		Destroy(gameObject);
	}

	public static void create(GameObject windowPrefab,
		EventHandler OK_FUNCTION, EventHandler NO_FUNCTION, 
		visual_manager visualManager = null,
	    bool centerByCamera = false)
	{
		if(winInstance)
			return;
		
        winInstance = Instantiate(windowPrefab) as GameObject;
		winInstance.GetComponent<yes_no_window>().OK += OK_FUNCTION;
		winInstance.GetComponent<yes_no_window>().NO += NO_FUNCTION;
		winInstance.GetComponent<yes_no_window>().visualManager = visualManager;

        if (centerByCamera)
        {
            // Only x and y are shifted: a prefab at (0,0,5) with the camera at (3,2,-10) ends up
            // at (3,2,5).
            winInstance.transform.position += new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y);
        }
	}
		
	public static bool instantiated()
	{
		return winInstance != null;
	}
}
