/*
 * Applies a board_2D_setup_script to the board through board_2D_service in Start, then finishes
 * the episode at once.
 */
using UnityEngine;

public class board_setup_episode : AbstractEpisode {
	
	public board_2D_service boardService;
	public board_2D_setup_script boardSetupScript;
	
	void Start () {
		// If either reference is missing, the setup is skipped with a log message, but the episode
		// still reports finished.
		if(!ValidateInputParametersToThisScript()){
			FinishEpisode();
            return;	
		}
		
		// Установим доску с помощью скрипта board_2D_service
		boardService.SetupBoard(boardSetupScript);
        FinishEpisode();
	}
	
	// Проверка входных параметров
	bool ValidateInputParametersToThisScript(){
		if(boardService == null){
			print("Отсутствует ссылка на скрипт, управляющий доской! Эпизод пропущен!");
			return false;
		}
		if(boardSetupScript == null){
			print("Отсутствует ссылка на скрипт с настройками параметров создания игровой доски! Эпизод пропущен!");
			return false;
		}
		return true;
	}
}
