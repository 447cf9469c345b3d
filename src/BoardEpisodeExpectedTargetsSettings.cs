using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Данный класс содержит выделенную часть настроек для доски с разлинованными клетками, начальной расстановкой и ожидаемыми целями
/// для размещения фигур.
/// </summary>
[System.Serializable]
public class BoardEpisodeExpectedTargetsSettings
{
	/// <summary>
	/// Опорный скрипт для расположения фигур на доске.
	/// </summary>
    public board_2D_service boardService;
	/// <summary>
	/// Используемый скрипт для вычисления размеров клетки и координат для размещения фигур.
	/// </summary>
	public board_2D_objects_service boardObjectsService;
	/// <summary>
	/// Скрипт для получения информации о выборе и перемещениях фигур на доске пользователем.
	/// </summary>
	public move_pieces_service movePiecesService;
	/// <summary>
	/// Ссылка на скрипт, использующийся для выполнения проверки на корректность перемещения шахматной фигуры.
	/// </summary>
	public chess_move_validator chessMoveValidator;
	/// <summary>
	/// Ссылка на счетчик совершённых перемещений фигур на игровой доске.
	/// </summary>
	public piece_movements_counter pieceMovementsCounter;
	/// <summary>
	/// Ссылка на ассет счетчика для вывода максимального числа оставшихся перемещений фигур на шахматной доске.
	/// </summary>
	public TextMesh expectedMovesPresenter;
	/// <summary>
	/// Ссылка на скрипт, отвечающий за начальную расстановку фигур.
	/// </summary>
	public board_2D_setup_script boardSetupScript;
	/// <summary>
	/// Максимальное число перемещений фигур на доске, которые может выполнить пользователь.
	/// </summary>
	public int maxMovements;
	/// <summary>
	/// Информация о дополнительных игровых объектаx, размещаемых при создании шахматной доски.
	/// </summary>
	public List<AdditionGameObjectInfo> additionalGameObjectsOnBoard;
	/// <summary>
	/// Ссылка на скрипт, отвечающий за воспроизведение звука.
	/// </summary>
	public visual_manager visualManager;
	/// <summary>
	/// Строковый идентификатор звука, воспроизводимого, если пользователь совершил ход фигурой, нарушающей правила перемещений.
	/// Перемещения фигур проверяются на соответствие правилам игры "На страже правил", если используется для шахмат.
	/// </summary>
	public string failedMovementSoundID = string.Empty;
	/// <summary>
	/// Строковый идентификатор звука, воспроизводимого, если пользователь выбрал неверную фигуру для перемещения, которая не может
	/// двигаться туда, куда пользователь попытался переместить её.
	/// </summary>
	public string failedSelectionSoundID = string.Empty;
	/// <summary>
	/// Строковый идентификатор звука, воспроизводимого, если пользователь попытался выполнить больше перемещений фигур чем разрешено.
	/// </summary>
	public string exceededMovementsSoundID = string.Empty;
	/// <summary>
	/// Строковый идентификатор звука, воспроизводимого, если пользователь попытался переместить фигуру на занятую клетку, где находится препятствие или другая фигура,
    /// в случае перемещений шахматных фигур означающий англ. blocked route. 
	/// </summary>
	public string collisionWithObstacleSoundID = string.Empty;
}
