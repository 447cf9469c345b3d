/*
 * Turns drag_and_drop_script on or off for the direct children of this object; deeper descendants
 * and children without the script are left as they are.
 */
using UnityEngine;

public class drag_and_drop_control_script : MonoBehaviour {
	
	public void EnableDragAndDropForChildrenObjects(){
		foreach(Transform child in transform){
			drag_and_drop_script script = child.GetComponent<drag_and_drop_script>();
			if(script != null){
				script.enabled = true;
			}
		}
	}
	
	public void DisableDragAndDropForChildrenObjects(){
		foreach(Transform child in transform){
			drag_and_drop_script script = child.GetComponent<drag_and_drop_script>();
			if(script != null){
				script.enabled = false;
			}
		}
	}
}
