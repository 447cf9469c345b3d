/*
 * Plays a list of narration clips one after another while a panel with OK and Cancel buttons is
 * shown between two mini-game levels. Start validates the references, shows the panel and plays
 * the first clip. Update then chains the clips and polls the two buttons each frame. OK hides the
 * panel, stops playback and ends this episode; Cancel stops playback and asks the episodes manager
 * to end every episode.
 */
using System;
using UnityEngine;

public class P2Theme2ActivityEpisodeBetweenTwoMiniGameLevels : AbstractEpisode
{
    public string[] sounds;
    public GameObject controlPanel;
    public GameObject controlPanelButtonOk;
    public GameObject controlPanelButtonCancel;
    public episodes_manager episodesManager;
    public visual_manager visualManager;

    /// <summary>
    /// Index into sounds of the clip last started; it only grows, and stays on the last index once
    /// that clip has played.
    /// </summary>
    private uint currentSoundID;

    void Start()
    {
        ValidateInputParametersToThisScript();
        print(episodePrintText);

        ShowControlPanel();
        PlayFirstSound();
    }

    void Update()
    {
        // Advances only while a later clip exists: with three clips it plays 0, 1 and 2, then
        // stays on 2.
        if (visualManager.isPlaying(sounds[currentSoundID]) == false && currentSoundID < sounds.Length - 1)
            PlayNextSound();

        if (InputUtils.isMouseDownOn(controlPanelButtonOk.collider2D))
        {
            HideControlPanel();
            visualManager.stop();
            FinishEpisode();
        }
        else if (InputUtils.isMouseDownOn(controlPanelButtonCancel.collider2D))
        {
            visualManager.stop();
            episodesManager.ForceToFinishAllEpisodes();
        }
    }

    private void ShowControlPanel()
    {
        controlPanel.SetActive(true);
    }

    private void HideControlPanel()
    {
        controlPanel.SetActive(false);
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
        if (soundID >= sounds.Length)
            return;

        currentSoundID = soundID;
        visualManager.play(sounds[currentSoundID]);
    }


    private void ValidateInputParametersToThisScript()
    {
        if (visualManager == null)
            throw new Exception("Отсутствует скрипт для управления проигрыванием звуков (visual_manager)!");

        if (controlPanel == null 
            || controlPanelButtonOk == null
            || controlPanelButtonCancel == null)
            throw new Exception("Отсутствует ссылка на один из игровых объектов панели переключения уровней (controlPanel)!");
    }
}
