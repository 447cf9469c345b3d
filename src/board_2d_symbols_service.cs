using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rank and file symbols beside the board: file letters above and below it, rank digits on its
/// left and right. Each symbol is a copy of the prefab, which must carry a TextMesh (the symbol is
/// written into every TextMesh of the copy) and an IGameObjectHighlight that shows it highlighted.
/// </summary>
public class board_2d_symbols_service : MonoBehaviour
{
    /// <summary>
    /// The side of the board a symbol stands at.
    /// </summary>
    public enum Location
    {
        Left,
        Right,
        Top,
        Bottom
    }

    [SerializeField] private board_2D_service boardService;
    [SerializeField] private GameObject symbolPrefab;

    private Dictionary<Location, GameObject[]> symbols = new Dictionary<Location, GameObject[]>();

    /// <summary>
    /// Places the symbols around the board that the board service has just created; the symbols
    /// of an earlier board are removed first.
    /// </summary>
    public void Init()
    {
        foreach (GameObject[] row in symbols.Values) {
            foreach (GameObject symbol in row) {
                Destroy(symbol);
            }
        }

        int width = boardService.Width;
        int height = boardService.Height;

        // One cell outside the board on each side; rows count from the top as on the board.
        symbols[Location.Left] = CreateSymbols(Location.Left, height, (i) => new int_vector2(-1, i), (i) => Rank(i));
        symbols[Location.Right] = CreateSymbols(Location.Right, height, (i) => new int_vector2(width, i), (i) => Rank(i));
        symbols[Location.Top] = CreateSymbols(Location.Top, width, (i) => new int_vector2(i, -1), (i) => File(i));
        symbols[Location.Bottom] = CreateSymbols(Location.Bottom, width, (i) => new int_vector2(i, height), (i) => File(i));
    }

    /// <summary>
    /// The index is the board row for Left and Right (0 is the top row) and the board column for
    /// Top and Bottom (0 is the left column).
    /// </summary>
    public void HighlightSymbol(Location location, int index)
    {
        symbols[location][index].GetInterface<IGameObjectHighlight>().Highlight();
    }

    public void RemoveHighlights()
    {
        foreach (GameObject[] row in symbols.Values) {
            foreach (GameObject symbol in row) {
                symbol.GetInterface<IGameObjectHighlight>().RemoveHighlight();
            }
        }
    }

    private GameObject[] CreateSymbols(Location location, int amount, System.Func<int, int_vector2> cell, System.Func<int, string> text)
    {
        GameObject[] result = new GameObject[amount];
        for (int i = 0; i < amount; i++) {
            GameObject symbol = Instantiate(symbolPrefab) as GameObject;
            symbol.name = location + "_" + text(i);
            // Inactive texts too, so a highlighted state kept hidden shows the same symbol.
            foreach (TextMesh textMesh in symbol.GetComponentsInChildren<TextMesh>(true)) {
                textMesh.text = text(i);
            }
            int_vector2 position = cell(i);
            symbol.transform.position = boardService.GetCoordinates(position.X, position.Y);
            // Kept under this object, so the symbols go with it.
            symbol.transform.parent = transform;
            result[i] = symbol;
        }
        return result;
    }

    // The symbols are read from the chess notation the board gives its squares.
    private static string Rank(int row)
    {
        return BoardCoordinatesConverter.ConvertToChessNotation(0, row).Substring(1);
    }

    private static string File(int column)
    {
        return BoardCoordinatesConverter.ConvertToChessNotation(column, 0).Substring(0, 1);
    }
}
