using UnityEngine;
using System.Collections.Generic;

// Класс, отвечающий за эпизод добавления игровых объектов на доску с указанной позиции
public class addition_of_game_objects_on_board_episode : AbstractEpisode {
    // Сервис, управляющий доской
    [SerializeField]
    private board_2D_objects_service boardObjectsService;
    // Добавляемые на доску игровые объекты
    [SerializeField]
    private List<AdditionGameObjectInfo> additionGameObjects;

    // Добавляем игровые объекты с определённых позиций
    private void Start()
    {
        // Валидируем настройки скрипта
        ValidateScriptSettings();

        // Добавить определённые игровые объекты на доску в определённую позицию
        foreach (var additionGameObject in additionGameObjects)
        {
            // Each entry is a new copy of the prefab, so the same prefab can be listed more than
            // once.
            boardObjectsService.AddGameObjectOnSquare(Instantiate(additionGameObject.additionGameObject) as GameObject, additionGameObject.position, additionGameObject.parentGameObject);
        }
        FinishEpisode();
    }

    // Проверка - заполнены ли обязательные параметры скрипта
    private void ValidateScriptSettings()
    {

        if (boardObjectsService == null) throw new UnityException("Отсутствует ссылка на скрипт, управляющий игровыми объектами на доске!");

        if (additionGameObjects == null) throw new UnityException("Отсутствует коллекция классов с информацией по добавляемым на доску игровым объектам!");

        foreach (var additionGameObject in additionGameObjects)
        {
            if (additionGameObject.additionGameObject == null) throw new UnityException("Отсутствует ссылка на один из добавляемых игровых объектов!");

            // Валидируем переданную позицию в нотации
            if (!BoardCoordinatesConverter.ValidatePositionInChessNotation(additionGameObject.position)) throw new UnityException("Одна из позиций в шахматной нотации указана некорректно!");
        }
    }

}
