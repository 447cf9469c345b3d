using UnityEngine;

/// <summary>
/// Интерфейс для программного запуска комиксов,
///  использующий компонент комиксов на основе данных, представленных в префабе комиксов.
/// </summary>
public class comics_player
{
    private comics comicsComponent;

    /// <summary>
    /// Создание экземпляра плеера комиксов.
    /// ВНИМАНИЕ!!! Если переданный VisualManager равен null, то главная камера по-прежнему будет позиционироваться по центру первого видимого изображения в комиксе,
    ///  что следует учитывать разработчикам (советуем сначала проверить это на тестовой сцене).
    /// </summary>
    /// <param name="comicsPrefab"></param>
    /// <param name="visualManager"></param>
    public comics_player(GameObject comicsPrefab, visual_manager visualManager)
    {
        // The instance is activated here, but page flow starts only when play enables the
        // component.
        GameObject comicsGameObject = Object.Instantiate(comicsPrefab) as GameObject;
        comicsGameObject.SetActive(true);
        comicsComponent = comicsGameObject.GetComponent<comics>();
        comicsComponent.visualManager = visualManager;
        // Scales the prefab by the ratio of the actual size to the FullHD size. E.g. size 6.0
        // against 5.4 scales by about 1.11.
        comicsGameObject.transform.localScale = comicsGameObject.transform.localScale * Camera.main.orthographicSize / camera_utils.getCameraOrthographicSizeByWidth(19.2f);
    }

    /// <summary>
    /// Запуск комиксов.
    /// </summary>
    public void play()
    {
        comicsComponent.enabled = true;
    }

    /// <summary>
    /// Запущены ли комиксы?
    /// </summary>
    /// <returns></returns>
    public bool playing()
    {
        return comicsComponent.enabled && !comicsComponent.IsComicsFinished();
    }

    /// <summary>
    /// Завершены ли комиксы?
    /// Если завершены — игровой объект комиксов уничтожается!
    /// </summary>
    /// <returns></returns>
    public bool finished()
    {
        // A destroyed component compares false under Unity's null check, so a comic that is
        // already gone reports finished.
        if (comicsComponent)
        {
            if (comicsComponent.IsComicsFinished())
            {
                // Destroying the object runs comics.OnDestroy, which does the deferred cleanup for
                // a kept last page.
                Object.Destroy(comicsComponent.gameObject);
                return true;
            }
            return false;
        }
        else
        {
            return true;
        }
    }
}
