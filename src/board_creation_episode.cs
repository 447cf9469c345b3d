/*
 * Builds the board from a board_2D_script through board_2D_service and, if a symbol service is
 * set, initializes it after the board exists; the episode finishes in Start either way.
 */
using UnityEngine;

public class board_creation_episode : AbstractEpisode {
	
	public board_2D_service boardService;
	public board_2D_script boardScript;
	public board_2d_symbols_service symbolService;
	
	void Start () {
		// A missing board service or settings script is only logged, and the episode is still
		// marked finished, so IsEpisodeFinished reports true without any board being made.
		if(!ValidateInputParametersToThisScript()){
        	FinishEpisode();
			return;
		}
		
		// Создаём доску с помощью скрипта board_2D_service
		boardService.CreateBoard(boardScript);
		
		// Если задан символьный сервис - инициализируем его
		if(symbolService != null){
			symbolService.Init();	
		}
        
        FinishEpisode();
	}
	
	// Проверка входных параметров
	bool ValidateInputParametersToThisScript(){
		if(boardService == null){
			print("Отсутствует ссылка на скрипт, управляющий доской! Эпизод пропущен!");
			return false;
		}
		if(boardScript == null){
			print("Отсутствует ссылка на скрипт с настройками параметров создания игровой доски! Эпизод пропущен!");
			return false;
		}
		return true;
	}
}
