/// <summary>
/// One way of showing which chess piece move_pieces_service has selected.
/// </summary>
public interface IVisualizationTypeOfChessPiecesSelection
{
    void EnableVisualization(chess_piece selectedChessPieceScript);

    void DisableVisualization(chess_piece selectedChessPieceScript);
}
