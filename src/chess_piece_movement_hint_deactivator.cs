using System;
using UnityEngine;

/// <summary>
/// Отключатель подсказки, который отключает подсказку, 
/// если началось движение любой шахматной фигуры.
/// </summary>
public class chess_piece_movement_hint_deactivator : HintDeactivator
{
    /// <summary>
    /// Скрипт, управляющий игровыми объектами на игровой доске.
    /// </summary>
    [SerializeField]
    private board_2D_objects_service boardObjectsService;

    public override void OnInit()
    {
        // A missing board service throws at Init, when a hint is enabled, not at scene load.
        ValidateScriptSettings();

        boardObjectsService.MoveStarted += OnAnyMovementOfChessPiece;
    }

    public override void OnDeinitialize()
    {
        ValidateScriptSettings();

        boardObjectsService.MoveStarted -= OnAnyMovementOfChessPiece;
    }

    private void OnAnyMovementOfChessPiece(object chessPiece, EventArgs e)
    {
        DispatchDeactivationEvent();
    }

    private void ValidateScriptSettings()
    {
        if (boardObjectsService == null)
        {
            throw new UnityException("Отсутствует ссылка на скрипт, управляющий игровыми объектами на доске!");
        }
    }
}
