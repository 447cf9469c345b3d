/*
 * Shows one purchasable style entry inside a list. It reads its style data from the parent list's
 * model by its own index, shows either the price or the purchased state, and reports clicks to the
 * list. The list then calls showItemAsSelected or showItemAsNotSelected. The buy button, visible
 * only while selected, requests the style swap and then removes the whole list.
 */
using UnityEngine;

public class ui_element_of_list : MonoBehaviour, IUIElementOfList {

	[SerializeField]private int indexInList;
	[SerializeField]private GameObject highlight;
	[SerializeField]private GameObject[] priceRelatedIcons;
	[SerializeField]private GameObject alreadyPurchasedIcon;
	[SerializeField]private GameObject buttonBuy;
	[SerializeField]private TextMesh priceText;
	private IUIList list;

	private void Start(){
		// Start needs the parent object to carry an IUIList whose model is already set, because
		// both are used right away.
		list = transform.parent.gameObject.GetInterface<IUIList>();
		DataOfStyleOfPart dataOfPart = list.getModel().getElementAt(indexInList) as DataOfStyleOfPart;
		string price = dataOfPart.Price.ToString();
		priceText.text = price;
		button buyButton = buttonBuy.GetComponent<button>();
		// Pressing buy asks the part changer to apply this slot and style, then destroys the
		// parent list, which closes the menu.
		buyButton.ButtonPressed += (object sender, System.EventArgs e) => {
			castle_part_changer.Instance.TryToReplaceStyleOfPart(dataOfPart.SlotId, dataOfPart.StyleId);
			Destroy(transform.parent.gameObject);
		};
		showItemAsNotSelected();
	}
	
	/// <summary>
	/// Unity calls this only when the press and the release both land on this object's collider.
	/// </summary>
	private void OnMouseUpAsButton(){
		print("Element of list with index '" + indexInList + "' has been pressed!");
		list.onItemSelected(indexInList);
	}

	public int getIndexInList(){
		return indexInList;
	}

	public void showItemAsSelected(){
		Highlight();
		buttonBuy.SetActive(true);
		foreach(GameObject obj in priceRelatedIcons){
			obj.SetActive(false);
		}
		alreadyPurchasedIcon.SetActive(false);
	}

	public void showItemAsNotSelected(){		
		RemoveHighlight();
		buttonBuy.SetActive(false);
		DataOfStyleOfPart dataOfPart = list.getModel().getElementAt(indexInList) as DataOfStyleOfPart;
		// Purchased items show only the purchased icon and unpurchased ones show the price icons;
		// in both cases the buy button stays hidden.
		if( dataOfPart.IsPurchased ){
			alreadyPurchasedIcon.SetActive(true);
			foreach(GameObject obj in priceRelatedIcons){
				obj.SetActive(false);
			}
		} else {
			alreadyPurchasedIcon.SetActive(false);
			foreach(GameObject obj in priceRelatedIcons){
				obj.SetActive(true);
			}
		}

	}

	public void Highlight(){
		highlight.SetActive( true );
	}

	public void RemoveHighlight(){
		highlight.SetActive( false );
	}

	public GameObject GetButtonBuy(){
		return buttonBuy;
	}

	public GameObject[] GetPriceRelatedItems(){
		return priceRelatedIcons;
	}

};

public interface IUIElementOfList{
	
	int getIndexInList();
	
	void showItemAsSelected();
	
	void showItemAsNotSelected();

	void Highlight();

	void RemoveHighlight();

	GameObject GetButtonBuy();

	GameObject[] GetPriceRelatedItems();
	
};
