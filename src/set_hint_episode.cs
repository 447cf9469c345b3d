using UnityEngine;

/// <summary>
/// Скрипт, содержащий шаблон действия, при выполнении которого подсказки из указанных
/// будут объявлены текущими или наборы подсказок будут очищены от текущих подсказок
/// - эффект аналогичен работе подсказающего скрипта, позволяющего устанавливать или очищать подсказки,
/// однако в текущем скрипте есть ссылка на массив подсказок, которые будут объявлены текущими
/// по событию старта текущего скрипта, но не по активации подсказки, как это представлено в подсказающем
/// скрипте
/// </summary>
public class set_hint_episode : AbstractEpisode
{
    /// <summary>
    /// Режим работы эпизода по элементами с подсказками - объявление текущими или очищение (иначе говоря,
    /// удаление) от активных подсказок
    /// </summary>
    public enum Mode { Set, Clear };
	
    /// <summary>
    /// Режим работы эпизода по элементами с подсказками - объявление текущими или очищение (иначе говоря,
    /// удаление) от активных подсказок
    /// </summary>
    [SerializeField]
    private Mode mode;
	
    /// <summary>
    /// Подсказки, которые должны быть объявлены текущими согласно режиму работы эпизода
    /// </summary>
    [SerializeField]
    private AbstractHint[] hints;
	
    /// <summary>
    /// Метод для создания представления эпизода по адресу переданного ему игрового объекта и добавления
    /// переданных подсказок (подсказка) в связанную с эпизодом машину состояний подсказок
    /// </summary>
    /// <param name="gameObject">Игровой объект, к которому будет добавлен скрипт
    /// с эпизодом (множественное добавление подсказок для одного игрового объекта может заметно ухудшить
    /// производительность приложения)</param>
    /// <param name="hints">Добавляемые подсказки (подсказка)</param>
    /// <returns>Представление только что созданного эпизода для переданного игрового объекта</returns>
    public static set_hint_episode AddSetHintsToGameObject(GameObject gameObject, params AbstractHint[] hints)
    {
        // The component is added at runtime, so mode and hints are assigned right after
        // AddComponent. Start runs later, before the component's first Update, and reads them only
        // then.
        set_hint_episode episode = gameObject.AddComponent<set_hint_episode>();
		
        episode.mode = Mode.Set;
		
        // The array is stored by reference. Changes the caller makes to it before Start runs
        // change which hints get set.
        episode.hints = hints;
		
        return episode;
    }
	
    /// <summary>
    /// Метод для создания представления эпизода по адресу переданного ему игрового объекта с указанием на
    /// очистку связанной с эпизодом машины состояний подсказок
    /// </summary>
    /// <param name="gameObject">Игровой объект, к которому будет добавлен скрипт
    /// с эпизодом (множественное добавление подсказок для одного игрового объекта может заметно ухудшить
    /// производительность приложения)</param>
    /// <returns>Представление только что созданного эпизода для переданного игрового объекта</returns>
    public static set_hint_episode AddClearHintsToGameObject(GameObject gameObject)
    {
        set_hint_episode episode = gameObject.AddComponent<set_hint_episode>();
		
        // hints stays unassigned in Clear mode. Start never reads it for that mode.
        episode.mode = Mode.Clear;			
		
        return episode;
    }
	
    /// <summary>
    /// Объявляет указанные в свойстве hints подсказки текущими в связанной с эпизодом машине состояний подсказок
    /// либо производит очистку текущих подсказок в указанной машине состояний подсказок
    /// </summary>
    private void Start()
    {
        // This runs once, in Start. Changing mode or hints after the first frame of the component
        // has no effect.
        switch (mode)
        {
            case Mode.Set:
			
                hint_system.SetHints(hints);
			
                break;
        	
            case Mode.Clear:
			
                hint_system.ClearHints();
			
                break;
        	
            // Any other mode value changes nothing, but the episode is still finished below.
            default:
			
                break;
        }
		
        // The episode always finishes in the same frame it starts, whichever mode was used.
        FinishEpisode();
    }
}
