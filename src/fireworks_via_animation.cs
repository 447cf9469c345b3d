using UnityEngine;

/// <summary>
/// Fireworks driven by Animator triggers. Whether they are shown is tracked in a flag, because the
/// Animator state is not read back.
/// </summary>
public class fireworks_via_animation : MonoBehaviour, IFireworks
{
	[SerializeField]
	// в этот параметр нужно поместить ссылку на один из компонентов Animator, который отвечает
	// за воспроизведение анимации фейерверка
	private Animator animator;

	// название триггера, после передачи которого совершается попытка воспроизведения анимации
	// фейерверка
	[SerializeField]
	private string triggerForStartAnimation = "Started";
	
	// название триггера, после передачи которого совершается попытка остановки воспроизведения 
	// анимации фейерверка
	[SerializeField]
	private string triggerForStopAnimation = "Stopped";

	// соглашусь, что данный параметр - это костыль, но у меня не было другого выбора для отслеживания
	// состояния фейерверка, потому что компонент Animator НЕ имеет полезных объектов и методов,
	// которые можно было задействовать для отслеживания состояния фейерверка, поэтому я вынужден
	// использовать данный параметр
	private bool animationOfFireworksIsPlaying = false;

	// в данном классе при реализации интерфейса методов Start() и Stop() необходимо передавать
	// в компонент Animator триггер; так как данный комп. позволяет использовать несколько триггеров,
	// то их тоже можно задать в качестве параметров в Unity; в дальнейшем можно было бы использовать
	// в реализации методов интерфейса методы Play() и Stop() комп. Animator, но по той причине, что
	// комп. Animator НЕ имеет никаких элементов для выявления состояния воспроизведения фейерверка,
	// я вынужден использовать такой костыль в виде параметра animationOfFireworksIsPlaying, о котором
	// рассказывал выше

	public void StartFireworks()
	{
		// A missing Animator only prints a message and does nothing, so the call never throws.
		if (!ValidateInputParametersToThisScript())
			return;
		
		animator.SetTrigger(triggerForStartAnimation);
		// The flag is set after the trigger is sent and reflects only the calls made, not the
		// actual animation state.
		animationOfFireworksIsPlaying = true;
	}

	public void StopFireworks()
	{
		if (!ValidateInputParametersToThisScript())
			return;

		animator.SetTrigger(triggerForStopAnimation);
		animationOfFireworksIsPlaying = false;
	}

	public bool AreFireworksShown()
	{
		// Reports false when there is no Animator, whatever the flag holds.
		if (!ValidateInputParametersToThisScript())
			return false;
		
		return animationOfFireworksIsPlaying;
	}

	// проверить правильно ли указаны параметры в этом классе, в плане наличия ссылок
	// на некоторые объекты и тд.
	private bool ValidateInputParametersToThisScript()
	{
		if (animator == null)
		{
			print("Отсутствует ссылка на компонент Animator, отвечающий за " +
				"проигрывание анимации фейерверка!");
			return false;
		}

		return true;
	}
}
