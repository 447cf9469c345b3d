using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Waits until every listed square has received its expected piece, playing a sound for each failed
/// or successful try.
/// </summary>
public class expected_chess_pieces_episode : AbstractEpisode {
	
	//
	// Ссылки
	//
	public expected_chess_pieces_script expectedChessPiecesScript; // Скрипт, проверяющий перетащенные на клетки доски игровые объекты
	
	public List<ExpectedChessPiece> expectedChessPieces; // Информация о шахматных фигурах, которые ожидаются на определённых клетках доски
	
	public visual_manager visualManager;
	
	public AbstractHint hint;
	
	public string failedTrySoundID = string.Empty; 
	public string succeededTrySoundID = string.Empty;
	
	// Валидация входных параметров
	void Start () {
		// visualManager is required here, even though the handlers below also check it for null.
		if(!ValidateInputParametersToThisScript()){
			print("Проверка входных параметров для скрипта-эпизода с ожиданием шахматных фигур на указанных квадратах доски не пройдена! Эпизод пропущен!");
			FinishEpisode();
			return;
		}
		
		AddEventListeners();
		
		// Метод добавления клеток, которые ожидают ход
		expectedChessPiecesScript.AddExpectedChessPieces(expectedChessPieces);
		
		// Отображать визуальную подсказку, если назначена
		if(hint)
			hint_system.SetHints(new[]{hint});
	}
	
	// Проверяем все ли клетки ожидающие прихода шахматной фигуры этого ожидания - при успехе - эпизод закончен
	void Update () {
		// This check only ends the episode when every expected square is filled. An empty expected
		// list finishes on the first frame.
		if( expectedChessPiecesScript.IsAnySquareExpectingChessPiece() == false){
			if(hint)
				hint_system.ClearHints();
				
			// Unsubscribed before finishing, so later tries don't trigger this episode's sounds.
			RemoveEventListeners();
			FinishEpisode(); // Гасим эпизод
		}
	}
	
	// Неудачная попытка перемещения ожидаемой игровой фигуры на клетку доски
	private void OnTryFailed(object sender, EventArgs e){
		if( failedTrySoundID != string.Empty){
			if( visualManager == null){ 
				print("Отсутствует ссылка на скрипт, управляющий воспроизведением звуковых файлов! Звук проигран не будет!");
			}else{
				visualManager.play(failedTrySoundID);
			}
		}
	}	
	
	// Удачная попытка перемещения ожидаемой игровой фигуры на клетку доски
	private void OnTrySucceeded(object sender, EventArgs e){
		if( succeededTrySoundID != string.Empty){
			if( visualManager == null){ 
				print("Отсутствует ссылка на скрипт, управляющий воспроизведением звуковых файлов! Звук проигран не будет!");
			}else{
				visualManager.play(succeededTrySoundID);
			}
		}
	}
	
	void AddEventListeners(){
		expectedChessPiecesScript.TryFailed += OnTryFailed;
		expectedChessPiecesScript.TrySucceeded += OnTrySucceeded;
	}
	
	void RemoveEventListeners(){
		expectedChessPiecesScript.TryFailed -= OnTryFailed;
		expectedChessPiecesScript.TrySucceeded -= OnTrySucceeded;
	}
	
	// Валидация входных параметров
	bool ValidateInputParametersToThisScript(){
		if(visualManager == null){
			print("Отсутствует ссылка на скрипт, управляющий проигрыванием звуковых файлов!");
			return false;
		}
		if(expectedChessPiecesScript == null){
			print("Отсутствует ссылка на скрипт, позволяющий ожидать шахматные фигуры на доске и разрешающий перемещать их на нее, если это легитимно!");
			return false;
		}
		if(expectedChessPieces == null){
			print("Отсутствует коллекция записей с информацией по ожидаемым на доске фигурам!");
			return false;
		}
		return true;
	}
}
