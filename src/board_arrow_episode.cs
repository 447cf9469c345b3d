/*
 * Episode that, in one frame, either adds an arrow to a board square through
 * board_2D_arrows_service or clears every arrow, and can clear earlier arrows first. It can be set
 * up in the inspector or attached from code with addToGameObject.
 */
using UnityEngine;

public class board_arrow_episode : AbstractEpisode {
	
	public enum Mode{
		Add,
		RemoveAll
	};
	
	[SerializeField]
	private board_2D_arrows_service arrowService;
	[SerializeField]
	private Mode mode = Mode.Add;
	[SerializeField]
	private string position;
	[SerializeField]
	private Directions direction;
	[SerializeField]
	private GameObject arrowPrefab;
	[SerializeField]
	private bool removePreviousArrows;
	
	// Метод для добавления эпизода на игровой объект из стороннего скрипта
	public static board_arrow_episode addToGameObject(GameObject gameObject, board_2D_arrows_service arrowService, Mode mode, Directions direction = Directions.N, string position = null, GameObject arrowPrefab = null, bool removePreviousArrows = false){
		
		// AddComponent returns before the new component's Start has run, so the fields assigned
		// below are already in place when Start reads them.
		board_arrow_episode episodeScript = gameObject.AddComponent<board_arrow_episode>();
		
		episodeScript.arrowService = arrowService;
		episodeScript.mode = mode;
		episodeScript.direction = direction;
		episodeScript.position = position;
		episodeScript.arrowPrefab = arrowPrefab;
		episodeScript.removePreviousArrows = removePreviousArrows;
		
		return episodeScript;
	}
	
	// Используем board_2D_arrows_service для добавления стрелочки, с определённым направлением, на квадрат доски с определённой позицией
	void Start () {
		
		// This clear runs before the mode is applied, so in Add mode the new arrow is created
		// after the old ones are removed.
		if(removePreviousArrows){
			arrowService.RemoveAllArrows();
		}
		
		switch(mode){
			case Mode.Add:{
				arrowService.CreateArrow(position, direction, arrowPrefab);
				break;
			}
			case Mode.RemoveAll:{
				arrowService.RemoveAllArrows();
				break;
			}	
		}
        
        FinishEpisode();
	}
}
