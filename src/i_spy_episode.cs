using UnityEngine;

/// <summary>
/// Эпизод, в котором игрок должен найти 1 из N правильных объектов. Объекты должны пахрадить на коллайдеры с двухмерной геометрией. Каждый такой коллайдер задает правильный выбор.
/// Для отмены выбора нажмите клавишу Escape
/// </summary>
public class i_spy_episode : AbstractEpisode
{
	/// <summary>
	/// Звук, проигрывающий задание игроку.
	/// </summary>
	[SerializeField] string spyTaskResourceName;
    
    /// <summary>
    /// Звук, указывающий на то, что игрок угадал ответ. По звуку эпизод завершается.
    /// </summary>
	[SerializeField] string correctResourceName;

    /// <summary>
    /// Если таймер сброшен в следствии неправильного выбора, то в данном флаге указатся нужно ил произносоить заново задание.
    /// </summary>
    [SerializeField] bool replaySpyTaskIfError;
    
    /// <summary>
    /// Спрятанные объекты, на которые необходимо найти.
    /// </summary>
    [SerializeField] Collider2D[] correctColliders;

    /// <summary>
    /// Менеджер, воспроизводящий звуки.
    /// </summary>
    [SerializeField] visual_manager visualManager;

	/// <summary>
	/// Подсказка, которая сможет помочь найти закрытый объект.
	/// </summary>
	[SerializeField] AbstractHint hint;

    /// <summary>
    /// Находимся ли мы в данный момент в состоянии когда звук типа ошиблись будет заменен на проигрывание задания заново? Этот кирпичик правильной работы нужен когда мы
    /// хотим даже если ошиблись произнести задание игроку заново.
    /// </summary>
	private bool checkTaskSoundReplay;

    /// <summary>
    /// Звук, который проигрывается, если игрок выбрал неправильный объект.
    /// </summary>
	[SerializeField] string tryAgainResourceName = "try_again";
    
    /// <summary>
    /// Данный экземпляр класса репрезентирующий машину состояний эпизода.
    /// </summary>
	StateProcessor<States> stateProcessor = new StateProcessor<States>();

    /// <summary>
    /// Пусть эпизод начинает работу с проигрывания задания для игрока и добавляем состояния в машину состояний.
    /// </summary>
	void Start()
	{
		// The task sound starts as soon as the episode starts, and the episode waits for it before
		// the first click is checked.
		visualManager.play(spyTaskResourceName, 0, float.MaxValue);

		if (hint != null)
		{
			hint_system.SetHints(new AbstractHint[] { hint });
		}

		// States run in the order they are added; the success sound is added only when one is
		// named.
		stateProcessor.addStates(States.Game);

		if (correctResourceName.Length > 0)
		{
			stateProcessor.addStates(States.PlayCorrectSound);
		}
	}

    /// <summary>
    /// Обрабатываем состояния машины состояний, время наращиваем после того как состояния обработанны, чтобы firstPass работало в первый проход, в следуюснй time станет ненулевым,
    /// firstPass будет ложным, и т.д.
    /// </summary>
	void Update()
	{
		switch (stateProcessor.stateName())
		{
		case States.Game:
			processGame();
			break;
		case States.PlayCorrectSound:
			// On the first pass through a state, the sound is started once.
			if (stateProcessor.firstPass())
			{
				visualManager.play(correctResourceName, 0, float.MaxValue);
			}
			
			// This checks whether any sound is playing on the manager, so another sound can hold
			// the episode open.
			if (visualManager.isPlaying() == false)
			{
				stateProcessor.nextState();
			}
			break;
		}
		
		// Time is advanced after the state is handled, so firstPass is true only on the first
		// frame of each state.
		stateProcessor.updateTime();

		// With no sound after success, nextState empties the queue and the episode finishes in the
		// same frame.
		if(stateProcessor.noStates())
		{
			FinishEpisode();
		}
	}

    /// <summary>
    /// Главная машина состояний эпизода с проигрыванием задания для игрока и найти спрятанные объекты.
    /// </summary>
	void processGame()
    {
        // After a wrong click the task is replayed once the try-again sound has stopped.
        if (checkTaskSoundReplay)
        {
            if (tryAgainResourceName.Length > 0)
            {
                if (!visualManager.isPlaying(tryAgainResourceName))
                {
                    checkTaskSoundReplay = false;
                    visualManager.play(spyTaskResourceName, 0, float.MaxValue);
                }
            }
        }

        if (Input.GetMouseButtonDown(0))
		{
            Collider2D collider = InputUtils.GetPressedCollider();
			if (collider == null) { return; }			
			// A click on a button is not counted as a wrong guess.
			if(IsGuiElement(collider.gameObject)){return;}
			
			foreach(var item in correctColliders)
			{
				// Any one of the listed colliders counts as the right answer.
				if (item == collider)
				{
					if (hint != null)
					{
						hint_system.ClearHints();
					} 

                    stateProcessor.nextState();
					return;
				}
			}

			if (tryAgainResourceName.Length > 0)
			{
                // The "&& true" does not change the value.
                checkTaskSoundReplay = replaySpyTaskIfError && true;
				visualManager.play(tryAgainResourceName, 0, float.MaxValue);
			}
		}
	}
	
	bool IsGuiElement(GameObject gameObj)
    {
		return gameObj.GetComponent<button>() != null;
    }

    /// <summary>
    /// Состояния эпизода.
    /// </summary>
    enum States
    {
        Game = 0,
        PlayCorrectSound = 1,
    }
}
