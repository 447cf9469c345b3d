using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public static class GraphicService
{
	private static void __I_AM_IOS_LINQ_HACK_FUNC()
	{
		var list = new List<int>();
	}

	public static Color[,] GetPixelsFromTexture(Texture2D texture)
	{
		if (texture == null) {
			throw new UnityException("Не указана текстура, из которой необходимо получить пиксели!");
		}

		// Тут игрем с массивом пикселей текстуры, который получаем и ставим его как одномерный, после чего разворачиываем и записываем в двумерный, 
		// так как мы обрабатываем матрицу, сильно с одномерный массив и сложнее.			
		var res = AdditionalMethodsForCollections.CreateTwoDimensionalArrayFromOneDimensionalArray(
			AdditionalMethodsForCollections.ReverseCollectionByFixedRangesOfElements(
				texture.GetPixels(0, 0, texture.width, texture.height), 
				texture.width
				).ToArray(), 
				texture.width
			);
	
		return res;
	}
	
	public static void SetPixelsOnTexture(Color[,] pixels, Texture2D texture)
	{
		// The first dimension is width (x) and the second is height (y).
		if (pixels.GetLength(0) != texture.width || pixels.GetLength(1) != texture.height) {
			throw new UnityException("Размер двумерного массива пикселей не соответствует размеру текстуры!");
		}
		
		Color[] tmpTexturePixels = AdditionalMethodsForCollections.CreateOneDimensionalArrayFromTwoDimensionalArray(pixels);
		
		// Undoes the top-down flip from GetPixelsFromTexture before writing back, so reading and
		// writing round-trip.
		tmpTexturePixels = AdditionalMethodsForCollections.ReverseCollectionByFixedRangesOfElements(tmpTexturePixels, texture.width).ToArray();
		
		texture.SetPixels(tmpTexturePixels);
		// Apply uploads the changed pixels; without it, nothing changes on the GPU.
		texture.Apply();			
	}
	
	// Создание текстуры во весь экран камеры с учётом Unit per pixels == 100
	public static Texture2D CreateScreenSizedTexture()
	{
		var cameraBounds = camera_utils.getCameraBounds().size;
		
		// 100 pixels per world unit. Example: a camera view 19.2×10.8 gives 1920×1080. CeilToInt
		// rounds up partial pixels.
		return new Texture2D(Mathf.CeilToInt(cameraBounds.x * Consts.PIX_TO_UNITS), Mathf.CeilToInt(cameraBounds.y * Consts.PIX_TO_UNITS));
	}
	
	// Создание пустых областей на пустой текстуре (области, вырезанные на ней (Unit per pixels == 100))
	public static Texture2D CutTransparentAreasFromTexture(Texture2D texture, List<Rectangle<int>> areas)
	{
		if (texture == null) {
			throw new UnityException("Отсутствует текстура, из которой должны быть 'вырезаны' указанные области!");
		}
		if (areas == null) {
			throw new UnityException("Отсутствует коллекция с данными по областям, которые должны быть 'вырезаны' из текстуры!");
		}

		Color[,] textureColors = GetPixelsFromTexture(texture);
		
		foreach (var area in areas) {
  			// Rectangles may extend past the texture; only the part inside is touched, and an
  			// empty or negative size does nothing.
  			for (int y = area.y; y < area.y + area.height; ++y) {
   				for (int x = area.x; x < area.x + area.width; ++x) {
					if (x >= 0 && x < textureColors.GetLength(0) && y >= 0 && y < textureColors.GetLength(1)) {
						// Only alpha is cleared, and overlapping areas are harmless.
						textureColors[x, y] = new Color(textureColors[x, y].r, textureColors[x, y].g, textureColors[x, y].b, 0.0f);
					}
    			}
   			}
   		}
		
		// The result is a new texture, and the input is left unchanged.
		var transparentAndCutedTexture = new Texture2D(texture.width, texture.height);
		SetPixelsOnTexture(textureColors, transparentAndCutedTexture);
		
 		return transparentAndCutedTexture;
	}
	
	//Создание текстуры-маски на экран просмотра игровой камеры в Unity3D с Unit per pixels == 100
	// (!Созданную текстуру ещё можно наложить на основную, что альтернативно указывает на то, что текстуру(может быть и спрайт) можно изменить уже во время игры!)
	public static Texture2D CreateScreenSizedTextureWithTransparentAreasByBoundsOfGameObjects(Vector2 textureOffsets, List<GameObject> targetGameObjects, int additionalSizeOfTransparentAreas = 0)
	{
		if (targetGameObjects == null) {
			throw new UnityException("Отсутствует коллекция игровых объектов, по границам (bounds) которых в текстуре будут 'вырезаться' прозрачные области");
		}
		
		if (additionalSizeOfTransparentAreas < 0) {
			// Zero is accepted; only negatives are rejected.
			throw new UnityException("Дополнительная область в пикселях вокруг игровых объектов, которая будет 'вырезана', должна быть больше нуля!");
		}
		
		Texture2D transparentTargetTexture = CreateScreenSizedTexture();
		
		var transparentRectangles = new List<Rectangle<int>>();
		
		foreach (var targetGameObject in targetGameObjects) {
			if (targetGameObject == null) {
				continue;
			}
			
			// Size comes from the object's own renderer, while the corner comes from the whole
			// hierarchy. With children these can differ.
			var objectBounds = targetGameObject.renderer.bounds;
			
			// Указываем верхнюю левую точку игрового объекта
			var gameObjectTopLeftpoint = GameObjectService.CalculatePointOfGameObject(targetGameObject, Sides.TopLeft);
			
			transparentRectangles.Add(
				new Rectangle<int>(
					Mathf.CeilToInt((gameObjectTopLeftpoint.x + (textureOffsets.x)) * Consts.PIX_TO_UNITS) - additionalSizeOfTransparentAreas,
					Mathf.CeilToInt((-gameObjectTopLeftpoint.y + (textureOffsets.y)) * Consts.PIX_TO_UNITS) - additionalSizeOfTransparentAreas,
					Mathf.CeilToInt(objectBounds.size.x * Consts.PIX_TO_UNITS) + additionalSizeOfTransparentAreas * 2,
					Mathf.CeilToInt(objectBounds.size.y * Consts.PIX_TO_UNITS) + additionalSizeOfTransparentAreas * 2
				)
			);
		}
		
		var cutTexture = CutTransparentAreasFromTexture(transparentTargetTexture, transparentRectangles);
		UnityEngine.Object.Destroy(transparentTargetTexture);
		
		return cutTexture;
	}
	
	//Создание текстуры-маски на экран просмотра игровой камеры в Unity3D с Unit per pixels == 100
	// (!Созданную текстуру ещё можно наложить на основную, что альтернативно указывает на то, что текстуру(может быть и спрайт) можно изменить уже во время игры!)
	// На созданной текстуре будут находиться области, вырезанные по непрозрачным пикселям спрайтов игровых объектов
	// (которые передаются коллекцией в качестве второго параметра этому методу)!
	public static Texture2D CreateScreenSizedTextureWithTransparentAreasByBoundsOfTransparencyOfGameObjects(Vector2 textureOffsets, List<GameObject> targetGameObjects, int additionalSizeOfTransparentAreas = 0)
	{
		if (targetGameObjects == null) {
			throw new UnityException("Отсутствует коллекция игровых объектов, по границам прозрачности которых в текстуре будут 'вырезаться' прозрачные области");
		}
		
		if (additionalSizeOfTransparentAreas < 0) {
			throw new UnityException("Дополнительная область в пикселях вокруг игровых объектов, которая будет 'вырезана', должна быть больше нуля!");
		}
		
		var transparentTargetTexture = CreateScreenSizedTexture();
		Color[,] textureColors = GraphicService.GetPixelsFromTexture(transparentTargetTexture);
		
		foreach (var targetGameObject in targetGameObjects) {
			if (targetGameObject == null) {
				continue;
			}
			
			// Pixels come from the whole sprite texture at one pixel per texel, so the sprite's
			// own scale and atlas placement are not applied.
			var transparentObjectTexture = targetGameObject.GetComponent<SpriteRenderer>().sprite.texture;
			Color[,] objectTextureColors = GraphicService.GetPixelsFromTexture(transparentObjectTexture);
			
			// Указываем верхнюю левую точку игрового объекта
			var gameObjectTopLeftpoint = GameObjectService.CalculatePointOfGameObject(targetGameObject, Sides.TopLeft);
			
			var objectTopLeftIntPoint = new Rectangle<int>(
					Mathf.CeilToInt((gameObjectTopLeftpoint.x + (textureOffsets.x)) * Consts.PIX_TO_UNITS),
					Mathf.CeilToInt((-gameObjectTopLeftpoint.y + (textureOffsets.y)) * Consts.PIX_TO_UNITS),
					transparentObjectTexture.width,
					transparentObjectTexture.height
			);
			
			// These indexes walk the sprite texture in step with the destination rectangle and
			// reset per row. They advance even when the pixel is outside the screen texture.
			int objectTextureColorsIndexOfHorizontal = 0;
			int objectTextureColorsIndexOfVertical = 0;
  			for (int y = objectTopLeftIntPoint.y; y < objectTopLeftIntPoint.y + objectTopLeftIntPoint.height; ++y) {
   				for (int x = objectTopLeftIntPoint.x; x < objectTopLeftIntPoint.x + objectTopLeftIntPoint.width; ++x) {
					if (x >= 0 && x < textureColors.GetLength(0) && y >= 0 && y < textureColors.GetLength(1)
						//вырезаем только то, что должны в пикселях
						&& objectTextureColors[objectTextureColorsIndexOfHorizontal, objectTextureColorsIndexOfVertical].a != 0.0f) {
						textureColors[x, y] = new Color(textureColors[x, y].r, textureColors[x, y].g, textureColors[x, y].b, 0.0f);
					}
					
					++objectTextureColorsIndexOfHorizontal;
    			}
				
				objectTextureColorsIndexOfHorizontal = 0;
				++objectTextureColorsIndexOfVertical;
   			}
		}
		
		GraphicService.SetPixelsOnTexture(textureColors, transparentTargetTexture);
		
		return transparentTargetTexture;
	}
}
