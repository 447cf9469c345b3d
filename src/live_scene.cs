using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Random = UnityEngine.Random;

/// <summary>
/// Класс, управляющий появлением партий игровых объектов на сцене.
/// </summary>
public class live_scene : MonoBehaviour
{
	/// <summary>
	/// Класс, описывающий игровые объекты, которые требуется динамически создать в сцене.
	/// </summary>
	[System.Serializable]
	private class AdditionGameObject
	{
		/// <summary>
		/// Префаб добавляемого игрового объекта (должен содержать компонент Renderer, по границам которого
		/// объект размещается за пределами видимой области).
		/// </summary>
        public GameObject gameObjectPrefab;
		
		/// <summary>
		/// Если true, то объект может появляться с правой стороны экрана.
		/// </summary>
		public bool objectCanBeOnRightSide;

		/// <summary>
		/// Если true, то объект, появляющийся с левой стороны экрана, будет перевернут по оси X.
		/// </summary>
		public bool gameObjectShouldBeFlippedIfItIsOnLeftSide;	
		
		/// <summary>
		/// То же, что и gameObjectShouldBeFlippedIfItIsOnLeftSide, только для объектов, которые появляются с правой
		/// стороны экрана.
		/// </summary>
		public bool gameObjectShouldBeFlippedIfItIsOnRightSide;
		
		/// <summary>
		/// Если true, то объект может появляться с левой стороны экрана; по умолчанию true.
		/// </summary>
		public bool objectCanBeOnLeftSide = true;
		
		/// <summary>
		/// Диапазон координат Y, в пределах которого случайным образом выбирается позиция создаваемого
		/// объекта; по умолчанию задается диапазон (0, 0).
		/// </summary>
		public Vector2 rangeOfPositionsY = new Vector2(0, 0);
		
		/// <summary>
		/// Диапазон возможных значений скоростей добавляемого на сцену игрового объекта, если диапазон (0, 0),
		/// то объект будет стоять на месте.
		/// </summary>
		public Vector2 rangeOfVelocitiesOfGameObject = new Vector2(0, 1);
		
		/// <summary>
		/// Добавляемый игровой объект будет добавлен в объект данного GameObject в качестве дочернего.
		/// </summary>
		public GameObject parentGameObjectForCreatedInstance;
		
		/// <summary>
		/// Проверяет корректность настроек диапазона позиций, префаба и возможных сторон появления
		/// игрового объекта.
		/// </summary>
		public void ValidateSettings()
		{
			if (rangeOfPositionsY.x > rangeOfPositionsY.y)
			{
				throw new UnityException("rangeOfPositionsY задан некорректно!");
			}	
			
			if (gameObjectPrefab == null)
			{
				throw new UnityException("Отсутствует ссылка на prefab добавляемого игрового объекта!");
			}
			
			if (!objectCanBeOnLeftSide && !objectCanBeOnRightSide)
			{
				throw new UnityException("Некорректно настроены потенциальные направления движения!");
			}
		}
	}

	/// <summary>
	/// Массив описанний игровых объектов, появление которых будет управляться данным скриптом.
	/// </summary>
	[SerializeField]
	private List<AdditionGameObject> additionGameObjects;
	
	/// <summary>
	/// Минимальное количество игровых объектов, описанных в массиве additionGameObjects, которые
	/// могут появиться па сцене в одной партии. 
	/// </summary>
	[SerializeField]
	private int minAmountOfAdditionGameObjectsInBatch = 1;
	
	/// <summary>
	/// Максимальное количество игровых объектов, описанных в массиве additionGameObjects, которые
	/// могут появиться па сцене в одной партии.
	/// </summary>
	[SerializeField]
	private int maxAmountOfAdditionGameObjectsInBatch = 1;
	
	/// <summary>
	/// Если true, то для каждой волны будут выбираться разные объекты, иначе могут попадаться одинаковые.
	/// </summary>
	[SerializeField]
	private bool additionGameObjectsShouldBeDifferent = true;

	/// <summary>
	/// Диапазон промежутков времени, проходящих между появлением волн игровых объектов; например, диапазон
	/// (0, 3) означает, что волны будут появляться на интервале в [0, 3] секунд.
	/// </summary>
    [SerializeField]
    private Vector2 rangeOfDelaysBetweenAppearancesOfBatchesOfGameObjects;

    /// <summary>
    /// Задержка до появления первой волны игровых объектов.
    /// </summary>
    [SerializeField]
    private float firstDelayBeforeGameObjectsWillBeCreated = 1.0f;
	
	/// <summary>
	/// Задержка до решения о создании новой волны игровых объектов, выбирается случайным образом в границах
	/// диапазона rangeOfDelaysBetweenAppearancesOfBatchesOfGameObjects для каждой новой волны объектов.
	/// </summary>
	private float currentDelayBetweenAppearancesOfBatchesOfGameObjects;
	
	/// <summary>
	/// Текущее время, прошедшее с предыдущего решения о создании новой волны игровых объектов или со старта сцены.
	/// </summary>
	private float elapsedTime;
	
	/// <summary>
	/// Начальная инициализация.
	/// </summary>
    private void Start()
    {
		ValidateRangeOfDelaysBetweenAppearancesOfBatchesOfGameObjectsSettings();

        Random.seed = Random.Range(0, Guid.NewGuid().GetHashCode());
        // The first wave waits a fixed delay. Every later wave waits a random delay picked in
        // RestartDelayBetweenBatchesOfGameObjects.
        currentDelayBetweenAppearancesOfBatchesOfGameObjects = firstDelayBeforeGameObjectsWillBeCreated;
    }

	/// <summary>
	/// Создает новую партию игровых объектов по истечении задержки currentDelayBetweenAppearancesOfBatchesOfGameObjects.
	/// </summary>
    private void Update()
    {	
        elapsedTime += Time.deltaTime;
		
		if (elapsedTime >= currentDelayBetweenAppearancesOfBatchesOfGameObjects)
		{
			// The next delay is chosen before the batch is created, so a batch that throws does
			// not stop the timer from restarting.
			RestartDelayBetweenBatchesOfGameObjects();
			
			CreateBatchOfGameObjects();
		}	
    }
	
	/// <summary>
	/// Выбирает новую задержку и обнуляет прошедшее время.
	/// </summary>
    private void RestartDelayBetweenBatchesOfGameObjects()
    {
        elapsedTime = 0;
        currentDelayBetweenAppearancesOfBatchesOfGameObjects = Random.Range(rangeOfDelaysBetweenAppearancesOfBatchesOfGameObjects.x,
		rangeOfDelaysBetweenAppearancesOfBatchesOfGameObjects.y);
    }		
	
	/// <summary>
	/// Создает партию новых игровых объектов.
	/// </summary>
	private void CreateBatchOfGameObjects()
    {
		ValidateRangeOfAmountsOfAdditionGameObjectsInBatchSettings();
		
		// Works on a copy, so removing picked entries for distinct batches leaves the configured
		// list untouched.
		List<AdditionGameObject> additionGameObjectsToChoseForBatch = additionGameObjects.ToList();
        // The integer Random.Range excludes its upper bound, hence the +1. For example, min 1 and
        // max 3 give 1, 2 or 3 objects.
        for (int i = 0, amount = Random.Range(minAmountOfAdditionGameObjectsInBatch,
		maxAmountOfAdditionGameObjectsInBatch + 1); i < amount; i++)
        {
            // An empty list would throw here. When objects must be different, the validation above
            // keeps the batch size within the list length.
            AdditionGameObject additionGameObject = additionGameObjectsToChoseForBatch[Random.Range
			(0, additionGameObjectsToChoseForBatch.Count)];
			
			// Each description is validated only when it is picked, so a misconfigured entry
			// throws only once it is chosen.
			additionGameObject.ValidateSettings();
			
			//Выбор и создание нового игрового объекта
			Directions direction = ChooseDirection(additionGameObject.objectCanBeOnLeftSide,
			additionGameObject.objectCanBeOnRightSide);
        	// E means the object appears on the left and moves east; W means it appears on the
        	// right and moves west.
        	bool objectShouldBeOnLeftSide = direction == Directions.E;
			
			GameObject addObj = Instantiate(additionGameObject.gameObjectPrefab) as GameObject;
			
			if (additionGameObject.parentGameObjectForCreatedInstance != null)
			{
				// The parent is set before placement, and placement works in world coordinates, so
				// the final position does not depend on the parent.
				addObj.transform.parent = additionGameObject.parentGameObjectForCreatedInstance.transform;
			}
			
			PlaceGameObject(addObj, objectShouldBeOnLeftSide, additionGameObject.rangeOfPositionsY);
			
			if (ShouldGameObjectBeFlipped(additionGameObject, objectShouldBeOnLeftSide))
			{
				GameObjectService.FlipGameObject(addObj, true, false, false);
				
				Quaternion rotation = addObj.transform.localRotation;
				
				// Negating the z component of the rotation mirrors the object's tilt to match the
				// flip along X.
				addObj.transform.localRotation = new Quaternion(rotation.x, rotation.y, rotation.z * -1.0f,
				rotation.w);
			}
			
			AddScriptForMovement(addObj, additionGameObject.rangeOfVelocitiesOfGameObject, direction);
			
			if (additionGameObjectsShouldBeDifferent)
			{	
				// Removes the picked description so that it cannot appear twice in the same batch.
				additionGameObjectsToChoseForBatch.Remove(additionGameObject);
			}
        } 
    }
	
	/// <summary>
	/// Выбирает случайным образом направление для создаваемого игрового объекта из допустимых: появление
	/// с левой стороны экрана соответствует движению на восток, с правой - на запад.
	/// </summary>
	/// <param name="objectCanBeOnLeftSide">Если true, то объект может находиться с левой стороны экрана.</param>
	/// <param name="objectCanBeOnRightSide">Если true, то объект может находиться с правой стороны экрана.</param>
	/// <returns>Выбранное направление перемещения игрового объекта.</returns>
	private Directions ChooseDirection(bool objectCanBeOnLeftSide, bool objectCanBeOnRightSide)
	{
		List<Directions> possibleDirections = new List<Directions>();
		
		if (objectCanBeOnLeftSide)
		{
			possibleDirections.Add(Directions.E);
		}
		
		if (objectCanBeOnRightSide)
		{
			possibleDirections.Add(Directions.W);
		}
		
		// ValidateSettings guarantees at least one allowed side, so the list is never empty here.
		return possibleDirections[Random.Range(0, possibleDirections.Count)];
	}
	
	/// <summary>
	/// Добавляет скрипт с перемещением игрового объекта с выбранной скоростью и направлением.
	/// </summary>
	/// <param name="gameObj">Создаваемый игровой объект, перемещение которого определяется данным
	/// скриптом.</param>
	/// <param name="rangeOfVelocitiesOfGameObjects">Диапазон возможных значений скоростей для
	/// постоянного перемещения игрового объекта.</param>
	/// <param name="direction">Направление, в котором будет осуществляться перемещение игрового объекта.</param>
	private void AddScriptForMovement(GameObject gameObj, Vector2 rangeOfVelocitiesOfGameObjects,
	Directions direction)
	{
		// Speeds must be non-negative, because the direction alone decides which way the object
		// travels.
		if (rangeOfVelocitiesOfGameObjects.x < 0 || rangeOfVelocitiesOfGameObjects.y < 0
		|| rangeOfVelocitiesOfGameObjects.x > rangeOfVelocitiesOfGameObjects.y)
		{
			throw new UnityException("Некорректно задан диапазон скоростей движущегося игрового объекта!");
		}
		
		permanent_movement_in_one_direction permanentMovement = gameObj.AddComponent
		<permanent_movement_in_one_direction>();
		
		// Only the x component of velocity is set. The float Random.Range includes both ends, and
		// a (0, 0) range gives a standing object.
		permanentMovement.velocity = new Vector2(Random.Range(rangeOfVelocitiesOfGameObjects.x,
		rangeOfVelocitiesOfGameObjects.y), 0);
		
		permanentMovement.direction = direction;
	}
	
	/// <summary>
	/// Проверяет, должен ли спрайт игрового объекта быть перевернут по оси x.
	/// </summary>
	/// <param name="additionGameObject">Описание игрового объекта, создаваемого на сцене.</param>
	/// <param name="objectShouldBeOnLeftSide">Если true, то объект появляется с левой стороны экрана.</param>
	/// <returns>Если true, то спрайт объекта должен быть повернут по оси x.</returns>
	private bool ShouldGameObjectBeFlipped(AdditionGameObject additionGameObject, bool objectShouldBeOnLeftSide)
	{
		return (additionGameObject.gameObjectShouldBeFlippedIfItIsOnLeftSide && objectShouldBeOnLeftSide)
		|| (additionGameObject.gameObjectShouldBeFlippedIfItIsOnRightSide && !objectShouldBeOnLeftSide);
	}
	
	/// <summary>
	/// Располагает игровой объект справа или слева по оси x за воспроизводимой областью с соответствующим
	/// диапазоном контрольных точек по координате y.
	/// </summary>
	/// <param name="gameObj">Позиционируемый игровой объект.</param>
	/// <param name="leftSide">Если true, то игровой объект будет размещен с левой стороны.</param>
	/// <param name="rangeOfPositionsY">Диапазон возможных значений по координате y для размещения
	/// позиционируемого игрового объекта.</param>
	private void PlaceGameObject(GameObject gameObj, bool leftSide, Vector2 rangeOfPositionsY)
	{
		// X is placed first. The Y step then replaces only the y coordinate.
		PlaceGameObjectOutOfCameraOnAxisX(gameObj, leftSide);
		PlaceGameObjectOnAxisY(gameObj, rangeOfPositionsY);
	}

	/// <summary>
	/// Размещает игровой объект справа или слева по оси x за воспроизводимой областью, бросает исключение,
	/// если отстутствует ссылка на позиционируемый игровой объект, или если у игрового объекта отсутствует
	/// компонент Renderer.
	/// </summary>
	/// <param name="gameObj">Позиционируемый игровой объект.</param>
	/// <param name="leftSide">Если true, то игровой объект будет размещен с левой стороны.</param>
	private void PlaceGameObjectOutOfCameraOnAxisX(GameObject gameObj, bool leftSide)
	{
		// A Renderer is needed because its bounds width decides how far the object is pushed off
		// screen.
		if (gameObj == null || gameObj.renderer == null)
		{
			throw new UnityException("Отсутствует позиционируемый игровой объект или у этого объекта"
			+ " отсутствует компонент SpriteRenderer!");
		}
		
		// The position is saved before screen placement, so the original y and z can be restored
		// afterwards.
		Vector3 positionOfGameObject = gameObj.transform.position;
		
		//Размещение игрового объекта у левого или правого края экрана
		GameObjectService.placeRelativelyToScreen(gameObj, (leftSide == true) ? new Vector2(0.0f, 0.0f)
		: new Vector2(1.0f, 1.0f));
		
		//Сдвиг игрового объекта за пределы экрана на ширину его границ: влево при размещении с левой стороны,
		//вправо - с правой; координаты y и z восстанавливаются исходными
		gameObj.transform.position = new Vector3((leftSide == true)	? gameObj.transform.position.x
		- gameObj.renderer.bounds.size.x : gameObj.transform.position.x + gameObj.renderer.bounds.size.x,
		positionOfGameObject.y, positionOfGameObject.z);
	}
	
	/// <summary>
	/// Размещает игровой объект на оси y сцены, бросает исключение, если не задана ссылка на позиционируемый
	/// игровой объект.
	/// </summary>
	/// <param name="gameObj">Позиционируемый игровой объект.</param>
	/// <param name="rangeOfPositionsY">Диапазон возможных значений по оси y для размещения позиционируемого
	/// игрового объекта.</param>
	private void PlaceGameObjectOnAxisY(GameObject gameObj, Vector2 rangeOfPositionsY)
	{
		if (gameObj == null)
		{
			throw new UnityException("Отсутствует позиционируемый игровой объект!");
		}
		
		// Both ends are inclusive. The default range (0, 0) always gives y = 0.
		gameObj.transform.position = new Vector3(gameObj.transform.position.x,
		Random.Range(rangeOfPositionsY.x, rangeOfPositionsY.y), gameObj.transform.position.z);
	}

	/// <summary>
	/// Проверяет корректность настроек свойств minAmountOfAdditionGameObjectsInBatch и
	/// maxAmountOfAdditionGameObjectsInBatch.
	/// </summary>
	private void ValidateRangeOfAmountsOfAdditionGameObjectsInBatchSettings()
	{
		// A minimum of zero is allowed, so a batch may be empty.
		if (minAmountOfAdditionGameObjectsInBatch < 0
		|| minAmountOfAdditionGameObjectsInBatch > maxAmountOfAdditionGameObjectsInBatch)
		{
			throw new UnityException("Недопустимое значение minAmountOfAdditionGameObjectsInBatch!");
		}

        // This limit applies only to distinct batches. With repeats allowed, one description can
        // fill any batch size.
        if (additionGameObjectsShouldBeDifferent && maxAmountOfAdditionGameObjectsInBatch > additionGameObjects.Count)
        {
            throw new UnityException("Недопустимое значение maxAmountOfAdditionGameObjectsInBatch!");
        }	
	}
	
	/// <summary>
	/// Проверяет корректность настроек свойства rangeOfDelaysBetweenAppearancesOfBatchesOfGameObjects.
	/// </summary>
	private void ValidateRangeOfDelaysBetweenAppearancesOfBatchesOfGameObjectsSettings()
	{
		// Negative delays are rejected. A (0, 0) range creates a batch every frame.
		if (rangeOfDelaysBetweenAppearancesOfBatchesOfGameObjects.x < 0
		|| rangeOfDelaysBetweenAppearancesOfBatchesOfGameObjects.y < 0
		|| rangeOfDelaysBetweenAppearancesOfBatchesOfGameObjects.x
		> rangeOfDelaysBetweenAppearancesOfBatchesOfGameObjects.y)
		{
			throw new UnityException("Некорректно задан диапазон задержек между появлениями"
			+ " партий движущихся игровых объектов!");
		}
	}
}
