/*
 * Runs the castle scene with one tower part, two buyable styles and the shop menu prefab, and
 * checks purchases paid from RewardsService coins. A click on the tower, then on a row, picks a
 * style, and its buy button tries the purchase. Too few coins leave the coins and the shown style
 * as they were, while enough coins pay the price and show the style. Rebuilding after a reset that
 * keeps the prefs file shows that the bought style was stored.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CastleShopTests : SceneTest
{
	static readonly Vector3 Part = new Vector3(-6, 3, 0);

	/// <summary>
	/// Menu row i sits at (-2, 2 - 2i) and its buy button 3 to the right, so row 1 is at (-2, 0)
	/// and its button at (1, 0).
	/// </summary>
	static Vector3 Row(int i) { return new Vector3(-2, 2 - 2 * i, 0); }
	static Vector3 Buy(int i) { return Row(i) + new Vector3(3, 0, 0); }

	static GameObject Child(GameObject parent, string name, Vector3 position)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.position = position;
		return go;
	}

	static DataOfStyleOfPart Style(int slot, int style, uint price)
	{
		return new DataOfStyleOfPart().With("slotId", slot).With("styleId", style).With("price", price);
	}

	// The castle scene: its narrator, one part with three styles, the shop menu prefab and the script.
	static GameObject BuildCastle()
	{
		GameObject part = null;
		Host.Build(() =>
		{
			new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
			var narrator = new GameObject("visual_manager").AddComponent<visual_manager>();
			narrator.themeNumber = "castle";

			var prefabs = new GameObject("prefabs");
			// The prefab holder is inactive, so the menu prefab itself is never shown.
			prefabs.SetActive(false);
			var menu = Child(prefabs, "castle_menu", Vector3.zero);
			menu.AddComponent<ui_list>();
			for (int i = 0; i < 2; i++)
			{
				var row = Child(menu, "row" + i, Row(i));
				row.AddComponent<BoxCollider2D>().size = new Vector2(2, 1);
				var buy = Child(row, "buy", Buy(i));
				buy.AddComponent<BoxCollider2D>();
				buy.AddComponent<button>();
				row.AddComponent<ui_element_of_list>().With("indexInList", i).With("highlight", Child(row, "highlight", Row(i)))
					.With("priceRelatedIcons", new[] { Child(row, "coin", Row(i)) }).With("alreadyPurchasedIcon", Child(row, "owned", Row(i)))
					.With("buttonBuy", buy).With("priceText", row.AddComponent<TextMesh>());
			}

			part = new GameObject("tower");
			part.transform.position = Part;
			part.AddComponent<BoxCollider2D>();
			// Three style children; ShownStyle expects exactly one of them to be active and throws
			// otherwise.
			for (int s = 0; s < 3; s++) Child(part, "tower_style" + s, Part);
			var changer = new GameObject("castle").AddComponent<castle_part_changer>().With("menuPrefab", menu)
				.With("parts", new[] { part.AddComponent<button>() })
				.With("styles", new List<DataOfStyleOfPart> { Style(0, 1, 3), Style(0, 2, 10) });

			var home = new GameObject("home");
			home.transform.position = new Vector3(6, 3, 0);
			home.AddComponent<BoxCollider2D>();
			new GameObject("castle_script").AddComponent<usual_castle_script>().With("visualManager", narrator)
				.With("castlePartChanger", changer).With("homeButton", home.AddComponent<button>());
		});
		return part;
	}

	static int ShownStyle(GameObject part)
	{
		return Enumerable.Range(0, 3).Single(i => part.transform.GetChild(i).gameObject.activeSelf);
	}

	[Fact]
	public void ABoughtStyleCostsItsPriceAndStaysWhileTooFewCoinsChangeNothing()
	{
		// The child starts with 5 coins: enough for 3, not for 10.
		RewardsService.earnCoins(5);
		var part = BuildCastle();
		Assert.True(Host.RunUntil(() => AudioSource.requests.Contains("welcome_back"), 2));

		// The child opens the tower's styles and picks the one costing 10, then presses buy anyway.
		Host.Click(Part);
		Host.Click(Row(1));
		Assert.True(Host.RunUntil(() => AudioSource.requests.Contains("can_not_afford"), 1));
		Host.Click(Buy(1));
		Host.RunFrames(2);
		// The coins stay at 5, the tower keeps style 0 and the menu is gone.
		Assert.Equal(5u, RewardsService.getCurrentCoinsAmount());
		Assert.Equal(0, ShownStyle(part));
		Assert.Null(Object.FindObjectOfType<ui_list>());

		// Then the one costing 3.
		Host.Click(Part);
		Host.Click(Row(0));
		Host.Click(Buy(0));
		Host.RunFrames(2);
		// 5 - 3 = 2 coins are left, and style 1 is shown.
		Assert.Equal(2u, RewardsService.getCurrentCoinsAmount());
		Assert.Equal(1, ShownStyle(part));
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Error"));

		// The next start shows the bought style.
		string saved = Host.PrefsPath;
		Host.Reset();
		Host.PrefsPath = saved;
		part = BuildCastle();
		Host.Frame();
		Assert.Equal(1, ShownStyle(part));
	}
}
