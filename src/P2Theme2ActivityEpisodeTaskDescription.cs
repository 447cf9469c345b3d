/*
 * Plays the task's narration clips in order and ends the episode after the last one. StartEpisode
 * from the base class must run first because it assigns visualManager, which Update polls every
 * frame.
 */
using System;
using UnityEngine;

public class P2Theme2ActivityEpisodeTaskDescription : P2Theme2BaseClassForActivityEpisodes
{
    public string[] sounds;

    private uint currentSoundID;

    // Use this for initialization
    void Start()
    {
        StartEpisode();

        PlayFirstSound();
    }

    // Update is called once per frame
    void Update()
    {
        if (visualManager.isPlaying(sounds[currentSoundID]) == false)
            PlayNextSound();
    }


    private void PlayFirstSound()
    {
        PlaySound(0);
    }

    private void PlayNextSound()
    {
        PlaySound(currentSoundID + 1);
    }


    private void PlaySound(uint soundID)
    {
        // Running past the end of sounds is how the episode finishes: with two clips, the call for
        // index 2 lands here.
        if (soundID >= sounds.Length)
        {
            FinishEpisode();
            return;
        }

        currentSoundID = soundID;
        visualManager.play(sounds[currentSoundID]);
    }


    private void ValidateInputParametersToThisScript()
    {
        if (visualManager == null)
            throw new Exception("Отсутствует скрипт для управления проигрыванием звуков (visual_manager)!");

        if (miniGameManager == null)
            throw new Exception("Отсутствует ссылка на скрипт, управляющий игровой доской мини-игры (miniGameBoardServiceScript = null)!");
    }
}
