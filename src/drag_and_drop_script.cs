/*
 * Lets the mouse drag this object by its Collider2D. A press over it starts the drag, holding the
 * button shifts it by the pointer's world delta each frame, and releasing ends the drag, restores
 * z and calls the drop callback.
 */
using UnityEngine;

public class drag_and_drop_script : MonoBehaviour{
	
	public delegate void OnDropDelegate(GameObject dropped);
	private OnDropDelegate onDrop;
	/// <summary>
	/// Write-only; assigning a value replaces any previous callback rather than adding to it.
	/// </summary>
	public OnDropDelegate OnDrop{
		set{
			onDrop = value;
		}
	}
	
	public bool positionZShouldBeSmallestWhileGameObjectIsDragging = true;
	
	private float nativeZPosition;
	private bool currentGameObjectIsDragging;
	/// <summary>
	/// Pointer position in world space from the previous frame, used to compute the movement delta
	/// for each frame.
	/// </summary>
	private Vector3 mousePosition;
	
	public bool IsObjectDragging(){
		return currentGameObjectIsDragging;
	}
	
	void Update () {
	
		if(collider2D == null){
			print("Объект нельзя перетащить, так как у него отсутствует компонент Collider2D!");
			return;
		}
		
		if(Input.GetMouseButtonDown(0)){
			mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			
			// Существует ли Collider2D в точке нажатия
			Collider2D pressedPlaceCollider2D = Physics2D.OverlapPoint(new Vector2(mousePosition.x, mousePosition.y));
			// The drag starts only if the collider that OverlapPoint returns at the click is this
			// object's own.
			if(pressedPlaceCollider2D == collider2D){
				currentGameObjectIsDragging = true;
				
				if(positionZShouldBeSmallestWhileGameObjectIsDragging){
					// Запомнить текущую позицию по Z
					nativeZPosition = transform.position.z;
					
					// Задать наименьшую позицию по Z, чтобы перетаскиваемый объект был первым
					TransformService.SetMinZPositionForTransform(transform, Camera.allCameras);
				}
			}
		}
		
		if(currentGameObjectIsDragging){
			// Release is handled before movement, so the object does not move on the frame it is
			// dropped.
			if(Input.GetMouseButtonUp(0)){
				currentGameObjectIsDragging = false;		
				
				if(positionZShouldBeSmallestWhileGameObjectIsDragging){
					// Вернуть изначальное значение по оси Z
					transform.position = new Vector3(transform.position.x, transform.position.y, nativeZPosition);
				}
				
				if(onDrop != null){
					// Оповестить о том, что объект упущен
					onDrop(this.gameObject);
				}
			}
		}
		
		if(currentGameObjectIsDragging){
			if(Input.GetMouseButton(0)){
				Vector3 newMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				Vector3 translation = new Vector3(newMousePosition.x - mousePosition.x, newMousePosition.y - mousePosition.y, 0);
				
				transform.position += translation;
				
				mousePosition = newMousePosition;
			}
		}
			
	}

}
