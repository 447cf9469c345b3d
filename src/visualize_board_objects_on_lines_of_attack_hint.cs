using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Подсказка, визуализирующая игровые объекты, которые находятся на линиях атаки
/// игровых объектов, которые могут выбираться, путем замены спрайтов у целевых игровых объектов или у
/// их дочерних объектов и мигающей подсвеченной доски, содержащей игровые объекты на линиях атаки
/// (все это без использования сообщений между объектами)
/// </summary>
public class visualize_board_objects_on_lines_of_attack_hint : AbstractHint
{
	/// <summary>
	/// Ссылка на игровой объект, который управляет игровой доской
	/// </summary>
	[SerializeField]
	private board_2D_service boardService;
	
	/// <summary>
	/// Ссылка на игровой объект, который управляет игровыми объектами на игровой доске
	/// </summary>
	[SerializeField]
	private board_2D_objects_service boardObjectsService;
	
	/// <summary>
	/// Ссылка на игровой объект, который проверяет возможность перемещения игровых объектов
	/// на игровой доске
	/// </summary>
	[SerializeField]
	private chess_move_validator chessMoveValidatorScript;
	
	/// <summary>
	/// Ссылка на игровой объект со скриптом visual_manager.cs (нужен для воспроизведения звукового файла подсказки)
	/// </summary>
	[SerializeField]
	private visual_manager visualManager;
	
	/// <summary>
	/// Быстрый идентификатор звукового файла, который будет воспроизводиться таким же способом,
	/// как реплики персонажей - подсказка завершается по окончании его воспроизведения
	/// (если идентификатор пуст, то звук не воспроизводится)
	/// </summary>
	[SerializeField]
	private string soundID;
	
    /// <summary>
    /// Менеджер, управление подсветкой игровой доски с помощью спрайтов, накладываемых поверх клеток доски
    /// </summary>
    [SerializeField]
    private board_2D_sprite_highlights_service highlightService;
	
    /// <summary>
    /// Ссылка на префаб игрового объекта с компонентом Sprite Renderer, подсвечивающий клетки
    /// с игровыми объектами на линиях атаки
    /// </summary>
    [SerializeField]
    private GameObject highlightSpritePrefab;
	
    /// <summary>
    /// Длительность подсветки
    /// </summary>
    [SerializeField]
    private float highlightDuration;
	
    /// <summary>
    /// Время между подсветками
    /// </summary>
    [SerializeField]
    private float timeBetweenHighlights;
	
	/// <summary>
	/// Спрайт, на который будут заменены спрайты указанных игровых объектов, которые находятся
	/// на линиях атаки выбираемых игровых объектов (при этом старые спрайты будут сохранены и
	/// восстановлены по окончании работы подсказки)
	/// </summary>
	[SerializeField]
	private Sprite newSprite;
	
	/// <summary>
	/// Тэг игровых объектов, у которых должен быть заменен спрайт: проверяются как сами целевые
	/// игровые объекты, так и их непосредственные дочерние объекты
	/// </summary>
	[SerializeField]
	private string tagOfGameObjectsWhichShouldChangeSprite;
	
	/// <summary>
	/// Позиции клеток, которые подсвечиваются
	/// </summary>
	private List<string> positionsOfHighlightedSquares = new List<string>();
	
	/// <summary>
	/// Прошедшее время после последнего перехода от состояния подсветки назад к прекращению
	/// подсветки или наоборот - т.е. когда прошедшее время превышает значение timeBetweenHighlights
	/// или highlightDuration (в зависимости от состояния highlighted), то подсветка будет переключена
	/// и состояние highlighted заменится на прямопротивоположное
	/// </summary>
	private float elapsedTimeAfterApplicationOfHighlight;
	
	/// <summary>
	/// Если true, то игровые объекты, которые должны мигать на доске, мигают (т.е. в настоящее
	/// время мигающие игровые объекты подсвечены), false соответствует обратному
	/// (т.е. в настоящее время мигающие игровые объекты не подсвечены)
	/// </summary>
	bool highlighted;
	
	/// <summary>
	/// Исходные спрайты, которые были заменены, ключом является SpriteRenderer того игрового объекта,
	/// спрайт которого был заменен, а в качестве значения ключа необходимо указывать исходный спрайт
	/// </summary>
	private Dictionary<SpriteRenderer, Sprite> originalSpritesOfSpriteRenderersWhichChangedSprites
	= new Dictionary<SpriteRenderer, Sprite>();	
	
	/// <summary>
	/// Добавляет подсветку для клеток с игровыми объектами, которые находятся на линиях атаки
	/// выбираемых игровых объектов, а также заменяет спрайты этих игровых объектов
	/// </summary>
	protected override void OnEnabled()
	{
		// All required references are checked before anything changes. A failed check leaves no
		// sprite swapped and no listener attached.
		if (boardService == null)
		{
			throw new UnityException("Отсутствует ссылка на скрипт, управляющий 2D игровой доской!");
		}
		
		if (boardObjectsService == null)
		{
			throw new UnityException("Отсутствует ссылка на скрипт, управляющий игровыми объектами"
			+ " на доске!");
		}
		
		if (newSprite == null)
		{
			throw new UnityException("Отсутствует ссылка на спрайт, на который будут заменены текущие"
			+ " у указанных игровых объектов!");
		}
		

		//Подсказка отключается при начале перемещения игрового объекта
		AddEventListeners();
		

		//Замена всех спрайтов, которые находятся на линиях, на которых расположены игровые объекты,
		//могущие быть выбранными - для начала необходимо получить такие игровые объекты;
		List<GameObject> chessPiecesThatCanBeSelected = GameObjectsFilters.
		ExtractChessPiecesThatCanBeSelected(boardService.GetBoardObjectsAsList());
		
		
		// Every selectable piece contributes its own targets. A target attacked by several pieces
		// is visited once per attacker, and its square position is added to the list once per
		// attacker as well.
		foreach (GameObject chessPieceThatCanBeSelected in chessPiecesThatCanBeSelected)
		{
			//Для каждого такого игрового объекта получаем потенциальные цели и заменяем спрайты целевых
			//игровых объектов и их дочерних объектов, тэг которых совпадает с указанным
			List<chess_piece> potentialTargets = chessMoveValidatorScript.GetPotentialTargetsForChessPiece
			(chessPieceThatCanBeSelected.GetComponent<chess_piece>());
			
			foreach (chess_piece target in potentialTargets)
			{
				// Only the target itself and its direct children are compared with the tag. Deeper
				// descendants keep their sprites.
				if (target.tag == tagOfGameObjectsWhichShouldChangeSprite)
				{
					ChangeSprite(target.gameObject);
				}
				
				
				foreach (Transform childTarget in target.transform)
				{
					if (childTarget.tag == tagOfGameObjectsWhichShouldChangeSprite)
					{
						ChangeSprite(childTarget.gameObject);
					}
				}
				
				
				//Получаем позиции всех клеток с целевыми игровыми объектами для подсветки клеток с целями ниже;
				positionsOfHighlightedSquares.Add(boardService.GetBoardObjectPositionInChessNotation(target.
				gameObject));
			}
		}
		
		//Подсветка всех клеток с игровыми объектами, попавшие на линии, где лежат выбираемые игровые объекты
		if (highlightSpritePrefab == null)
		{
			// This check runs after the sprites have already been replaced. If it throws, those
			// sprites stay replaced until the hint is disabled.
			throw new UnityException("Отсутствует ссылка на prefab игрового объекта подсветки!");
		}
		
		ValidateHighlightServiceSettings();
		
		// Highlighting starts in the lit phase with the timer at zero, matching the two
		// assignments below.
		highlightService.HighlightSquaresWithSpritesByPositionsInChessNotation(positionsOfHighlightedSquares,
		highlightSpritePrefab);
		
		elapsedTimeAfterApplicationOfHighlight = 0;
		
		highlighted = true;
		
		
		// An empty soundID means no sound at all. The hint then ends only through MoveStarted or
		// by being disabled from outside.
		if (soundID != string.Empty)
		{
			ValidateVisualManagerSettings();
			
			visualManager.play(soundID, 0, float.MaxValue);
		}
	}
	
	/// <summary>
	/// Удаляет подсветку клеток и восстанавливает исходные спрайты у всех игровых объектов, которые
	/// находятся на линиях атаки выбираемых игровых объектов, а также останавливает звук подсказки
	/// </summary>
	protected override void OnDisabled()
	{
		// The listener is removed first, mirroring AddEventListeners in OnEnabled. Each enable and
		// disable pair therefore leaves exactly one subscription or none.
		RemoveEventListeners();			

		//Восстановление всех измененных спрайтов
		foreach (KeyValuePair<SpriteRenderer, Sprite> pair in originalSpritesOfSpriteRenderersWhichChangedSprites)
		{
			// Only sprites are changed inside the loop, never the dictionary, so enumerating it
			// stays valid. The dictionary is cleared only after the loop.
			RestoreSprite(pair.Key.gameObject);
		}
		
		//Очистка ранее сохраненных исходных спрайтов
		originalSpritesOfSpriteRenderersWhichChangedSprites.Clear();
		
		//Очистка подсветки клеток, на которые попадают линии атаки выбираемых игровых объектов
		ValidateHighlightServiceSettings();
		
		// Removal runs whichever blink phase the hint is in, so squares are cleared even if they
		// are currently unlit.
		highlightService.RemoveSpriteHighlightForSquaresByPositionsInChessNotation(positionsOfHighlightedSquares);
		
		positionsOfHighlightedSquares.Clear();
		
		elapsedTimeAfterApplicationOfHighlight = 0;
		
		highlighted = false;
		
		
		if (soundID != string.Empty)
		{
			ValidateVisualManagerSettings();
			
			if (visualManager.isPlaying(soundID))
			{
				visualManager.stop();
			}
		}
	}
	
	/// <summary>
	/// Реализует мигание подсветки клеток через заданные интервалы времени и завершает подсказку
	/// по окончании воспроизведения её звукового файла
	/// </summary>
	protected override void OnUpdate()
	{
		//Вызов базовой реализации метода обязателен для корректной обработки завершения работы подсказки
		base.OnUpdate();
		
		// Time.deltaTime is scaled time. A time scale of zero freezes the blinking.
		elapsedTimeAfterApplicationOfHighlight += Time.deltaTime;
		
		
		if (soundID != string.Empty)
		{
			ValidateVisualManagerSettings();
			
			// The hint ends once its own clip is no longer playing, including when another clip
			// has replaced it.
			if (!visualManager.isPlaying(soundID))
			{
				IsFinished = true;
			}
		}
		
		
		//Если прошедшее время достигло длительности текущего состояния (подсветки или паузы), то подсветка
		//переключается, прошедшее время обнуляется и состояние меняется на противоположное
		if (elapsedTimeAfterApplicationOfHighlight >= (highlighted ? highlightDuration : timeBetweenHighlights))
		{
			// Example: highlightDuration 0.5 and timeBetweenHighlights 0.3 give a 0.8 s cycle, lit
			// for 0.5 s and dark for 0.3 s. With zero values the highlight toggles every frame.
			if (highlighted)
			{
				highlightService.RemoveSpriteHighlightForSquaresByPositionsInChessNotation(positionsOfHighlightedSquares);
			}
			
			else
			{
				highlightService.HighlightSquaresWithSpritesByPositionsInChessNotation(positionsOfHighlightedSquares,
				highlightSpritePrefab);
			}
			
			// The timer is reset to zero instead of having the phase length subtracted. Overshoot
			// from the last frame is dropped, so each phase can run up to one frame longer.
			elapsedTimeAfterApplicationOfHighlight = 0;
			
			highlighted = !highlighted;
		}
	}	
	
	/// <summary>
	/// Заменяет спрайт переданного игрового объекта, если у него имеется ссылка на компонент Sprite Renderer
	/// - в противном случае вбрасывается исключение с соответствующим сообщением
	/// </summary>
	/// <param name="gameObject">Игровой объект, у которого спрйат заменяется на новый</param>
	private void ChangeSprite(GameObject gameObject)
	{
		SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
		
		if (spriteRenderer == null)
		{
			throw new UnityException("У игрового объекта, которому нужно заменить спрайт,"
			+ " отсутствует компонент SpriteRenderer!");
		}
		
		//Сохранение исходного спрайта для последующего восстановления
		if (!originalSpritesOfSpriteRenderersWhichChangedSprites.ContainsKey(spriteRenderer))
		{
			// Only the first original is stored. A renderer changed a second time keeps its real
			// sprite instead of newSprite.
			originalSpritesOfSpriteRenderersWhichChangedSprites.Add(spriteRenderer, spriteRenderer.sprite);
		}
		
		//Замена иходного спрайта переданного игрового объекта на замещаемый спрайт
		spriteRenderer.sprite = newSprite;
	}
	
	/// <summary>
	/// Восстанавливает исходный спрайт в переданном игровом объекте
	/// </summary>
	/// <param name="gameObject">Игровой объект, у которого восстанавливается исходный спрайт</param>
	private void RestoreSprite(GameObject gameObject)
	{
		SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
		
		if (spriteRenderer == null)
		{
			throw new UnityException("У игрового объекта, которому нужно заменить спрайт,"
			+ " отсутствует компонент SpriteRenderer!");
		}
		
		//При получении исходного спрайта заменить текущий спрайт этой ссылкой
		Sprite originalSprite = null;
		
		// A renderer that is not in the dictionary keeps its current sprite.
		if (originalSpritesOfSpriteRenderersWhichChangedSprites.TryGetValue(spriteRenderer, out originalSprite))
		{
			spriteRenderer.sprite = originalSprite;
		}
	}
	
	/// <summary>
	/// Отключает подсказку в случае начала перемещения игрового объекта на доске
	/// </summary>
	/// <param name="sender">Объект, направивший событие</param>
	/// <param name="e">Аргумент события</param>
	private void OnMoveStarted(object sender, board_2D_objects_service.MoveEventArgs e)
	{
		// Any move start on the board ends the hint at once.
		Disable();
	}
	
	/// <summary>
	/// Проверяет наличие ссылки на игровой объект со скриптом board_2D_sprite_highlights_service.cs
	/// </summary>
	private void ValidateHighlightServiceSettings()
	{
		if (highlightService == null)
		{
			throw new UnityException("Отсутствует ссылка на скрипт, управляющий подсветкой игровой"
			+ " доски с помощью спрайтов, накладываемых поверх клеток доски!");
		}		
	}
	
	/// <summary>
	/// Добавляет обработчики событий для отключения подсказки в случае начала перемещения игрового объекта
	/// </summary>
	private void AddEventListeners()
	{
		// Each enable adds exactly one handler, which RemoveEventListeners removes again.
		boardObjectsService.MoveStarted += new System.EventHandler<board_2D_objects_service.MoveEventArgs>(OnMoveStarted);
	}

	/// <summary>
	/// Убирает обработчики событий для отключения подсказки в случае начала перемещения игрового объекта
	/// </summary>
	private void RemoveEventListeners()
	{
		// A new delegate over the same method and target compares equal, so this removes the
		// handler added in AddEventListeners.
		boardObjectsService.MoveStarted -= new System.EventHandler<board_2D_objects_service.MoveEventArgs>(OnMoveStarted);
	}

	
	/// <summary>
	/// Проверяет, были ли назначены ссылки на игровые объекты со скриптом visual_manager.cs
	/// </summary>
	private void ValidateVisualManagerSettings()
	{
		if (visualManager == null)
		{
			throw new UnityException("Отсутствует ссылка на скрипт, управляющий воспроизведением"
			+ " звуковых файлов!");
		}
	}
}
