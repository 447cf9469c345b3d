/*
 * Switches a chess piece between its "Selected" and "Default" animations to show or hide
 * selection. Both entry points reject a null piece by throwing before any animation call.
 */
using UnityEngine;

public class HighlightedChessPieceVisualizationType : MonoBehaviour, IVisualizationTypeOfChessPiecesSelection
{
    public void EnableVisualization(chess_piece selectedChessPieceScript)
    {
        ValidateScriptSettings(selectedChessPieceScript);
        selectedChessPieceScript.SwitchChessPieceAnimation("Selected");
    }

    public void DisableVisualization(chess_piece selectedChessPieceScript)
    {
        ValidateScriptSettings(selectedChessPieceScript);
        selectedChessPieceScript.SwitchChessPieceAnimation("Default");
    }

    /// <summary>
    /// Throws a UnityException instead of returning, so a missing piece stops the caller's
    /// visualization loop at this entry.
    /// </summary>
    private void ValidateScriptSettings(chess_piece selectedChessPieceScript)
    {
        if (selectedChessPieceScript == null)
        {
            throw new UnityException("Отсутствует ссылка на скрипт chess_piece игрового объекта выбранной для совершения хода фигуры!");
        }
    }
}
