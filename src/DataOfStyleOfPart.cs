using System;
using UnityEngine;

/// <summary>
/// One style a castle part can be given in the castle shop, and its price in coins.
/// </summary>
[Serializable]
public class DataOfStyleOfPart
{
    [SerializeField] private uint price;
    [SerializeField] private int slotId;
    [SerializeField] private int styleId;

    public uint Price { get { return price; } }

    /// <summary>
    /// The castle part the style is for.
    /// </summary>
    public int SlotId { get { return slotId; } }

    public int StyleId { get { return styleId; } }

    /// <summary>
    /// Set by castle_part_changer from what the player has bought.
    /// </summary>
    public bool IsPurchased { get; set; }
}
