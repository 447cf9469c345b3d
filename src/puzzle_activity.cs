using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Эпизод, в котором несколько tangram'ов мыши должны быть расположены в точки, указанные в сцене.
/// </summary>
public class puzzle_activity : AbstractEpisode
{
    /// <summary>
    /// Tangram'ы.
    /// </summary>
    [SerializeField] GameObject[] pieces;
    /// <summary>
    /// Точки в которых должны находиться tangram'ы.
    /// </summary>
    [SerializeField] Transform[] expectedPositions;
    
    [SerializeField] visual_manager visualManager;
    [SerializeField] float allowedDistance = 1f;
    
    string incorrectSound = "incorrect_puzzle";
    List<GameObject> completedPieces = new List<GameObject>();

	void Start ()
    {
        // Pieces and positions are paired by index, so both arrays must have the same length.
        if (pieces.Length != expectedPositions.Length)
        {
            throw new UnityException("amount of pieces and expected positions isn't equal");
        }
        foreach (var item in pieces)
        {
            drag_and_drop_script dragAndDrop = item.GetComponent<drag_and_drop_script>();
            dragAndDrop.enabled = true;
            // Assigning the callback replaces any earlier OnDrop handler on the piece.
            dragAndDrop.OnDrop = onPieceDrop;
            item.collider2D.enabled = true;
        }
	}

    /// <summary>
    /// Обрабатывает событие "tangram отпущен". Проверяет не оказался ли отпущенный tangram 
    /// в соотетствующей ему точке.
    /// </summary>
    /// <param name="droppedPiece">Tangram.</param>
    public void onPieceDrop(GameObject droppedPiece)
    {
        // The result is null for a piece not in the list, and the distance check would then throw.
        var expectedPosition = findExpectedPosition(droppedPiece);
        
        // The distance is measured in 2D, so z is ignored. For example, with allowedDistance 1, a
        // drop 0.8 units away snaps into place.
        if (Vector2.Distance(droppedPiece.transform.position, expectedPosition.position) < allowedDistance)
        {
            //если tangram оказался в правильном месте
            //отключаем его возможность двигаться,
            //помещаем его в правильную точку,
            //это будет фоном,
            //помечаем как "уже на своем месте"
            droppedPiece.GetComponent<drag_and_drop_script>().enabled = false;
            droppedPiece.collider2D.enabled = false;
            droppedPiece.transform.position = expectedPosition.position;
            droppedPiece.transform.localScale = new Vector2(1, 1);
            // Lowering the sorting order draws the placed piece under pieces that are still loose.
            droppedPiece.renderer.sortingOrder--;
            completedPieces.Add(droppedPiece);

            // Placed pieces lose their collider, so each piece is counted once.
            if (completedPieces.Count == pieces.Length)
            {
                //если все tangram'ы собраны, заканчиваем эпизод
                FinishEpisode();
            }
        }
        else
        {
            //если tangram не в том месте
            visualManager.play(incorrectSound, 0, float.MaxValue);
        }
    }
    
    Transform findExpectedPosition(GameObject piece)
    {
        for (int i = 0; i < pieces.Length; i++)
        {
            if (pieces[i] == piece)
            {
                return expectedPositions[i];
            }
        }
        return null;
    }
}
