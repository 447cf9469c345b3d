/*
 * Waits for a left-button press on any square from a list of positions in chess notation. When the
 * pointer is over a listed square at the moment of the press, the whole list is cleared, so
 * IsAnySquareExpectingClick turns false and callers can see the wait has ended. Positions can be
 * appended and queried while waiting.
 */
using System.Collections.Generic;
using UnityEngine;

public class expected_click_on_board_squares_script : MonoBehaviour
{
    [SerializeField]
    private List<string> squaresExpectingClick;

    /// <summary>
    /// Leaves the list unchanged, with a console message, if either list is null.
    /// </summary>
    public void AddSquaresExpectingClick(List<string> positions)
    {
        if (squaresExpectingClick == null)
        {
            print("Отсутствует список позиций квадратов доски, которые ожидают нажатия левой кнопки мыши над ними!");
            return;
        }

        if (positions == null)
        {
            print("Отсутствует список позиций квадратов доски, которые ожидают нажатия левой кнопки мыши над ними, полученный в качестве параметра!");
            return;
        }

        squaresExpectingClick.AddRange(positions);
    }

    /// <summary>
    /// Returns false when the list is missing as well as when it is empty.
    /// </summary>
    public bool IsAnySquareExpectingClick()
    {
        if (squaresExpectingClick == null)
        {
            print("Отсутствует список позиций квадратов доски, которые ожидают нажатия левой кнопки мыши над ними!");
            return false;
        }
        return squaresExpectingClick.Count > 0;
    }

    /// <summary>
    /// Malformed notation is rejected before the search; matching is exact string equality.
    /// </summary>
    public bool IsSquareExpectingClick(string position)
    {
        if (squaresExpectingClick == null)
        {
            print("Отсутствует список позиций квадратов доски, которые ожидают нажатия левой кнопки мыши над ними!");
            return false;
        }

        if (!BoardCoordinatesConverter.ValidatePositionInChessNotation(position))
        {
            print("Позиция квадрата доски задана некорректно!");
            return false;
        }

        foreach (string squarePosition in squaresExpectingClick)
        {
            if (squarePosition == position)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reacts on the press frame, not the release, and only while positions remain.
    /// </summary>
    private void Update()
    {
        if (squaresExpectingClick != null && squaresExpectingClick.Count > 0 && Input.GetMouseButtonDown(0))
        {
            List<GameObject> objectsUnderPointer = new List<GameObject>();
            Collider2D[] colliders = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition));
            foreach (Collider2D collider in colliders)
            {
                objectsUnderPointer.Add(collider.gameObject);
            }

            // Unlike the piece-placement check, any square counts here, not only unlocked ones.
            List<GameObject> squaresUnderPointer = GameObjectsFilters.ExtractSquares(objectsUnderPointer);
            if (squaresUnderPointer.Count < 1)
            {
                return;
            }

            // A click on any one listed square clears every position at once, e.g. with e2 and e4
            // listed, clicking e4 empties the list.
            foreach (GameObject squareGameObject in squaresUnderPointer)
            {
                if (IsSquareExpectingClick(squareGameObject.GetComponent<board_2D_square>().position))
                {
                    squaresExpectingClick.Clear();
                    break;
                }
            }
        }
    }
}
