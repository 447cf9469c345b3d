/*
 * Places numbered labels around a square board, one prefab copy per square on each of the four
 * sides, numbered 1 to Width. Each label is positioned from board coordinates just outside the
 * grid, then shifted by numberPositionOffset. Only the left and bottom labels are kept, so all
 * lookups and highlighting work on those two sides, and numbers passed in are 1-based.
 */
using UnityEngine;

public class frame_numbers : MonoBehaviour
{
    [SerializeField] private GameObject numberPrefab;
    [SerializeField] private board_2D_service boardService;
    [SerializeField] private Vector2 numberPositionOffset;

    private GameObject[] leftNums;
    private GameObject[] bottomNums;
    private int squaresAmount;

    void Start()
    {
        // Width is used for both directions, so the board is taken to be square.
        squaresAmount = boardService.Width;
        // Left label i goes at column -1 and row squaresAmount - i; with 8 squares, label 1 sits
        // at row 7 and label 8 at row 0. Opposite sides use opposite signs of the offset.
        leftNums = createNumbers("left", new Vector2(numberPositionOffset.x, 0),
            (i) => new int_vector2(-1, squaresAmount - i));
        createNumbers("right", new Vector2(-numberPositionOffset.x, 0),
            (i) => new int_vector2(squaresAmount, squaresAmount - i));
        // Top and bottom labels run by column, with label i at column i - 1, one row outside each
        // edge (-1 and squaresAmount).
        createNumbers("top", new Vector2(0, -numberPositionOffset.y), (i) => new int_vector2(i - 1, -1));
        bottomNums = createNumbers("bottom", new Vector2(0, numberPositionOffset.y),
            (i) => new int_vector2(i - 1, squaresAmount));
    }

    private GameObject[] createNumbers(string namePrefix, Vector2 positionOffset, IndexToCoordinateConverter convert)
    {
        GameObject[] result = new GameObject[squaresAmount];
        for (int i = 1; i <= squaresAmount; i++)
        {
            GameObject number = (GameObject) Instantiate(numberPrefab);
            number.name = namePrefix + i;
            number.GetComponent<chess_piece_with_number>().Number = i;
            // convert maps the 1-based label number to board cell coordinates, which here lie
            // outside the board.
            int_vector2 positions = convert(i);
            number.transform.position = boardService.GetCoordinates(positions.X, positions.Y) + positionOffset;
            number.transform.parent = gameObject.transform;
            result[i - 1] = number;
        }
        return result;
    }

    public chess_piece_with_number getLeftNumber(int number)
    {
        return leftNums[number - 1].GetComponent<chess_piece_with_number>();
    }

    public void highlightLeftNumber(int number)
    {
        var numberComponent = getLeftNumber(number);
        numberComponent.highlightNumber();
    }

    public chess_piece_with_number getBottomNumber(int number)
    {
        return bottomNums[number - 1].GetComponent<chess_piece_with_number>();
    }

    public void highlightBottomNumber(int number)
    {
        var numberComponent = getBottomNumber(number);
        numberComponent.highlightNumber();
    }

    public void highlightLeftNumbers()
    {
        foreach (var num in leftNums)
        {
            num.GetComponent<chess_piece_with_number>().highlightNumber();
        }
    }

    public void highlightBottomNumbers()
    {
        foreach (var num in bottomNums)
        {
            num.GetComponent<chess_piece_with_number>().highlightNumber();
        }
    }

    public void removeHighlights()
    {
        removeHighlights(leftNums);
        removeHighlights(bottomNums);
    }

    private void removeHighlights(GameObject[] objects)
    {
        foreach (var num in objects)
        {
            num.GetComponent<chess_piece_with_number>().removeHighlight();
        }
    }

    private delegate int_vector2 IndexToCoordinateConverter(int index);
}
