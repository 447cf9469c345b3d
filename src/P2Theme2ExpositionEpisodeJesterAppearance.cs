/*
 * Shows the jester for a fixed time and then removes it. Start validates the settings and creates
 * the jester. Update adds each frame's deltaTime until episodeDurationTime is reached, then
 * destroys the jester and ends the episode.
 */
using System;
using UnityEngine;

public class P2Theme2ExpositionEpisodeJesterAppearance : AbstractEpisode
{
    public float episodeDurationTime = 2.0f;

    public GameObject parentGameObjectForCharacters;
    public GameObject jesterPrefab;
    public Vector3 jesterPosition;

    private GameObject jester;
    private float elapsedEpisodeTime;

    void Start()
    {
        ValidateInputParametersToThisScript();

        print(episodePrintText);

        jester = P2Theme2ExpositionCharactersFactory.CreateJester(jesterPrefab, jesterPosition, parentGameObjectForCharacters);
    }

    void Update()
    {
        // The limit is checked before time is added, so the finishing frame comes one frame after
        // the total reaches it; at 60 frames per second a 2-second episode lasts about 121 frames.
        if (elapsedEpisodeTime >= episodeDurationTime)
        {
            Destroy(jester);

            FinishEpisode();
        }
        else
        {
            elapsedEpisodeTime += Time.deltaTime;
        }
    }


    private void ValidateInputParametersToThisScript()
    {
        if (episodeDurationTime <= 0)
            throw new Exception("Длительность эпизода episodeDurationTime должна быть больше 0!");
        if (jesterPrefab == null)
            throw new Exception("Реквизит (prefab) игрового объекта шута равен null!");
    }
}
