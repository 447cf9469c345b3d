using UnityEngine;
using System.Collections.Generic;

public class TransformService {
	public TransformService() {
	}
		
	public static void SetMinZPositionForTransform(Transform transform, Camera[] cameras)
	{
		// A null array throws NullReferenceException here, not this message.
		if (transform == null || cameras.Length < 1) {
			throw new System.Exception("Некорректные входные параметры в методе SetMinZPositionForTransform()");
		}
		
		float minZ = cameras[0].transform.position.z;
		foreach (Camera camera in cameras) {
			if (camera.transform.position.z < minZ) {
				minZ = camera.transform.position.z;
			}
		}
		// The object sits one unit beyond the lowest camera z.
		minZ += 1; //один плюс - для того, чтобы задний фон был за кромкой минимального z

		transform.position = new Vector3(transform.position.x, transform.position.y, minZ);
	}
	
	//изменение (размещение) координат объекта в объекте
	public static void MoveGameObjectIntoAnotherAsChildPlusParentOffset(GameObject gameObject, GameObject parentGameObject, bool onlyOffsetZShouldBeConsidered = false)
	{
		if (gameObject == null || parentGameObject == null) {
			throw new System.Exception("Один из входных параметров метода MoveGameObjectIntoAnotherAsChildPlusParentOffset равен null!");
		}
		
		gameObject.transform.parent = parentGameObject.transform;
		
		if (!onlyOffsetZShouldBeConsidered) {
			// After parenting, the world position stays the same, so the parent's world position
			// is added on top as an extra offset.
			gameObject.transform.position += parentGameObject.transform.position; //сдвигаем источник (игровой объект)
		} else {
			var gameObjectPosition = gameObject.transform.position;
			gameObject.transform.position = new Vector3(gameObjectPosition.x, gameObjectPosition.y, 
				gameObjectPosition.z + parentGameObject.transform.position.z); //приподнимаем источник от стены по оси z
		}
	}
	
	//Размещение одного игрового объекта на одном из игровых объектов (чтобы все его дочерние существа после этого двигались вслед за родительским)
	public static void attachGameObjectAtBottomOfOtherGameObject(GameObject gameObjectToBeAttached, GameObject gameObjectAttachTo)
	{   // Outdated
		gameObjectToBeAttached.transform.parent = gameObjectAttachTo.transform;
		var attachToObjectBounds = GameObjectService.fetchRendererBoundsOfObjectOrAggregate(gameObjectAttachTo);
		
		gameObjectToBeAttached.transform.position = attachToObjectBounds.center
			- new Vector3(0, gameObjectToBeAttached.renderer.bounds.extents.y + attachToObjectBounds.extents.y);
	}
	
	//(а методы ниже и abstract platforming character, частично) выше всю работу делают за него, но этот способ (см cliffs_physics_script)
	//позволяет делать работу аналогично ей, с локализацией по отдельности координат
	public static void attachGameObjectAtBottomOfOtherObjectOrAggregate(GameObject gameObjectToBeAttached, GameObject objectOrAggregateAttachTo)
	{	// Outdated
		if (objectOrAggregateAttachTo.renderer == null) { //если объкет 'прицепки' ...  не имеет компонента Sprite Renderer (состоит только из существ)
			
			gameObjectToBeAttached.transform.parent = objectOrAggregateAttachTo.transform;		
			var attachToObjectBoxCol = objectOrAggregateAttachTo.GetComponent<BoxCollider2D>();
			
			// Position uses the collider's centre plus the parent position, and drops z to 0
			// through the Vector2 conversion.
			gameObjectToBeAttached.transform.position = attachToObjectBoxCol.center 
				+ new Vector2(objectOrAggregateAttachTo.transform.position.x, objectOrAggregateAttachTo.transform.position.y)
					- new Vector2(0, gameObjectToBeAttached.renderer.bounds.extents.y 
					               + attachToObjectBoxCol.size.y/2.0f);
		} else {
			attachGameObjectAtBottomOfOtherGameObject(gameObjectToBeAttached, objectOrAggregateAttachTo);			
		}
	}
	
	//Игровой объект, который встаёт рядом с другим по координатам
	public static void placeObjectIn2dAsAnotherOne(GameObject objectToPlace, GameObject etalonObject) {
		placeObjectIn2dAsAnotherOneButHierarchy(objectToPlace, etalonObject);
		// Далее установление иерархии объектов
		objectToPlace.transform.parent = etalonObject.transform.parent;
	}
	
	public static void placeObjectIn2dAsAnotherOneButHierarchy(GameObject objectToPlace, GameObject etalonObject) {
		placeObjectIn2dAtSamePosition(objectToPlace, etalonObject);
		placeObjectIn2dAtSameLayer(objectToPlace, etalonObject);
		// Важно, что тут используется только локальное заполнение (scale)
		scaleObjectLocallyAsAnotherOne(objectToPlace, etalonObject);

	}
	
	// Размещение объекта там же, где и другой
	public static void placeObjectIn2dAtSamePosition(GameObject objectToPlace, GameObject etalonObject) {
		objectToPlace.transform.position = etalonObject.transform.position;
	}
	
	// Размещение объекта позади или перед другим
	public static void placeObjectIn2dAtSameLayer(GameObject objectToPlace, GameObject etalonObject) {
		var objectToPlaceRenderer = objectToPlace.GetComponent<SpriteRenderer>();
		var etalonRenderer = etalonObject.GetComponent<SpriteRenderer>();
		objectToPlaceRenderer.sortingOrder = etalonRenderer.sortingOrder;
		objectToPlaceRenderer.sortingLayerName = etalonRenderer.sortingLayerName;
	}
	
	// Размещение объекта позади или перед другим с наследованием "layerOffset" объекта-эталона
	public static void placeObjectIn2dAtSameLayer(GameObject objectToPlace, Renderer etalonRenderer, int offset = 0) {
		if(etalonRenderer == null) {
			throw new System.ArgumentException("null etalonRenderer");
		}
		Renderer[] objectToPlaceRenderers = objectToPlace.GetComponentsInChildren<Renderer>();
		if(objectToPlaceRenderers.Length == 0) {
			throw new UnityException("There is no renderers in object");
		}
		int objectToPlaceFirstOrder = objectToPlaceRenderers[0].sortingOrder;
		foreach(Renderer objectToPlaceRenderer in objectToPlaceRenderers) {
			objectToPlaceRenderer.sortingLayerID = etalonRenderer.sortingLayerID;
			// Copies the relative order spacing inside the object. Example: child orders 5 and 7
			// on an etalon order 10 with offset 1 become 11 and 13.
			objectToPlaceRenderer.sortingOrder = etalonRenderer.sortingOrder + (objectToPlaceRenderer.sortingOrder - objectToPlaceFirstOrder) + offset;
		}
	}
	
	public static void scaleObjectLocallyAsAnotherOne(GameObject objectToPlace, GameObject etalonObject) {
		var objctTransform = objectToPlace.transform;
		var etalonTransform = etalonObject.transform;
		objctTransform.localScale = etalonTransform.localScale;
	}
	
	public static Vector2 centerObjectAtRectangle(GameObject objct, Rect rectangle) 
	{
		var objctBounds = objct.GetRendererBounds();
		var nonNormalizedPivotOfSpriteObject = GameObjectService.calculateNonNormalizedPivotOfSpriteObject(objct, objctBounds);
		var objctBoundsHalfSize = (Vector2)objctBounds.extents;
		// Puts the box centre on the rect centre: the transform sits pivot minus half-size away
		// from it. The value is written as localPosition, so the rect must be in parent space.
		var destiny = rectangle.center + (nonNormalizedPivotOfSpriteObject - objctBoundsHalfSize);
		objct.transform.localPosition = (Vector3)destiny;
		
		return destiny;
	}
	
	public static List<Transform> GetActiveInHierarchyChildrenOfGameObjectExcludingCheckOfActiveStateOfThisGameObject(Transform transform)
	{
		var transforms = new List<Transform>();
		
		foreach (Transform childTransform in transform) {
			// A child with activeSelf false is dropped with its whole subtree; the list is
			// depth-first.
			if (childTransform.gameObject.activeSelf) {
				transforms.Add(childTransform);
				transforms.AddRange(GetActiveInHierarchyChildrenOfGameObjectExcludingCheckOfActiveStateOfThisGameObject(childTransform));
			}
		}
		
		return transforms;
	}
}
