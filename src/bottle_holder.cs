/*
 * Controls a 3 by 3 grid of bottle cells plus three row and three column number labels, all found
 * in the scene by name when Start runs. Public methods take a 1-based row and column and subtract
 * 1 for the arrays. Highlighting swaps each object's "normal_sprite" and "highlight_sprite"
 * children. A product shows as the enabled sprite of the cell's "bottle/cap" child, and that cap's
 * 2D collider is what clicks are matched against. Frames turned on by frameCell are remembered in
 * visibleFrames so that hideAllCellFrames can turn them off together.
 */
using System.Collections.Generic;
using UnityEngine;

public class bottle_holder : MonoBehaviour
{
    /// <summary>
    /// Grid side length; it sizes all three arrays and bounds removeNumbersHighlight.
    /// </summary>
    private const int elemAmount = 3;
    
    private GameObject[] columnNumbers = new GameObject[elemAmount];
    private GameObject[] rowNumbers = new GameObject[elemAmount];
    private GameObject[,] cells = new GameObject[elemAmount, elemAmount];
    /// <summary>
    /// Frame objects activated by frameCell, read by hideAllCellFrames to deactivate them.
    /// </summary>
    private List<GameObject> visibleFrames = new List<GameObject>(); 

    void Start()
    {
        for (int i = 0; i < cells.GetLength(0); i++)
        {
            for (int j = 0; j < cells.GetLength(1); j++)
            {
                // Scene names use 0-based indices, so cell_12 backs public position row 2, column
                // 3. Any missing object stops Start with an exception.
                string name = "cell_" + i + j;
                GameObject go = GameObject.Find(name);
                if (go == null)
                {
                    throw new UnityException(name + " not found");
                }
                cells[i, j] = go;
            }
        }
        fillNumbersArray("c", ref columnNumbers);
        fillNumbersArray("r", ref rowNumbers);
    }

    private void fillNumbersArray(string numType, ref GameObject[] array)
    {
        for (int i = 0; i < array.Length; i++)
        {
            // Labels are 1-based: num_c_1 to num_c_3 and num_r_1 to num_r_3.
            string name = "num_" + numType + "_" + (i + 1);
            GameObject go = GameObject.Find(name);
            if (go == null)
            {
                throw new UnityException("number " + name + " not found");
            }
            array[i] = go;
        }
    }

    public void highlightCell(int row, int col)
    {
        switchCellHighlight(row, col, true);
    }

    public void removeCellHighlights()
    {
        for (int i = 1; i <= cells.GetLength(0); i++)
        {
            for (int j = 1; j <= cells.GetLength(1); j++)
            {
                switchCellHighlight(i, j, false);
            }
        }
    }

    /// <summary>
    /// Highlights the block from (1,1) to (rows, cols); for example, (2,3) lights six cells.
    /// Existing highlights are not cleared.
    /// </summary>
    public void highlightArea(int rows, int cols)
    {
        for (int i = 1; i <= rows; i++)
        {
            for (int j = 1; j <= cols; j++)
            {
                highlightCell(i, j);
            }
        }
    }

    /// <summary>
    /// Only the two sprite children change; the cell object itself stays active.
    /// </summary>
    private void switchCellHighlight(int row, int col, bool highlight)
    {
        cells[row - 1, col - 1].transform.FindChild("normal_sprite").gameObject.SetActive(!highlight);
        cells[row - 1, col - 1].transform.FindChild("highlight_sprite").gameObject.SetActive(highlight);
    }

    public void highlightColumnNumber(int num)
    {
        switchNumberHighlight(num, columnNumbers, true);
    }

    public void highlightRowNumber(int num)
    {
        switchNumberHighlight(num, rowNumbers, true);
    }

    private void switchNumberHighlight(int number, GameObject[] array, bool highlight)
    {
        int index = number - 1;
        array[index].transform.Find("normal_sprite").gameObject.SetActive(!highlight);
        array[index].transform.Find("highlight_sprite").gameObject.SetActive(highlight);
    }

    public void removeNumbersHighlight()
    {
        for (int i = 1; i <= elemAmount; i++)
        {
            switchNumberHighlight(i, rowNumbers, false);
            switchNumberHighlight(i, columnNumbers, false);
        }
    }

    public void showProduct(int row, int col)
    {
        setProductVisible(row, col, true);
    }

    public void hideProduct(int row, int col)
    {
        setProductVisible(row, col, false);
    }

    private void setProductVisible(int row, int col, bool visible)
    {
        getBottleCap(row, col).GetComponent<SpriteRenderer>().enabled = visible;
    }

    public void hideAllProducts()
    {
        for (int i = 1; i <= cells.GetLength(0); i++)
        {
            for (int j = 1; j <= cells.GetLength(1); j++)
            {
                hideProduct(i, j);
            }
        }
    }

    public void frameCell(int row, int col)
    {
        GameObject go = cells[row - 1, col - 1].transform.Find("frame").gameObject;
        go.SetActive(true);
        visibleFrames.Add(go);
    }

    public void hideAllCellFrames()
    {
        foreach (GameObject go in visibleFrames)
        {
            go.SetActive(false);
        }
    }

    public void enableCollider(int row, int col)
    {
        setColliderEnabled(row, col, true);
    }

    private void setColliderEnabled(int row, int col, bool enable)
    {
        getBottleCap(row, col).collider2D.enabled = enable;
    }

    /// <summary>
    /// Scans all nine caps and returns the 1-based position of the matching one, or null if the
    /// collider belongs to none of them.
    /// </summary>
    public int_vector2 getCellPositionByCapCollider(Collider2D capCollider)
    {
        for (int i = 1; i <= cells.GetLength(0); i++)
        {
            for (int j = 1; j <= cells.GetLength(1); j++)
            {
                if (getBottleCap(i, j).collider2D == capCollider)
                {
                    return new int_vector2(i, j);
                }
            }
        }
        return null;
    }

    private GameObject getBottleCap(int row, int col)
    {
        return cells[row - 1, col - 1].transform.FindChild("bottle/cap").gameObject;
    }
}
