using UnityEngine;
	
// Интерфейс игрового эпизода
public abstract class AbstractEpisode : MonoBehaviour, IEpisode  {

    public string episodePrintText; //debug

    // Внутренняя переменная состояния
    private bool finished = false;

    // Переводим состояние скрипта в "Игровой эпизод будет остановлен" (эпизод выполнен)
    public virtual void FinishEpisode()
    {
        // Disabling the script stops Update, so polling episodes stop checking once they are done.
        finished = true;  // Устанавливаем внутреннюю переменную завершения
        enabled = false;  // Отключаем скрипт
    }

    // Завершен ли текущий игровой эпизод
    public bool IsEpisodeFinished()
    {
        // An inactive object never runs Start, so it counts as finished; otherwise a sequence
        // waiting on it would never end.
        if (!gameObject.activeInHierarchy)
        {
            // Объект отключен в иерархии
            return true;
        }

        // Отдаём значение внутренней переменной с состоянием эпизода
        return finished;
    }
}
