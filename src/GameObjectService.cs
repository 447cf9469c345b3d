using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Сервис для работы с игровыми объектами
public static class GameObjectService
{
	/// <summary>
	/// Never called; the List&lt;int&gt; instantiation keeps the generic list type referenced in
	/// this class.
	/// </summary>
	private static void __I_AM_IOS_LINQ_HACK_FUNC()
	{
		var list = new List<int>();
	}

	// ====
	// РАБОТА С БАУНДАМИ (НЕ СТАНДАРТНО СДЕЛАНО!)
	// ====

	//Вычисление координат одной из точек игрового объекта (баунда), чаще всего координаты верхней левой.
	//По дефолту это верхняя левая точка игрового объекта. Высчитывается она по левым и верхним границам баундов игрового объекта (без учёта задаваемого в SortingLayer и OrderInLayer тоже).
	public static Vector2 CalculatePointOfGameObject(GameObject gameObj, Sides point,
		bool pointShouldBeCalculatedEvenIfGameObjectIsNotActive = false)
	{
		if (gameObj == null)
		{
			throw new UnityException("Полученный в качестве параметра игровой объект равен null!");
		}
		// An inactive object (unless the flag is set) or one with no visible sprites yields a
		// zero-size box at the transform position, so every point then equals that position.
		var gameObjectBounds = CalculateBoundsOfGameObjectAndItsChildren(gameObj, pointShouldBeCalculatedEvenIfGameObjectIsNotActive);

		return CalculatePointOfBounds(gameObjectBounds, point);
	}
	
	// Высчисление координат точки границ по её местоположению
	public static Vector2 CalculatePointOfBounds(Bounds bounds, Sides point)
	{
		// Y grows upward in world space, so "top" takes max.y and "bottom" takes min.y. For a box
		// from (0,0) to (2,4), TopLeft is (0,4) and Bottom is (1,0).
		switch(point) {
		case Sides.TopLeft:
			return new Vector2(bounds.min.x, bounds.max.y);
		case Sides.Top:
			return new Vector2(bounds.center.x, bounds.max.y);
		case Sides.TopRight:
			return new Vector2(bounds.max.x, bounds.max.y);
		case Sides.Left:
			return new Vector2(bounds.min.x, bounds.center.y);
		case Sides.Center:
			return new Vector2(bounds.center.x, bounds.center.y);
		case Sides.Right:
			return new Vector2(bounds.max.x, bounds.center.y);
		case Sides.BottomLeft:
			return new Vector2(bounds.min.x, bounds.min.y);
		case Sides.Bottom:
			return new Vector2(bounds.center.x, bounds.min.y);
		case Sides.BottomRight:
			return new Vector2(bounds.max.x, bounds.min.y);
		default:
			throw new UnityException("Позиция (сторона, на которой точка находится (верхняя левая, центральная и т.д.)) вычисляемой точки указана некорректно!");
		}
	}

	//Нахождение главного игрового объекта от переданного в качестве параметра (в связи с тем, что GetTopmostParent() сбоит)
	public static GameObject FindRootGameObject(GameObject gameObj)
	{
		var parentLessGameObject = gameObj;
		
		// Walks parent links until none is left. An object with no parent returns itself.
		while (parentLessGameObject.transform.parent != null) {
			parentLessGameObject = parentLessGameObject.transform.parent.gameObject;
		}
		
		return parentLessGameObject;
	}

	//Зеркалирование игрового объекта по текущим осям координат (явно нестандартных)
	public static void FlipGameObject(GameObject gameObj, bool x, bool y, bool z = false)
	{
		Vector3 prevScale = gameObj.transform.localScale;
		// A negative scale on an axis mirrors it. Flipping twice on the same axis restores the
		// original scale.
		gameObj.transform.localScale = new Vector3(x ? prevScale.x * -1 : prevScale.x,
			y ? prevScale.y * -1 : prevScale.y,
			z ? prevScale.z * -1 : prevScale.z);
	}

	//Размещение объекта на экране относительно игровой камеры
	public static void placeRelativelyToScreen(GameObject gameObject, Vector2 positionRelativelyToScreen)
	{
		// Both coordinates are fractions of the screen, and the bounds 0 and 1 are allowed.
		if (positionRelativelyToScreen.x > 1.0f 
		    || positionRelativelyToScreen.x < 0.0f
		    || positionRelativelyToScreen.y > 1.0f
		    || positionRelativelyToScreen.y < 0.0f)
		{
			throw new UnityException("Позиция игрового объекта относительно экрана задана некорректно! X и Y должны быть в диапазоне [0, 1]!");
		}
		Vector2 pos = new Vector2(Screen.width * positionRelativelyToScreen.x, Screen.height * positionRelativelyToScreen.y);
		// ScreenToWorldPoint gets z = 0 from the Vector2, so the caller's own z is kept on the
		// next line.
		pos = Camera.main.ScreenToWorldPoint(pos);
		gameObject.transform.position = new Vector3(pos.x, pos.y, gameObject.transform.position.z);
	}
	
	//Получение игровых объектов по их скриптам (component)'s
	public static List<GameObject> GetGameObjectsByTheirComponents(IEnumerable components)
	{
		var res = new List<GameObject>();
		
		foreach (var component in components) {
			// Any item that is not a Component aborts the whole call, even when some game objects
			// have already been collected.
			if (!(component is Component)) {
				throw new UnityException("Один из объектов коллекции компонентов, полученной в качестве параметра, не является экземпляром класса Component!");
			}
			
			var gameObject = (component as Component).gameObject;

			// Several components on one object add that object only once. The order of first
			// appearance is kept.
			if (res.IndexOf(gameObject) == -1) {
				res.Add(gameObject);
			}
		}
			
		return res;
	}
	
	//Превращение игрового объекта из свободного в фиксированный (статический) (удаление ненужных скриптов движения игрока)
	public static void FixObject(GameObject gameObject)
	{
		// Destroy is deferred to the end of the frame, so these components still exist until then.
		UnityEngine.Object.Destroy(gameObject.GetComponent<drag_and_drop_script>());
		UnityEngine.Object.Destroy(gameObject.GetComponent<position_2D_monitor>());
		UnityEngine.Object.Destroy(gameObject.GetComponent<self_return_script>());
	}
	
	//Получение дочерних элеметов игрового объекта
	public static List<GameObject> getChildren(GameObject parent)
	{
		List<GameObject> results = new List<GameObject>();
		var transform = parent.transform;
		for (int i = 0; i < transform.childCount; i++)
		{
			results.Add(transform.GetChild(i).gameObject);	
		}
		return results;
	}
	
	//Объединение игровых объектов в агрегат (объднинение игровых объектов в общего их новым родителем)
	//(чтобы можно было 'взять' детали, а после этого 'вернуть' их обратно, чтобы они были одним целым)
	public static GameObject aggregateGameObjects(GameObject firstObject, GameObject secondObject)
	{
		var aggregate = new GameObject();
		firstObject.transform	.parent = aggregate.transform;
		secondObject.transform.parent = aggregate.transform;			
		return aggregate;
	}

	// Рассчёт 'габаритов' (изменения размера бокса по x, y и z) дочерних существ игрового объекта
	public static Bounds calculateRendererBoundsOfDirectChildren(GameObject parent) //Основано на стандартных дополнений к Unity3D (см Bounds.cs)
	{
		var parentTransform = parent.transform;
		// Despite the method name, GetComponentsInChildren searches the whole subtree, including
		// the parent's own renderer.
		var renderers = parentTransform.GetComponentsInChildren<Renderer>();
		// No renderers gives a zero-size box centred on the parent.
		if (renderers.Length == 0) {
			return new Bounds {
				center = parentTransform.position
			};
		}
		
		// The box starts from the first renderer, not from an empty Bounds, so the world origin is
		// never pulled into the result.
		var bounds = renderers[0].bounds;
		for (int i = 1; i < renderers.Length; ++i) {
			bounds.Encapsulate(renderers[i].bounds);
		}
				
		return bounds;
	}
	
	// Рассчёт 'габаритов' (изменения размера бокса по x, y и z) игрового объекта и его существ
	// (итоговый бокс, игрового объекта с его дочерними существами)
	public static Bounds CalculateBoundsOfGameObjectAndItsChildren(GameObject gameObj, bool boundsShouldBeCalculatedEvenIfGameObjectIsNotActive = false) 
	{
		var bounds = new Bounds();
		bounds.center = gameObj.transform.position;
		
		if (!gameObj.activeInHierarchy && !boundsShouldBeCalculatedEvenIfGameObjectIsNotActive) {
			return bounds;
		}
		
		var renderers = new List<SpriteRenderer>();
		// The object's own renderer may be null here; the filter below removes it.
		renderers.Add(gameObj.GetComponent<SpriteRenderer>());
		// Children are collected only through active ones, while the object itself is not checked.
		// This lets the flag work for an inactive root.
		renderers.AddRange(TransformService.GetActiveInHierarchyChildrenOfGameObjectExcludingCheckOfActiveStateOfThisGameObject(gameObj.transform)
				.Select(x => x.GetComponent<SpriteRenderer>()));
		renderers = renderers
			.Where(renderer => renderer != null 
			                   && renderer.enabled 
			                   && renderer.sprite != null
			       )
			.ToList();
		
		if (renderers.Count == 0) {
			return bounds;
		}
		
		bounds = renderers[0].bounds;
		for (int i = 1; i < renderers.Count; ++i) {
			bounds.Encapsulate(renderers[i].bounds);
		}
		
		return bounds;
	}
	
	// Расчёт 'габаритов' (изменения размера бокса по x, y и z): либо у игрового объекта, у которого есть собственный сигнал
	// о его границах, либо у игрового объекта, который не имеет собственных сигналов о его границах, но зато имеет дочерних существ (дистали),
	// границы одного из которых будут сопоставлены в одно общее, при помощи метода calculateRendererBoundsOfDirectChildren
	public static Bounds fetchRendererBoundsOfObjectOrAggregate(GameObject objectOrAggregate) 
	{
		Bounds rendererBounds;
		// Without its own renderer, the object is measured by the renderers beneath it.
		if (objectOrAggregate.renderer == null) { //если у объекта  собственного сигнала о своих границах нет
			rendererBounds = calculateRendererBoundsOfDirectChildren(objectOrAggregate);
		} else {
			rendererBounds = objectOrAggregate.renderer.bounds;
		}

		return rendererBounds;
	}
	
	// Извлечение значения об угле поворота первой из детали в группе деталей вдоль оси y
	public static float fetchRotationAroundYAxisOfDirectChildren(GameObject parent)
	{
		var parentTransform = parent.transform;
		var transforms = new List<Transform>();
		
		foreach (Transform transform in parentTransform) {
			transforms.Add(transform);
		}
		float res;
		if (transforms.Count != 0) {
			// This reads the raw quaternion y component, not an Euler angle. It is about 0 with no
			// turn and about ±1 for a 180° turn around Y.
			res = transforms[0].localRotation.y;
		} else {
			res = 0;
		}
		
		return res;
	}

	// Проверка отражён ли спрайт объекта или системы объектов по горизонтали
	public static bool isObjectOrAggregateMirroredHorizontally(GameObject objectOrAggregate)
	{
		bool res = false;
		float rotationAroundYAxis;
		if (objectOrAggregate.renderer == null) { //игровой объект агрегата (агрегат - игровой объект, у которого нет рендерера)
			rotationAroundYAxis = fetchRotationAroundYAxisOfDirectChildren(objectOrAggregate);
		} else { //игровой объект системы игровых объектов (не агрегат (объединение объектов в один для удобства)), а просто родительский объект, который не имеет комопнента рендера
			rotationAroundYAxis = objectOrAggregate.transform.rotation.y;
		}
		// The y component is near 1 or -1 for a half turn around Y (either sign counts as mirrored)
		// and near 0 for none; a value in between counts as the nearer of the two.
		if (Math.Round(Math.Abs(rotationAroundYAxis)) == 1) { //если квотерниона поворота также равен 1(если равен, то повёрнут на 180 градусов)
			res = true;
		} else if (Math.Round(rotationAroundYAxis) == 0) {
			res = false;
		} else {
			throw new Exception("Rotation of object by Y-axis is not '0' or '1' (180 euler-degrees)!");
		}
		
		return res;
	}


	public static GameObject createActiveCloneOfObject(GameObject detail)
	{			
		var clone = UnityEngine.Object.Instantiate(detail) as GameObject;
		clone.SetActive(true); //активирование собственного игрового объекта (метод копирует спрайт детали).
		return clone;
	}
	
	
	public static BoxCollider2D addNewBoxCollider2DToObject(GameObject obj)
	{
		var boxCollider2D = obj.AddComponent<BoxCollider2D>();
		
		var bounds = fetchRendererBoundsOfObjectOrAggregate(obj);
		// The collider centre is local, so the world offset from the transform is taken away
		// first.
		boxCollider2D.center = bounds.center - obj.transform.position;
		boxCollider2D.center = Quaternion.Inverse(obj.transform.rotation) * boxCollider2D.center; //corrected for rotated objects
		// The size is the world-space bounds with no division by scale, so it matches only at unit
		// scale.
		boxCollider2D.size = bounds.size;
		
		return boxCollider2D;
	}
	
	public static Vector2 calculatePivotOfSpriteObject(GameObject obj)
	{
		if (obj.GetComponent<SpriteRenderer>() == null) {
			throw new Exception("Объект не имеет компонента 'SpriteRenderer'! Не могу рассчитать pivot-вектор!");
		}
		
		var bounds = obj.GetComponent<SpriteRenderer>().bounds; //получение баунда (границ объекта)
			
		var boundsSize = (Vector2)bounds.size; //размер данных границ(сайз) (!без учёта sortLayerOrder!)
		var nonNormalizedPivotOfSpriteObject = calculateNonNormalizedPivotOfSpriteObject(obj);
		
		// Pivot as a 0..1 fraction of the box. Example: position 1.5 above a 3-unit-high box
		// bottom gives y = 0.5. A zero-size box divides by zero.
		var pivot = new Vector2(nonNormalizedPivotOfSpriteObject.x / boundsSize.x, nonNormalizedPivotOfSpriteObject.y / boundsSize.y);

		return pivot;
	}
	
	public static Vector2 calculateNonNormalizedPivotOfSpriteObject(GameObject obj)
	{
		var objBounds = obj.GetRendererBounds();
		
		return calculateNonNormalizedPivotOfSpriteObject(obj, objBounds);
	}
	
	public static Vector2 calculateNonNormalizedPivotOfSpriteObject(GameObject obj, Bounds objBounds)
	{		
		var objPos = (Vector2)obj.transform.position;
		var objBoundsMin = (Vector2)objBounds.min;

		// Distance from the box's lower-left corner to the transform position, in world units.
		var nonNormalizedPivotOfSpriteObject = objPos - objBoundsMin; //нормализация под пивот (центровка от границ)
		
		return nonNormalizedPivotOfSpriteObject;
	}
	
	public static void scaleInnerObjectToFitOuter(GameObject innerObject, GameObject outerObject, float targetRatio = 0.9f) 
	{
		var outerBounds = (Vector2)outerObject.renderer.bounds.size;
		
		Rect rect = new Rect(0, 0, outerBounds.x, outerBounds.y);
		scaleObjectToFitRectangle(innerObject, rect, targetRatio);
	}
	
	public static void scaleObjectToFitRectangle(GameObject objct, Rect rectangle, float targetRatio = 0.9f) 
	{
		var objctBounds = (Vector2)objct.GetRendererBounds().size;
		// The ratios compare the current size with the target. Example: an object 4×2 in a 2×2
		// rect gives ratios 1 and 2, so the max is 2 and the scale is multiplied by 0.9/2 = 0.45.
		float heightRatio = objctBounds.y / rectangle.height;
		float widthRatio = objctBounds.x / rectangle.width;

		var objctTransform = objct.transform;
		var maxRatio = Math.Max(heightRatio, widthRatio);
		// Dividing by the larger ratio keeps proportions, so both sides fit. A zero rect side
		// makes that ratio infinite.
		objctTransform.localScale = objctTransform.localScale / maxRatio * targetRatio;
	}
	
	/// Нахождение первого объекта с указанным тегом, который находится за камерой (нужно для автоматического размещения объектов, 
	/// координатами которых надо управлять программно без указания на это в редакторе)
	public static GameObject FindFirstInvisible(string objectTag)
	{
		var minObjectPosition = float.MaxValue;
		GameObject firstInvisibleGameObj = null;

		var gameObjects = GameObject.FindGameObjectsWithTag(objectTag);
		
		foreach (var gameObj in gameObjects) {
			// Keeps the leftmost object whose left edge lies past the right edge of the camera
			// view.
			if (gameObj.transform.position.x < minObjectPosition)
				if (Camera.main.transform.position.x + camera_utils.getCameraWidth() * 0.5f < gameObj.transform.position.x
					- parallaxer.getObjectBounds(gameObj, true).size.x * 0.5f) {
				
					minObjectPosition = gameObj.transform.position.x;
					firstInvisibleGameObj = gameObj;
				}
		}
		
		return firstInvisibleGameObj;
	}
	
	public static void SetActive(IEnumerable objects, bool active)
	{
		// Items that are neither GameObject nor Behaviour are skipped silently.
		foreach (var obj in objects) {
			if (obj is GameObject) {
				(obj as GameObject).SetActive(active);
			} else if (obj is Behaviour) {
				(obj as Behaviour).enabled = active;
			}
		}
	}
}
