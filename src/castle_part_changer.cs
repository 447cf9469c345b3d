using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The castle parts whose style the player can change. Pressing a part opens the menu of its styles;
/// buying a style there spends its price in coins, and the part then shows that style.
/// A part's slot id is its index in parts; its styles are the children of the part's object, one
/// shown at a time, and a style's id is its child index. Bought styles and the style each part
/// shows are kept in the preferences.
/// </summary>
public class castle_part_changer : MonoBehaviour
{
    /// <summary>
    /// The styles of one part, as the rows of the menu read them.
    /// </summary>
    private class StylesOfPart : IUIListModel
    {
        private List<DataOfStyleOfPart> styles;

        public StylesOfPart(List<DataOfStyleOfPart> styles)
        {
            this.styles = styles;
        }

        public object getElementAt(int index)
        {
            return styles[index];
        }
    }

    public static castle_part_changer Instance { get; private set; }

    /// <summary>
    /// Raised with each menu just created; its ui_list already holds the styles of the part.
    /// </summary>
    public event Action<GameObject> MenuCreated = delegate { };

    /// <summary>
    /// A ui_list with a ui_element_of_list child for each style of a part.
    /// </summary>
    [SerializeField] private GameObject menuPrefab;
    [SerializeField] private button[] parts;
    [SerializeField] private List<DataOfStyleOfPart> styles;

    private GameObject menu;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        foreach (DataOfStyleOfPart style in styles)
        {
            style.IsPurchased = (GamePreferences.GetInt(PurchasesKey(style.SlotId), 0) & (1 << style.StyleId)) != 0;
        }

        for (int slotId = 0; slotId < parts.Length; slotId++)
        {
            ShowStyle(slotId, GamePreferences.GetInt(StyleKey(slotId), 0));

            int pressedSlotId = slotId;
            parts[slotId].ButtonPressed += (object sender, EventArgs e) => OpenMenu(pressedSlotId);
        }
    }

    /// <summary>
    /// Shows the style if the player owns it, or buys it first when the coins cover its price;
    /// otherwise nothing changes.
    /// </summary>
    public void TryToReplaceStyleOfPart(int slotId, int styleId)
    {
        DataOfStyleOfPart style = styles.First(s => s.SlotId == slotId && s.StyleId == styleId);

        if (!style.IsPurchased)
        {
            if (!CastlePartService.IsEnoughCoins(style))
            {
                return;
            }

            RewardsService.spendCoins(style.Price);
            style.IsPurchased = true;
            GamePreferences.SetInt(PurchasesKey(slotId), GamePreferences.GetInt(PurchasesKey(slotId), 0) | (1 << styleId));
        }

        GamePreferences.SetInt(StyleKey(slotId), styleId);
        GamePreferences.Save();
        ShowStyle(slotId, styleId);
    }

    private void OpenMenu(int slotId)
    {
        // One menu at a time; the menu destroys itself once a style is bought.
        if (menu != null)
        {
            return;
        }

        menu = Instantiate(menuPrefab) as GameObject;
        // Set before the rows' Start, which reads the model.
        menu.GetComponent<ui_list>().setModel(new StylesOfPart(styles.Where(s => s.SlotId == slotId).ToList()));
        MenuCreated(menu);
    }

    private void ShowStyle(int slotId, int styleId)
    {
        Transform part = parts[slotId].transform;
        for (int i = 0; i < part.childCount; i++)
        {
            part.GetChild(i).gameObject.SetActive(i == styleId);
        }
    }

    private static string StyleKey(int slotId)
    {
        return "style_of_castle_part_" + slotId;
    }

    /// <summary>
    /// Bit n of this key's value is set once style n of the part has been bought.
    /// </summary>
    private static string PurchasesKey(int slotId)
    {
        return "castle_part_" + slotId + "_v";
    }
}
