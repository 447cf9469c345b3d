using UnityEngine;

/// <summary>
/// Данный эпизод выводит указанный текст на указанный объект типа GUIText. .
/// </summary>
public class set_text_episode : AbstractEpisode
{
    /// <summary>
    /// Объект для вывода строки.
    /// </summary>
    [SerializeField] GUIText textObject;

    /// <summary>
    /// Строковый текст выводимый в текстовом элементе пользовательского интерфейса.
    /// </summary>
    [SerializeField] string text;

    void Start()
    {
        // The text is written once, and the episode finishes in the same frame.
        textObject.text = text;
        FinishEpisode();
    }
}
