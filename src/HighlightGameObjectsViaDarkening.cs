/*
 * Covers the screen with one darkening overlay that leaves chosen game objects visible through
 * transparent cutouts. Highlight instantiates the overlay prefab and places it at the camera's
 * top-left corner, offset in Z from the camera. It then gets a screen-sized texture with
 * transparent areas from GraphicService and shows it through the prefab's SpriteRenderer.
 * RemoveHighlight destroys the overlay and the sprite and texture made for it. The state is
 * static, so callers share at most one overlay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class HighlightGameObjectsViaDarkening {
	private const float OFFSET_Z_FOR_DARKENING_GAME_OBJECT = 0.5f;

	/// <summary>
	/// A non-null value marks the highlighted state; the texture and sprite below are runtime
	/// assets created for it and destroyed with it.
	/// </summary>
	private static GameObject darkeningGameObject;
	private static Texture2D darkeningTexture;
	private static Sprite darkeningSprite;

	public static bool AreGameObjectsHighlighted() {
		return darkeningGameObject != null;
	}

	public static void Highlight(List<GameObject> targetGameObjects, GameObject darkeningGameObjectPrefab, bool createTransparentAreasByBoundsOfGameObjects = false, int additionalSizeOfHighlightedAreas = 0) {
		// A second call while an overlay exists is ignored, even with other targets, so
		// RemoveHighlight must come first.
		if (AreGameObjectsHighlighted()) {
			return;
		}

		if (targetGameObjects == null || targetGameObjects.IndexOf(null) != -1 || darkeningGameObjectPrefab == null) {
			throw new UnityException("Один из параметров метода, подсвечивающего игровые объекты, некорректен!");
		}

		if (additionalSizeOfHighlightedAreas < 0) {
			throw new UnityException("Дополнительная область в пикселях вокруг игровых объектов, которая будет подсвечена, должна быть больше нуля!");
		}

		darkeningGameObject = UnityEngine.Object.Instantiate(darkeningGameObjectPrefab) as GameObject;
		PlaceDarkeningGameObject();
		SpriteRenderer sprite = darkeningGameObject.GetComponent<SpriteRenderer>();

		if (sprite == null) {
			throw new UnityException("У игрового объекта затемнения отсутствует компонент SpriteRenderer!");
		}

		Vector2 darkeningGameObjectPosition = darkeningGameObject.transform.position;
		Vector2 primaryCutoutObjectPosition = new Vector2(-darkeningGameObjectPosition.x, darkeningGameObjectPosition.y);

		// Bounds mode cuts out each target's bounds, the other mode cuts out by the targets'
		// transparency; both widen the areas by the extra pixel size.
		Texture2D tex = createTransparentAreasByBoundsOfGameObjects ? GraphicService.CreateScreenSizedTextureWithTransparentAreasByBoundsOfGameObjects(primaryCutoutObjectPosition, targetGameObjects, additionalSizeOfHighlightedAreas) : GraphicService.CreateScreenSizedTextureWithTransparentAreasByBoundsOfTransparencyOfGameObjects(primaryCutoutObjectPosition, targetGameObjects, additionalSizeOfHighlightedAreas);
		darkeningTexture = tex;
		// Pivot (0, 1) is the sprite's top-left corner, so the image hangs down and right from the
		// top-left position set by PlaceDarkeningGameObject.
		darkeningSprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0f, 1f));
		sprite.sprite = darkeningSprite;
	}

	public static void RemoveHighlight() {
		if (!AreGameObjectsHighlighted()) {
			return;
		}

		UnityEngine.Object.Destroy(darkeningGameObject);
		if (darkeningSprite != null) {
			UnityEngine.Object.Destroy(darkeningSprite);
			darkeningSprite = null;
		}
		if (darkeningTexture != null) {
			UnityEngine.Object.Destroy(darkeningTexture);
			darkeningTexture = null;
		}
		darkeningGameObject = null;
	}

	private static void PlaceDarkeningGameObject() {
		if (darkeningGameObject == null) {
			throw new UnityException("Игровой объект затемнения не создан!");
		}

		Bounds cameraBounds = camera_utils.getCameraBounds();
		float z = camera_utils.GetCameraPositionWithOffsetZ(OFFSET_Z_FOR_DARKENING_GAME_OBJECT).z;

		darkeningGameObject.transform.position = new Vector3(cameraBounds.min.x, cameraBounds.max.y, z);
	}
}
