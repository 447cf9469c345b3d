/*
 * Lets the player move chess pieces until a target number of moves is made, and shows the moves
 * left on a TextMesh counter. Start checks the references, subscribes to invalid-move events and
 * enables the move service, the validator and the counter. Update polls the counter each frame;
 * once the target is reached, it unsubscribes, disables those three scripts and finishes the
 * episode.
 */
using UnityEngine;

public class chess_piece_movements_with_counter_episode : AbstractEpisode {
	
	public move_pieces_service movePiecesService; 
	public chess_move_validator chessMoveValidator; 
	public piece_movements_counter pieceMovementsCounter;
	public GameObject movementsCounter;
	public int targetMovements;
	
	public visual_manager visualManager;
	public string failedTrySoundID = string.Empty; 
	
	/// <summary>
	/// Moves already counted down on the display. It rises by at most one per frame until it
	/// matches the real counter, so several moves made in one frame are shown over several frames.
	/// </summary>
	private uint elapsedMovements;

	void Start () {
		if(!ValidateInputParametersToThisScript()){
			DisableScriptsForMoveChessPieces();
			FinishEpisode();
			
			return;
		}
		
		AddEventListeners();
		
		EnableScriptsForMoveChessPieces();

		// Текущее значение счётчика отразить
		movementsCounter.GetComponent<TextMesh>().text = targetMovements.ToString();
	}
	
	void Update () {
		int actualMovementsCounter = pieceMovementsCounter.getCounter();
		// With targetMovements 0, which passes validation, the episode ends on the first Update.
		if( actualMovementsCounter >= targetMovements){ // Если прошли необходимые количество ходов, то закончить эпизод
			RemoveEventListeners();
			
			DisableScriptsForMoveChessPieces();
			
			// Обнулить счётчик
			movementsCounter.GetComponent<TextMesh>().text = "0";
			
			FinishEpisode();
			return;
		}
		// Example: with target 3 and the counter going from 0 to 1, elapsedMovements becomes 1 and
		// the text shows 2.
		if( actualMovementsCounter > elapsedMovements){
			elapsedMovements++;
			movementsCounter.GetComponent<TextMesh>().text = (targetMovements - elapsedMovements).ToString();
		}
	}
	
	// Неудачная попытка совершить ход - оповещение
	private void OnTryFailed(object sender, move_pieces_service.MoveEventArgs e){
		// The sound plays only when an ID is set; visualManager is not checked in Start, so a
		// missing one is reported here on each failed attempt.
		if( failedTrySoundID != string.Empty){
			if( visualManager == null){ 
				print("Отсутствует ссылка на скрипт, управляющий воспроизведением звуковых файлов! Звук проигран не будет!");
			}else{
				visualManager.play(failedTrySoundID);
			}
		}
	}	
	
	// Включаем скрипты, для совершения ходов шахматными фигурами
	void EnableScriptsForMoveChessPieces(){
		movePiecesService.enabled = true;
		chessMoveValidator.enabled = true;
		pieceMovementsCounter.enabled = true;
	}
	
	// Блокируем скрипты, для совершения ходов шахматными фигурами
	void DisableScriptsForMoveChessPieces(){
		movePiecesService.enabled = false;
		chessMoveValidator.enabled = false;
		pieceMovementsCounter.enabled = false;
	}
	
	// Добавляем слушатели событий
	void AddEventListeners(){
		// Removed in Update once the target is met, so later invalid moves no longer trigger this
		// handler.
		movePiecesService.InvalidMoveAttempt += OnTryFailed;
	}
	
	// Удаляем слушатели событий
	void RemoveEventListeners(){
		movePiecesService.InvalidMoveAttempt -= OnTryFailed;
	}
	
	// Валидация входных параметров
	bool ValidateInputParametersToThisScript(){
		if(movePiecesService == null){
			print("Отсутствует ссылка на скрипт, управляющий перемещением фигур на доске! Эпизод пропущен!");
			return false;
		}
		if(chessMoveValidator == null){
			print("Отсутствует ссылка на скрипт, проверяющий возможность совершения хода! Эпизод пропущен!");
			return false;
		}
		if(pieceMovementsCounter == null){
			print("Отсутствует ссылка на скрипт, управляющий подсчетом совершенных всеми фигурами ходов игрока! Эпизод пропущен!");
			return false;
		}
		if(movementsCounter == null || movementsCounter.GetComponent<TextMesh>() == null){
			print("Отсутствует ссылка на игровой объект, представляющий счетчик ходов шахматными фигурами или у этого объекта отсутствует компонент TextMesh! Эпизод пропущен!");
			return false;
		}
		if(targetMovements < 0){
			print("Количество ходов, которое необходимо совершить шахматными фигурами, должно быть больше нуля! Эпизод пропущен!");
			return false;
		}
		return true;
	}
}
