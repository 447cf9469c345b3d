/*
 * On Start, builds a narrated multiplication demonstration for one row and column of a
 * bottle_holder. The steps, in order: hide that product, highlight the row number, play the row
 * sounds, highlight the column number, play the column sounds, show the product, and play the
 * product sound. Every step is a component added to this GameObject, disabled, and run in sequence
 * by a consecutive_episodes_group. Update finishes this episode once the group reports that it is
 * done.
 */
using UnityEngine;
using System.Collections.Generic;

public class multiplication_sequence : AbstractEpisode
{
    [SerializeField]
    private bottle_holder bottleHolder;

    [SerializeField]
    private visual_manager visualManager;

    [SerializeField]
    private string[] soundsRowNumber;

    [SerializeField]
    private string[] soundsColumnNumber;

    [SerializeField]
    private string soundProduct;

    [SerializeField]
    private int row = 1;
    [SerializeField]
    private int column = 1;

    private consecutive_episodes_group epsGroup;

    /// <summary>
    /// Init this instance.
    /// </summary>
    void Start()
    {
        epsGroup = gameObject.AddComponent<consecutive_episodes_group>();
        // Gives the group an empty, non-null array from the moment it is added until the full list
        // is assigned below.
        epsGroup.episodes = new AbstractEpisode[0];

        List<AbstractEpisode> eps = new List<AbstractEpisode>();

        eps.Add(show_product.addToObject(gameObject, show_product.Mode.Hide, row, column, bottleHolder));

        // The first call passes only the row and the later one only the column, so each number is
        // highlighted on its own.
        eps.Add(highlight_number.addToObject(gameObject, true, new int[] { row }, new int[] {},bottleHolder));

        foreach (string s in soundsRowNumber)
        {
            eps.Add(play_sound.addToGameObject(gameObject, s, visualManager,false, false));
        }

        eps.Add(highlight_number.addToObject(gameObject, false,new int[] { }, new int[]{column}, bottleHolder));

        foreach (string s in soundsColumnNumber)
        {
            eps.Add(play_sound.addToGameObject(gameObject, s, visualManager,false, false));
        }

        eps.Add(show_product.addToObject(gameObject, show_product.Mode.Show, row, column, bottleHolder));

        eps.Add(play_sound.addToGameObject(gameObject, soundProduct, visualManager,false, false));

        epsGroup.episodes = eps.ToArray();

        // Disabled components get no Start until enabled, so show_product and the others wait for
        // the group to run them.
        foreach (AbstractEpisode episode in epsGroup.episodes)
        {
            episode.enabled = false;
        }
    }

    void Update()
    {
        if (epsGroup.IsEpisodeFinished())
        {
            FinishEpisode();
        }
    }
}
