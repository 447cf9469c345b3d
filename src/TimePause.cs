using UnityEngine;
	
/// <summary>
/// Stops game time by zeroing timeScale and fixedDeltaTime, and restores the exact previous values.
/// </summary>
public static class TimePause
{
	// переменная, показывающая, было ли приостановлено воспроизведение времени или нет
	private static bool timePaused;

	// переменная, содержащая времени Timescale до его остановки
	private static float timeScaleBeforePause;

	// переменная, содержащая значение времени между двумя FixedUpdate до его остановки
	private static float fixedDeltaTimeBeforePause;

	// определить, сделан ли полный вызов(ы) метода Pause() вообще и не было ли после этого
	// ни одного вызова метода Unpause()
	public static bool IsPaused()
	{ return timePaused; }

	// остановить воспроизведение времени
	public static void Pause()
	{
		// запрет на повторный вызов (чтобы в переменных Time.fixedDeltaTime и Time.timeScale
		// не оставались нулевые значения)
		if (!timePaused)
		{
			// сохранение значения Timescale и fixedDeltaTime для возможности дальнейшего 
			// восстановления
			timeScaleBeforePause = Time.timeScale;
			// Both values are saved only on the first Pause; a second call would otherwise record
			// zeros and lose the real values.
			fixedDeltaTimeBeforePause = Time.fixedDeltaTime;

			Time.timeScale = 0;
			// A fixedDeltaTime of 0 stops fixed-step updates.
			Time.fixedDeltaTime = 0f;

			timePaused = true;
		}
	}

	// возобновить воспроизведение времени, которое было остановлено предыдущим вызовом Pause()
	public static void Unpause()
	{
		// запрет всех действий, если игровое время не было приостановлено (нужно для того, чтобы
		// не восстановить значения времени, которые не были сохранены)
		if (timePaused)
		{
			// запускаем время для игрока (он снова получает полный контроль над игрой)
			Time.timeScale = timeScaleBeforePause;
			// Restores the saved values rather than defaults, so a slowed timeScale such as 0.5
			// comes back as 0.5.
			Time.fixedDeltaTime = fixedDeltaTimeBeforePause;

			timePaused = false;
		}
	}
}
