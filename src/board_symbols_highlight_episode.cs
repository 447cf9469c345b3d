/*
 * Highlights the listed symbols of the board through board_2d_symbols_service, or removes all
 * highlights, once in Start, and then finishes.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;


// Подсветка участка доски
public class board_symbols_highlight_episode : AbstractEpisode {
	 
	 public enum Mode{
	 	Add,
		RemoveAll
	 }
	 
	 /// <summary>
	 /// Serializable lets each location and index pair be edited in the inspector inside the
	 /// symbols array.
	 /// </summary>
	 [Serializable]
	 public class SymbolPos{
	 	public board_2d_symbols_service.Location location;
	 	public int index;
	 }
	 
	 // Ссылки
	 public board_2d_symbols_service symbolService;
	 
	 // Настройка
	 public Mode mode;
	 public SymbolPos[] symbols;
	 public bool clearPreviousHighlights = false;
	
	// Подсвечиваем участок доски
	void Start () {
		// Runs before the mode switch, so Add can replace the old highlights instead of adding to
		// them.
		if(clearPreviousHighlights){
			symbolService.RemoveHighlights();
		}
		
		switch(mode){
			case Mode.Add:{
				foreach(SymbolPos symbolPos in symbols){
					symbolService.HighlightSymbol(symbolPos.location, symbolPos.index);
				}
				break;
			}
			case Mode.RemoveAll:{
				symbolService.RemoveHighlights();
				break;
			}	
		}
        
        FinishEpisode();
	}
}
