/*
 * Tracks the selected index of a list whose items come from an IUIListModel. A selection change
 * only sets a flag. The next Update refreshes every child element's look, then raises ItemSelected
 * with the model's value at that index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ui_list : MonoBehaviour, IUIList {

	private IUIListModel model;
	private bool newItemHasBeenSelected = false;

	public Action<object> ItemSelected = delegate{};

	private int selectedIndex = -1;

	private void Update(){
		// Deferring to Update means several selections made in one frame produce a single refresh,
		// using the last index.
		if( newItemHasBeenSelected ){
			
			newItemHasBeenSelected = false;

			List<IUIElementOfList> elements = gameObject.GetInterfacesInChildren<IUIElementOfList>();

			foreach(IUIElementOfList element in elements){
				if( element.getIndexInList() == selectedIndex ){
					element.showItemAsSelected();
				} else {
					element.showItemAsNotSelected();
				}
			}
			ItemSelected(GetSelectedValue());
		}
	}

	public void onItemSelected(int indexOfSelectedItem){
		setIndexAsSelected(indexOfSelectedItem);
	}

	public void setIndexAsSelected(int index){
		if ( index < 0 ){
			throw new System.Exception("Index must be greater than 0!");
		}
		// Selecting the index that is already current does nothing, so ItemSelected fires only on
		// a change.
		if( index != selectedIndex ){
			newItemHasBeenSelected = true;
			selectedIndex = index;
		}
	}

	public object GetSelectedValue(){
		object itemValue = model.getElementAt(selectedIndex);
		return itemValue;
	}

	public IUIListModel getModel(){
		return model;
	}

	public void setModel(IUIListModel model){
		this.model = model;
	}

	public int GetSelectedIndex(){
		return selectedIndex;
	}

};

public interface IUIList{
	
	void onItemSelected(int indexOfSelectedItem);

	void setIndexAsSelected(int index);

	object GetSelectedValue();

	IUIListModel getModel();

	void setModel(IUIListModel model);

}
