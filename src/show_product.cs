/*
 * A one-step episode: on Start it shows or hides the product at one row and column of a
 * bottle_holder, or hides all products, then finishes at once. addToObject adds and configures it.
 */
using UnityEngine;

public class show_product : AbstractEpisode
{
    public enum Mode{
        Show,
        Hide,
        Clear
    }

    [SerializeField]
    private Mode mode;
    [SerializeField]
    private bottle_holder bottleHolder;

    [SerializeField]
    private int row;
    [SerializeField]
    private int column;

    /// <summary>
    /// The fields are set right after AddComponent, so they are already in place when Start reads
    /// them, which happens only once the component is enabled.
    /// </summary>
    public static show_product addToObject(GameObject gameObject, Mode mode, int row, int column, bottle_holder bottleHolder)
    {
        show_product episode = gameObject.AddComponent<show_product>();
        episode.mode = mode;
        episode.bottleHolder = bottleHolder;
        episode.row = row;
        episode.column = column;

        return episode;
    }

    void Start()
    {
        switch (mode)
        {
            case Mode.Show:
                bottleHolder.showProduct(row, column);
                break;
            case Mode.Hide:
                bottleHolder.hideProduct(row, column);
                break;
            case Mode.Clear:
                // Clear ignores row and column.
                bottleHolder.hideAllProducts();
                break;
        }

        FinishEpisode();
    }
}
