using UnityEngine;
using System;

public class camera_utils
{
    /// <summary>
    /// Рассчитывает orthographicSize (по сути, половину высоты камеры в мировых координатах) для камеры главной сцены,
    ///  чтобы по ширине игровой мир помещался целиком при масштабе камеры 1 (100 пикселей = 1 юнит).
    /// ВНИМАНИЕ!!! Это узкоспециализированный метод, который работает только для камер с ортогональной проекцией.
    /// ВНИМАНИЕ!!! Для корректной работы camera fit height у камеры должно быть выбрано WIDTH!
    /// </summary>
    /// <param name="worldBiggestWidth"> Ширина игрового мира в юнитах.</param>
    /// <returns></returns>
    public static float getCameraOrthographicSizeByWidth(float worldBiggestWidth)
    {
        float worldHeight = Screen.height;
        float worldWidth = Screen.width;
        // Worked example: on a 1920×1080 screen with a world 19.2 units wide, 1080 * 19.2 / (2 *
        // 1920) = 5.4, so the view is 10.8 units high and 19.2 wide. A Screen.width of 0 divides
        // by zero and gives infinity.
        float requiredCameraOrthographicSize = worldHeight * worldBiggestWidth / (2 * worldWidth);
        return requiredCameraOrthographicSize;
    }

    /// <summary>
    /// Рассчитывает orthographicSize (по сути, половину высоты камеры в мировых координатах) для камеры главной сцены,
    ///  чтобы по ширине игровой мир помещался целиком при масштабе камеры 1 (100 пикселей = 1 юнит).
    /// ВНИМАНИЕ!!! Это узкоспециализированный метод, который работает только для камер с ортогональной проекцией.
    /// НАСТОЯТЕЛЬНО ПРОСИМ: Пользуйтесь именно этим методом для расчета размера FullHD-камеры,
    ///  чтобы его легко было переделать для других соотношений сторон в будущем!
    /// ВНИМАНИЕ!!! Для корректной работы camera fit height у камеры должно быть выбрано WIDTH!
    /// </summary>
    /// <returns></returns>
    public static float calculateCameraOrthographicSizeByWidthForFullHD()
    {
        // 19.2 units is 1920 pixels at 100 pixels per unit.
        float requiredCameraOrthographicSize = getCameraOrthographicSizeByWidth(19.2f);
        return requiredCameraOrthographicSize;
    }

    /// <summary>
    /// Рассчитывает orthographicSize (по сути, половину высоты камеры в мировых координатах) для камеры главной сцены,
    ///  чтобы по высоте игровой мир помещался целиком при масштабе камеры 1 (100 пикселей = 1 юнит).
    /// ВНИМАНИЕ!!! Это узкоспециализированный метод, который работает только для камер с ортогональной проекцией.
    /// ВНИМАНИЕ!!! Для корректной работы camera fit height у камеры должно быть выбрано HEIGHT!
    /// </summary>
    /// <param name="worldBiggestHeight"> Высота игрового мира в юнитах.</param>
    /// <returns></returns>
    public static float getCameraOrthographicSizeByHeight(float worldBiggestHeight)
    {
        // orthographicSize is half the view height, so a world 10.8 units high needs a size of
        // 5.4.
        return worldBiggestHeight * 0.5f;
    }

    /// <summary>
    /// Получить ширину камеры в мировых координатах.
    /// </summary>
    /// <returns></returns>
    public static float getCameraWidth()
    {
        // This is the inverse of getCameraOrthographicSizeByWidth. Full height (2 * size) times
        // the screen aspect gives the width, e.g. size 5.4 at 1920×1080 gives 19.2.
        return Screen.width * 2 * Camera.main.orthographicSize / Screen.height;
    }

    /// <summary>
    /// Получить габариты камеры в мировых координатах.
    /// </summary>
    /// <returns></returns>
    public static Bounds getCameraBounds()
    {
        // The z centre and depth come from the clip plane distances alone and are not offset by
        // the camera's z. Only x and y follow the camera position.
        return new Bounds(new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y,
                                        (Camera.main.farClipPlane + Camera.main.nearClipPlane) * 0.5f),
                           new Vector3(getCameraWidth(), Camera.main.orthographicSize * 2, Camera.main.farClipPlane - Camera.main.nearClipPlane)
        );
    }

    /// <summary>
    /// Отцентровать камеру на указанном игровом объекте по абсциссе и ординате.
    ///  Значение координаты Z главной камеры при этом останется прежним!
    /// </summary>
    /// <param name="target"> Игровой объект, по которому нужно отцентровать камеру. </param>
    /// <param name="rendererShouldBeUsed"> Использовать компонент renderer для вычисления центра? </param>
    public static void centerCamera(GameObject target, bool rendererShouldBeUsed = true)
    {
        Transform cameraTransform = Camera.main.transform;
        // With the renderer, the camera centres on the visual bounds, which differ from the pivot
        // when the sprite pivot is not centred. The target then needs a renderer.
        Vector2 centerPosition = rendererShouldBeUsed ? (Vector2) target.transform.renderer.bounds.center : (Vector2) target.transform.position;
        Vector3 newCameraPosition = new Vector3(centerPosition.x, centerPosition.y, cameraTransform.position.z);
        cameraTransform.position = newCameraPosition;
    }

    /// <summary>
    /// Поместить главную камеру таким образом,
    ///  чтобы низ её поля зрения совпал с нижней границей указанного игрового объекта.
    /// </summary>
    /// <param name="target"></param>
    public static void positionMainCameraAtBottomOfObjectSupplied(GameObject target)
    {
        Transform cameraTransform = Camera.main.transform;
        // The object's bottom is taken as its pivot y minus half its renderer height, which
        // assumes the pivot sits at the vertical centre of the bounds. Adding orthographicSize
        // raises the camera centre so the lower view edge lands on that bottom.
        float yCoordinateOfCenterOfMainCamera = target.transform.position.y - target.transform.renderer.bounds.size.y*0.5f + Camera.main.orthographicSize;
        Vector3 newCameraPosition = new Vector3(cameraTransform.position.x, yCoordinateOfCenterOfMainCamera, cameraTransform.position.z);
        cameraTransform.position = newCameraPosition;
    }

    /// <summary>
    /// Рассчитывает абсциссу точки, локализованной немного в стороне от границы главной камеры.
    /// </summary>
    /// <param name="fromLeft"> С какой стороны определить точку: слева или справа? </param>
    /// <param name="distanceAsQuotientOfWidthOfCamera"> Дистанция от границы камеры как часть ширины камеры.
    ///  Предполагаются значения >= 0, где 0 означает стандартное положение (в границах камеры).</param>
    /// <returns></returns>
    public static float calculateXCoordinateOutsideMainCamera(bool fromLeft, float distanceAsQuotientOfWidthOfCamera)
    {
        // Negative distances would place the point inside the view, so they are rejected.
        if (distanceAsQuotientOfWidthOfCamera < 0)
        {
            throw new Exception("Второй параметр должен быть >= 0!");
        }
        int sign = fromLeft ? -1 : 1;
        float calculatedX =
            Camera.main.transform.position.x + (sign * getCameraWidth() * (0.5f + distanceAsQuotientOfWidthOfCamera));
        return calculatedX;
    }

    /// <summary>
    /// Рассчитывает ординату точки, локализованной случайным образом в пределах высоты камеры.
    /// </summary>
    /// <param name="partOfHeightOfCameraToPlaceYWithin"> Коэффициент (от 0 до 1), показывающий часть высоты камеры,
    ///  в границах которой будет рассчитана ордината точки. Значение по умолчанию — 1. </param>
    /// <returns></returns>
    public static float calculateRandomYCoordinateInsideMainCamera(float partOfHeightOfCameraToPlaceYWithin = 1)
    {
        if (partOfHeightOfCameraToPlaceYWithin <= 0 || partOfHeightOfCameraToPlaceYWithin > 1)
        {
            throw new Exception("Первый параметр должен быть > 0 и <= 1!");
        }
        float calculatedY = Camera.main.transform.position.y + 
            Camera.main.orthographicSize * 2 * partOfHeightOfCameraToPlaceYWithin * (UnityEngine.Random.value - 0.5f);
        return calculatedY;
    }

    /// <summary>
    /// Возвращает позицию относительно камеры, смещённую на дистанцию от камеры по оси Z.
    /// </summary>
    /// <param name="offsetZ"></param>
    /// <returns></returns>
    public static Vector3 GetCameraPositionWithOffsetZ(float offsetZ)
    {
        return new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y,
            Camera.main.transform.position.z + Camera.main.nearClipPlane + offsetZ);
    }
}
