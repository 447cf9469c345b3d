using UnityEngine;

/// <summary>
/// Эпизод ставит на паузу текущие активности до тех пор пока воспроизводится комикс.
/// </summary>
public class comics_episode : AbstractEpisode
{
    /// <summary>
    /// Префаб комикса. Создается специально для этого эпизода.
    /// </summary>
    [SerializeField] GameObject comicsPrefab;

    /// <summary>
    /// Объект визуального менеджера отвечающего за воспороизведение звука и показ кадров comics.
    /// </summary>
    [SerializeField] visual_manager visualManager;

    /// <summary>
    /// Родитель созданного игрового объекта по префабу комикса. Поскольку созданный комикс должен быть дочерним
    /// относительно этого игрового объекта, а не тот, на котором висит данный эпизод. Если ссылка не заполнена, то
    /// в качестве родительского объекта выступит тот игровой объект, на котором висит данный эпизод.
    /// </summary>
    [SerializeField] GameObject parentGameObjectForCreatedComics;

    /// <summary>
    /// Скрипт комикса созданного игрового объекта.
    /// </summary>
    comics comicsScript;
    
    /// <summary>
    /// Запоминаем скрипт комикса созданного игрового объекта. И указываем ему визуальный менеджер.
    /// </summary>
    void Start()
    {
        if (comicsPrefab == null) { throw new UnityException("Отсутствует prefab комикса!"); }
        // Instantiate places the copy at the scene root; it is reparented below only when a parent
        // is set, so with no parent it stays at the root rather than under this object.
        comicsScript = (Instantiate(comicsPrefab) as GameObject).GetComponent<comics>();
        if (comicsScript == null) { throw new UnityException("Отсутствует ссылка на скрипт comics созданного игрового объекта комикса!"); }
        // The prefab may be saved inactive, so the copy is switched on explicitly before use.
        comicsScript.gameObject.SetActive(true);
        comicsScript.visualManager = visualManager;
        if (parentGameObjectForCreatedComics != null)
        {
            TransformService.MoveGameObjectIntoAnotherAsChildPlusParentOffset(comicsScript.gameObject, parentGameObjectForCreatedComics);
        }
    }

    /// <summary>
    /// Завершияем прокручиывание комикса как только все его страницы отображены.
    /// </summary>
    void Update()
    {
        // Throwing every frame keeps the failure visible if the comic object is destroyed from
        // outside while the episode is still enabled.
        if (comicsScript == null) { throw new UnityException("Отсутствует ссылка на скрипт comics созданного игрового объекта комикса!"); }
        if (comicsScript.IsComicsFinished())
        {
            // When the last page must stay on screen the comic object is left alive, and it is
            // never destroyed by this episode afterwards.
            if (!comicsScript.showLastPageAfterFinish)
            {
                Destroy(comicsScript.gameObject);
            }
            // FinishEpisode runs every frame for as long as the comic reports finished and this
            // component stays enabled.
            FinishEpisode();
        }
    }
}
