/*
 * Runs a board exercise that ends once every piece of type Target has been captured. Start gathers
 * the Target objects from the board, capture events remove them from that list, and Update
 * finishes the episode when the list is empty. When the move service rejects a select attempt on a
 * chess piece, the activity components are hidden and the first selectable bishop is highlighted
 * while the wrong-select sound plays. The components are shown again afterwards.
 */
using CoroutinesExtension;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class activity_65 : AbstractEpisode
{
    [SerializeField]
    string wrongSelectSound;

    [SerializeField]
    private move_pieces_service movePieceService;

    [SerializeField]
    private visual_manager visualManager;

    [SerializeField]
    private board_2D_service boardService;

    [SerializeField]
    private board_2D_objects_service boardObjectsService;

    [SerializeField]
    private GameObject activityComponentsHolder;

    /// <summary>
    /// Filled once in Start. Update treats an empty list as completion, so a board with no Target
    /// pieces finishes on the first frame.
    /// </summary>
    private List<GameObject> targets = new List<GameObject>();

    void __I_AM_IOS_LINQ_HACK_FUNC()
    {
        //Need this to prevent Xcode to swipe the LINQ dll when building the project
        List<int> hack_func_body = new List<int>();
    }

    void Start()
    {
        List<GameObject> allObjects = boardService.GetBoardObjectsAsList();
        foreach (GameObject go in allObjects)
        {
            // Expects every board object to carry a chess_piece component.
            chess_piece piece = go.GetComponent<chess_piece>();
            if (piece.type == chess_piece.Types.Target)
            {
                targets.Add(go);
            }
        }

        activityComponentsHolder.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        if (targets.Count == 0)
        {
            // Unsubscribing first stops any further capture and wrong-select handling before the
            // episode finishes.
            OnDisable();
            activityComponentsHolder.SetActive(false);
            FinishEpisode();
        }
    }

    void OnEnable()
    {
        movePieceService.InvalidSelectAttempt += HandleInvalidSelectAttempt;
        boardObjectsService.PieceCaptured += HandlePieceCaptured;
    }

    void OnDisable()
    {
        movePieceService.InvalidSelectAttempt -= HandleInvalidSelectAttempt;
        boardObjectsService.PieceCaptured -= HandlePieceCaptured;
    }

    void HandleInvalidSelectAttempt(object sender, System.EventArgs e)
    {
        if (sender is GameObject)
        {
            chess_piece pieceComponent = (sender as GameObject).GetComponent<chess_piece>();
            if (pieceComponent != null && pieceComponent.IsChessPiece())
            {
                StartCoroutine(OnFailCoroutine());
            }
        }
    }

    IEnumerator OnFailCoroutine()
    {
        activityComponentsHolder.SetActive(false);
        // Needs at least one selectable bishop on the board, because First throws on an empty
        // sequence.
        var rightPieceQuery = boardService.FindAllPiecesObjects(chess_piece.Types.Bishop).Where(p => p.GetComponent<chess_piece>().canBeSelected);
        GameObject rightPiece = rightPieceQuery.First();
        IGameObjectHighlight highlightScript = rightPiece.GetInterface<IGameObjectHighlight>();
        highlightScript.Highlight();

        // The highlight stays until the coroutine returned by PlaySound completes.
        yield return this.PlaySound(wrongSelectSound, visualManager);

        highlightScript.RemoveHighlight();
        activityComponentsHolder.SetActive(true);
    }

    void HandlePieceCaptured(object sender, System.EventArgs e)
    {
        GameObject target = sender as GameObject;
        if (targets.Contains(target))
        {
            targets.Remove(target);
        }
    }
}
