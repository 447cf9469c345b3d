/*
 * Shows the jester while a help-request clip plays, then ends the episode and destroys the jester
 * once the clip is no longer playing. The visual_manager is looked up with GetComponent on this
 * GameObject in Start and again every frame in Update, so it must be attached here.
 */
using System;
using UnityEngine;

public class P2Theme2ExpositionEpisodeJesterStands : AbstractEpisode
{
    public string soundHelpRequest;

    public GameObject parentGameObjectForCharacters;
    public GameObject jesterPrefab;
    public Vector3 jesterPosition;

    private GameObject jester;

    void Start()
    {
        ValidateInputParametersToThisScript();

        print(episodePrintText);

        jester = P2Theme2ExpositionCharactersFactory.CreateJester(jesterPrefab, jesterPosition, parentGameObjectForCharacters);

        GetComponent<visual_manager>().play(soundHelpRequest);
    }
    
    void Update()
    {
        if (GetComponent<visual_manager>().isPlaying(soundHelpRequest) == false)
        {
            FinishEpisode();
            Destroy(jester);
        }
    }


    private void ValidateInputParametersToThisScript()
    {
        if (jesterPrefab == null)
            throw new Exception("Реквизит (prefab) игрового объекта шута равен null!");
    }
}
