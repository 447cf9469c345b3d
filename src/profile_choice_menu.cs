/*
 * Profile picker that shows up to five non-deleted users in five fixed slots, sorted by order,
 * with a create-new label in the first empty slot. Clicks can highlight a slot, open the
 * user-creation menu, ask for delete confirmation, or switch to the highlighted user and enable
 * close_profiles. currentHighlight indexes into users and is kept across the refresh that follows
 * a selection. Input is ignored while any menu in menusForIgnoreEvents is active.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class profile_choice_menu : MonoBehaviour
{
	[SerializeField] GameObject [] nameTexts;
	[SerializeField] GameObject [] ageTexts;
	[SerializeField] GameObject [] iconObjects;
	[SerializeField] GameObject [] highInput;
	[SerializeField] TextMesh [] createNewMeshes;
	[SerializeField] Collider2D [] inputColliders;
	[SerializeField] Collider2D deleteButton;
	[SerializeField] Collider2D changeButton;
	[SerializeField] GameObject closeScriptObject;
	[SerializeField] Sprite boySprite;
	[SerializeField] Sprite girlSprite;
	[SerializeField] GameObject confirmationMenu;
	[SerializeField] GameObject createUserMenu;
	[SerializeField] private button yesConfirm;
	[SerializeField] private button noConfirm;
	
	[SerializeField] private GameObject [] menusForIgnoreEvents;

	List<GamePreferences.UserInfo> users;
	/// <summary>
	/// Slot index of the selected user, or -1 when none is selected; delete and change act only
	/// when it is non-negative.
	/// </summary>
	int currentHighlight = -1;
	static readonly string createNewString = "<Create New>";
	
	void __I_AM_IOS_LINQ_HACK_FUNC()
	{
		var reverseList = new List<int>();
	}

	bool ignoreEvents()
	{
		foreach (var menu in menusForIgnoreEvents)
			if (menu.activeSelf)
				return true;
			   
		return false;
	}

	/// <summary>
	/// Rebuilds users and all five slots; with clearHighlight it re-selects the current user's
	/// slot, and without it the caller sets the highlight afterwards.
	/// </summary>
	void Refresh(bool clearHighlight = true)
	{
		if (clearHighlight)
		{
			currentHighlight = -1;
		}
		users = GamePreferences.GetUsersList().Where(x => x.deleted == false).ToList();				
		users.Sort( (a,b) => a.order.CompareTo(b.order) );

		// Each slot array needs at least five entries, since every slot is rewritten on each
		// refresh.
		for (int i = 0; i < 5; i++)
		{
			createNewMeshes[i].text = string.Empty;
			highInput[i].SetActive(false);			
			if (i >= users.Count)
			{
				nameTexts[i].GetComponent<TextMesh>().text = string.Empty;
				ageTexts[i].GetComponent<TextMesh>().text = string.Empty;				
				iconObjects[i].GetComponent<SpriteRenderer>().sprite = null;
			}
			else
			{
				var userProfile = users[i];
				nameTexts[i].GetComponent<TextMesh>().text = userProfile.firstname;
				ageTexts[i].GetComponent<TextMesh>().text = userProfile.age.ToString();				
				iconObjects[i].GetComponent<SpriteRenderer>().sprite = 
					userProfile.boy ? boySprite : girlSprite;								
				
				if (userProfile.id == GamePreferences.GetCurrentID() && clearHighlight)
				{
					currentHighlight = i;
					highInput[currentHighlight].SetActive(true);
				}							
			}	
		}

		// Example: with three users, slots 0 to 2 show profiles and slot 3 shows the create-new
		// label; with five users no slot offers it.
		if (users.Count < 5)
		{
			createNewMeshes[users.Count].text = createNewString;
		}
	}

	void OnEnable()
	{
		Refresh();
		
		// Handlers are added on enable and removed on disable, so the confirmation buttons act on
		// this menu only while it is active.
		yesConfirm.ButtonPressed += HandleConfimationYes;
		noConfirm.ButtonPressed += HandleConfirmationNo;
	}
	
	void OnDisable()
	{
		yesConfirm.ButtonPressed -= HandleConfimationYes;
		noConfirm.ButtonPressed -= HandleConfirmationNo;
	}

    void Update ()
    {
		if (ignoreEvents())
			return;
			
        if (Input.GetMouseButtonDown (0))
        {
			var hits = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition));
			{
				// hitIndex ends at the first slot whose collider was hit, and found stays false if
				// no slot was hit.
				var hitIndex = 0;
				var found = false;
				foreach (var col in inputColliders) 
				{					
					if (hits.Any(c => c == col))
					{
						found = true;
						break;
					}
					hitIndex++;
				}
				
				if (found){					
					if (hitIndex < users.Count) {
						currentHighlight = hitIndex;
						// Refresh(false) turns off every highlight but keeps currentHighlight, and
						// the next line lights that slot again.
						Refresh(false);
						highInput[currentHighlight].SetActive(true);
						return;
					}
					else if (hitIndex == users.Count && createNewMeshes[hitIndex].text == createNewString) {
						createUserMenu.SetActive(true);
						gameObject.SetActive(false);
						return;
					}
				}
			
				// Delete only opens the confirmation menu; the removal itself waits for the yes
				// handler.
				if (hits.Any(c => c == deleteButton) && currentHighlight >= 0)
				{
					confirmationMenu.SetActive(true);					
				}
				else if (hits.Any(c => c == changeButton) && currentHighlight >= 0)
				{
					GamePreferences.SetUser(users[currentHighlight].id);
					closeScriptObject.GetComponent<close_profiles>().enabled = true;
				}
			}
		}
    }
	
	void HandleConfimationYes(object sender, System.EventArgs args)
	{		
		DeleteSelected();
		confirmationMenu.SetActive(false);
	}
	
	void HandleConfirmationNo(object sender, System.EventArgs args)
	{
		confirmationMenu.SetActive(false);
	}	
	
	/// <summary>
	/// Removes the selected user by id, then Refresh rebuilds the list and resets the selection to
	/// the current user.
	/// </summary>
	private void DeleteSelected()
	{		
		GamePreferences.DelUser(users[currentHighlight].id);				
		Refresh();			
	}    
}
