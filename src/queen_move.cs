using System.Collections.Generic;

// Единственная особенность - объявление в начале класса двух объектов
// rm и bm - в остальном совершенно тривиальная программа, просто
// использующая остальные возможности*_move* классов
// Мы могли бы вставить сюда реализации методов getMovementPositions и
// isMoveValid из классов rook_move и bishop_move, однако подобное решение
// - плохая организация кода.

public class queen_move : abstract_piece_move // королева
{
    // будем вызывать служебные для фигуры методы rook и bishop
    // при обработке перемещений королевы
    private bishop_move bishopMove = new bishop_move();
    private rook_move rookMove = new rook_move();

    /// <summary>
    /// Runs when the field initialisers run, so it copies boardService before anything assigns it.
    /// The helpers keep whatever value boardService had at that moment.
    /// </summary>
    public queen_move()
    {
        this.bishopMove.boardService = this.boardService;
        this.rookMove.boardService = this.boardService;
    }

    public override bool isTargetPositionValid(board_2D_position from, board_2D_position to, chess_piece piece)
    {
        // The queen's target is accepted if it fits either the rook's shape or the bishop's shape.
        return this.rookMove.isTargetPositionValid(from, to, piece) || this.bishopMove.isTargetPositionValid(from, to, piece);
    }

    public override List<board_2D_position> getIntermediatePositions(board_2D_position from, board_2D_position to, chess_piece piece)
    {
        // Straight lines are handled by the rook helper. Every other target is handled by the
        // bishop helper.
        if (this.rookMove.isTargetPositionValid(from, to, piece))
        {
            return this.rookMove.getIntermediatePositions(from, to, piece);
        }
        return this.bishopMove.getIntermediatePositions(from, to, piece);
    }


}
