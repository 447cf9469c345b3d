/*
 * Behaviour that rewards_system calls once a reward object has finished appearing. It fires the
 * Animator "fall" trigger and starts or stops fireworks through the IFireworks script on the
 * linked fireworks object.
 */
using UnityEngine;

public class reward_object : MonoBehaviour
{
    private const string TRIGGER_FALL = "fall";

    [SerializeField]
    private GameObject fireworks;

	public void StartAnimationOfFallForRewardObject()
	{
		Animator animator = this.gameObject.GetComponent<Animator>();

		if (animator == null)
		{
			throw new UnityException("У игрового объекта награды отсутствует компонент Animator!");
		}

		animator.SetTrigger(TRIGGER_FALL);
	}

    public void StartFireworks()
	{
		ValidateFireworksSettings();
        fireworks.GetInterface<IFireworks>().StartFireworks();
	}

    public void StopFireworks()
	{
		ValidateFireworksSettings();
        fireworks.GetInterface<IFireworks>().StopFireworks();
	}

    /// <summary>
    /// Throws instead of returning, so StartFireworks and StopFireworks fail loudly when the link
    /// or its IFireworks script is missing.
    /// </summary>
    private void ValidateFireworksSettings()
	{
		if (fireworks == null)
		{
			throw new UnityException("Отсутствует ссылка на игровой объект фейерверка!");
		}

		if (fireworks.GetInterface<IFireworks>() == null)
		{
			throw new UnityException("У игрового объекта фейерверка отсутствует скрипт, реализующий интерфейс IFireworks!");
		}
	}
}
