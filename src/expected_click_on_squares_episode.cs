using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Эпизод, ожидающий нажатия левой кнопки мыши над указанными квадратами доски
public class expected_click_on_squares_episode : AbstractEpisode {

    // Ссылки
    // Скрипт, позволяющий ожидать нажатия левой кнопки мыши над указанными квадратами доски
    [SerializeField]
    private expected_click_on_board_squares_script expectedClickScript;

    // ЗАДАНИЕ
    // Квадраты, которые ожидают нажатия в определённый квадрат доски
    [SerializeField]
    private List<string> squaresExpectingClick;
    // Описание игрового задания - что требуется сделать игроку
    [SerializeField]
    private string description;

    // Визуальный менеджер, для проигрывания звуковых файлов
    [SerializeField]
    private visual_manager visualManager;

    // Визуальная подсказка
    [SerializeField]
    private AbstractHint hint;

    // Валидация входных параметров, затем ожидание нажатий - когда ни один квадрат больше не ожидает нажатия, эпизод закончен
    IEnumerator Start()
    {
        // This throws on missing references, which aborts the coroutine before any squares are
        // registered.
        ValidateInputParametersToThisScript();

        // Метод добавления клеток, которые ожидают нажатия
        expectedClickScript.AddSquaresExpectingClick(squaresExpectingClick);

		// Визуальная подсказка
		if(hint)
			hint_system.SetHints(new []{hint});

        // Пока есть квадрат, который ожидает нажатия левой кнопки мыши
        while (expectedClickScript.IsAnySquareExpectingClick())
        {
            // Если в этом кадре была нажата левая кнопка мыши
            if (Input.GetMouseButtonDown(0))
            {
                // Находится ли на квадрате доски позиция указателя мыши (при их совпадении нажатие на квадрат доски сработало!)
                board_2D_square pressedSquare = InputUtils.GetPressedComponent<board_2D_square>();
                if (pressedSquare != null)
                {
                    // Проиграть по очереди звук повторной попытки и описание задания
                    yield return StartCoroutine(Coroutines.PlaySound("try_again", visualManager));
                    yield return StartCoroutine(Coroutines.PlaySound(description, visualManager));
                }
            }
            // Waiting one frame is required, or the loop would spin without yielding and freeze
            // the game.
            yield return null;
        }

        if(hint)
			hint_system.ClearHints();
        FinishEpisode(); // Гасим эпизод
    }

    // Валидация входных параметров
    void ValidateInputParametersToThisScript()
    {
        if (expectedClickScript == null) throw new UnityException("Отсутствует ссылка на скрипт, позволяющий ожидать нажатия левой кнопки мыши над квадратами доски!");
        if (squaresExpectingClick == null) throw new UnityException("Список позиций квадратов доски в шахматной нотации, которые ожидают нажатия левой кнопки мыши над ними (squaresExpectingClick), равен null!");
    }
}
