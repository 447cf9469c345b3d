using System;
using UnityEngine;

/// <summary>
/// Helpers that create digit and glow objects from prefabs.
/// </summary>
public class GraphicObjectFactory
{
	public GraphicObjectFactory() {}

	// Этот метод возвращает уже готовый к использования графический объект (гейм-объект),
	// в котором для успешного использования данного метода необходимо подготовить два параметра
	// (см. стандартный шаблон, который я создавал для этого метода): значение типа integer,
	// которое является представлением одной цифры (должны быть только цифры от 0 до 9),
	// из которой нужно получить графический объект; и массив гейм-объектов, в котором можно
	// через его индекс получить графический объект через параметр prefabOfDigit, который
	// является представлением некоторого шаблонного графического объекта, отображающего цифру
	public static GameObject createDigitObjectFromOneDigitIntegerNumber(int oneDigitIntegerNumber, GameObject[] prefabsOfDigits)
	{
		// Only single digits 0 to 9 are allowed, because the value is used directly as the prefab
		// index.
		if (oneDigitIntegerNumber < 0 || oneDigitIntegerNumber > 9)
			throw new Exception("Параметр 'oneDigitIntegerNumber' должен быть положительным " +
				"числом, состоящим из одной цифры!");

		// Exactly ten prefabs are required, where index n shows digit n; for example, the value 7
		// instantiates prefabsOfDigits[7].
		if (prefabsOfDigits.Length != 10)
			throw new Exception("Параметр-массив 'prefabsOfDigits' должен содержать ровно " +
				"10 элементов, представляющих 10 цифр, начинающихся с нуля!");

		GameObject digit =
			UnityEngine.Object.Instantiate(prefabsOfDigits[oneDigitIntegerNumber]) as GameObject;

		return digit;
	}

	// Данный метод нужен для создания (копирования) шаблонного гейм-объекта-свечения (plane) для того,
	// чтобы использовать это свечение для какого-либо другого гейм-объекта, в результате у этого объекта
	// будет вроде как свечение под ним; метод создавался исходя из того, что свечение создавалось спереди
	// объекта, на который нужно навесить свечение;
	// метод принимает три параметра: 1) шаблон самого свечения, 2) объект, на который нужно навесить свечение,
	// 3) этот параметр 'alignmentOfObject', который отвечает за выравнивание шаблонного гейм-объекта-свечения
	// относительно объекта (objectThatShouldBeLit), на который нужно установить свечение, по умолчанию можно 
	// не указывать
	public static GameObject createGlowForObject(GameObject prefabOfGlow,
		GameObject objectThatShouldBeLit,
		SpriteAlignment alignmentOfObject = SpriteAlignment.TopLeft)
	{
		// Only Center and TopLeft are handled; any other alignment is rejected before any object
		// is created.
		if (alignmentOfObject != SpriteAlignment.Center &&
			alignmentOfObject != SpriteAlignment.TopLeft)
		{
			throw new Exception("Входной параметр 'alignmentOfObject' имеет недопустимое значение: '" +
				alignmentOfObject + "'!");
		}

		// These bounds cover the whole object including its children, and they set both the glow's
		// scale and, for TopLeft, its position.
		Bounds objectRendererBounds = 
			GameObjectService.fetchRendererBoundsOfObjectOrAggregate(objectThatShouldBeLit);

		Vector3 positionOfEffect;
		Vector3 objectPosition = objectThatShouldBeLit.transform.position;

		// With Center the glow sits at the transform's position. With TopLeft it sits at the
		// bounds' center, which differs when the pivot is not centered.
		if (alignmentOfObject == SpriteAlignment.Center)
			positionOfEffect = objectPosition;
		else
		// границы вычисляются по всей структуре из под-гейм-объектов переданного гейм-объекта
		// (через fetchRendererBoundsOfObjectOrAggregate), поэтому свечение корректно
		// выравнивается и для объектов, состоящих из нескольких вложенных гейм-объектов
			positionOfEffect = objectRendererBounds.center;
		
		// создание объекта - копии данного шаблонного объекта
		GameObject effect = UnityEngine.Object.Instantiate(
			prefabOfGlow,
			positionOfEffect,
			objectThatShouldBeLit.transform.rotation
		)
			as GameObject;

		// настройка масштаба копии объекта с учётом размеров объекта, на который нужно надеть свечение
		effect.transform.localScale = objectRendererBounds.size;

		// The caller owns the new glow; it is not parented to the lit object, so it does not
		// follow that object when it moves.
		return effect;
	}
}
