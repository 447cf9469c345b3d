/*
 * Runs a form that builds a GamePreferences.UserInfo from a typed name, a typed age and a boy/girl
 * choice, then hands it to GamePreferences.AddUser. Each frame Update recomputes whether saving is
 * allowed, copies native_keyboard text into the TextMesh fields, and maps a click to the collider
 * under the pointer. Opening one field shuts the other keyboard, and Close or Save hides this menu
 * and reactivates previousMenu.
 */
using System.Linq;
using UnityEngine;

public class add_user_menu : MonoBehaviour
{
	[SerializeField] private GameObject boy;
	[SerializeField] private GameObject girl;
	[SerializeField] private GameObject activeName;
	[SerializeField] private GameObject activeAge;
	[SerializeField] private GameObject previousMenu;
	[SerializeField] private Collider2D saveButton;
	[SerializeField] private Collider2D closeButton;
	[SerializeField] private Collider2D nameField;
	[SerializeField] private Collider2D ageField;
	[SerializeField] private Collider2D boyInactive;
	[SerializeField] private Collider2D girlInactive;
	[SerializeField] private TextMesh nameText;
	[SerializeField] private TextMesh ageText;
	[SerializeField] private native_keyboard nameInput;
	[SerializeField] private native_keyboard ageInput;
	[SerializeField] private GameObject[] menusForIgnoreEvents;
	private bool itsPossibleToSave;
	private GamePreferences.UserInfo info;

	private bool ignoreEvents()
	{
		// True while any listed menu is active; Update then keeps refreshing the Save button but
		// ignores keyboards and clicks.
		return menusForIgnoreEvents.Any(target => target.activeSelf);
	}

	private void OnEnable()
	{
		// Resets the form on each activation, so a reopened menu shows no leftover name, age or
		// gender and Save starts dimmed.
		info = new GamePreferences.UserInfo();
		nameText.text = string.Empty;
		ageText.text = string.Empty;
		boy.SetActive(false);
		girl.SetActive(false);
		activeAge.SetActive(false);
		activeName.SetActive(false);
	}

	private void Update()
	{
		// Saving needs a non-empty name, an age that parses as an int and a visible gender marker;
		// the TryParse also writes the age into info as a side effect.
		itsPossibleToSave = (nameText.text != string.Empty) && int.TryParse(ageText.text, out info.age) && (boy.activeInHierarchy || girl.activeInHierarchy);

		if (itsPossibleToSave)
		{
			var temp = saveButton.GetComponent<SpriteRenderer>().color;
			temp.a = 1;
			saveButton.GetComponent<SpriteRenderer>().color = temp;
		}
		else
		{
			var temp = saveButton.GetComponent<SpriteRenderer>().color;
			temp.a = 0.5F;
			saveButton.GetComponent<SpriteRenderer>().color = temp;
		}
		if (ignoreEvents())
		{
			return;
		}

		if(nameInput.enabled)
		{
			if(nameInput.isOn())
			{
				nameText.text = nameInput.currentText();
			}
			else
			{
				activeName.SetActive(false);
				nameText.text = nameInput.inputText();
				nameInput.enabled = false;
			}
		}

		if(ageInput.enabled)
		{
			if(ageInput.isOn())
			{
				ageText.text = ageInput.currentText();
			}
			else
			{
				// When the age keyboard closes, input that parses is written back in normalized
				// form, e.g. "07" becomes "7".
				string ageString = ageInput.inputText();
				int ageR = -1;
				if(int.TryParse(ageString, out ageR))
				{
					ageText.text = ageR.ToString();
				}
				else
				{
					ageInput.turnOff();	
				}
				activeAge.SetActive(false);
				ageInput.enabled = false;
			}
		}

		if(Input.GetMouseButtonDown(0))
		{
			var mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

			// Picks the 2D collider at the pointer's world position; the branches below compare it
			// against the serialized colliders.
			var target = Physics2D.OverlapPoint(mousePos);

			if(target == closeButton)
			{
				ageInput.turnOff();
				nameInput.turnOff();

				gameObject.SetActive(false);
				previousMenu.SetActive(true);

				return;
			}
			
			// Uses the flag computed at the top of this frame, so a click on a dimmed Save does
			// nothing.
			if(target == saveButton && itsPossibleToSave)
			{
				ageInput.turnOff();
				nameInput.turnOff();

				gameObject.SetActive(false);

				info.firstname = nameText.text;
				int.TryParse(ageText.text, out info.age);

				GamePreferences.AddUser(info);

				previousMenu.SetActive(true);

				return;
			}

			if(target == nameField)
			{
				activeAge.SetActive(false);

				activeName.SetActive(true);

				// Disabling the other keyboard keeps Update from mirroring its text while this
				// field is being edited.
				ageInput.turnOff();
				ageInput.enabled = false;

				nameInput.turnOff();
				nameInput.enabled = true;

				nameInput.turnOn(15);
			}

			if(target == ageField)
			{
				activeAge.SetActive(true);

				activeName.SetActive(false);

				nameInput.turnOff();
				nameInput.enabled = false;

				ageInput.turnOff();
				ageInput.enabled = true;

				ageInput.turnOn(3);
			}

			if(target == boyInactive)
			{
				activeAge.SetActive(false);
				activeName.SetActive(false);

				girl.SetActive(false);
				boy.SetActive(true);
				info.boy = true;
			}

			if(target == girlInactive)
			{
				activeAge.SetActive(false);
				activeName.SetActive(false);

				girl.SetActive(true);
				boy.SetActive(false);
				info.boy = false;
			}
		}
	}
}
