/*
 * Waits for one press of the referenced button and then ends the episode. Start checks the
 * reference and subscribes, and the press handler unsubscribes before finishing, so later presses
 * are ignored.
 */
using System;
using UnityEngine;

public class button_pressed_episode : AbstractEpisode
{
    public button targetButtonScript;

    private void Start()
    {
        // Validation runs before subscribing, so a missing reference throws here instead of inside
        // AddEventListeners.
        ValidateScriptSettings();
        AddEventListeners();
    }

    private void OnButtonPressed(object sender, EventArgs e)
    {
        RemoveEventListeners();
        FinishEpisode();
    }

    private void AddEventListeners()
    {
        targetButtonScript.ButtonPressed += OnButtonPressed;
    }

    private void RemoveEventListeners()
    {
        targetButtonScript.ButtonPressed -= OnButtonPressed;
    }

    private void ValidateScriptSettings()
    {
        if (targetButtonScript == null)
            throw new UnityException("Отсутствует ссылка на скрипт кнопки, нажатие которой ожидается!");
    }
}
