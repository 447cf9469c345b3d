/*
 * Removes and then adds sprite highlights on the rows, columns, diagonals and single squares
 * listed in highlightsSettings, and finishes the episode within Start. Each add step tints the
 * highlight prefab's SpriteRenderer with highlightColor during its calls and sets it back to white
 * afterwards. A missing highlight service skips the whole episode. A missing prefab or
 * SpriteRenderer skips only the add steps, and the removals are still applied.
 */
using UnityEngine;

public class highlight_squares_with_sprites_episode : AbstractEpisode
{
    public board_2D_sprite_highlights_service boardHighlightsService;
    public BoardEpisodeSpriteHighlightsSettings highlightsSettings;

    private void Start()
    {
        if (!ValidateInputParametersToThisScript())
        {
            FinishEpisode();
            return;
        }

        // Removals run before additions, so a square listed in both ends up highlighted.
        RemoveHighlights();
        AddHighlights();

        FinishEpisode();
    }

    private void AddHighlights()
    {
        HighlightHorizontalLines();
        HighlightVerticalLines();
        HighlightDiagonals();
        HighlightAdditionalSquares();
    }

    private void RemoveHighlights()
    {
        RemoveHighlightsForAdditionalSquares();
        RemoveHighlightsForDiagonals();
        RemoveHighlightsForVerticalLines();
        RemoveHighlightsForHorizontalLines();
    }

    private void HighlightHorizontalLines()
    {
        // Each add step validates on its own, so a bad prefab logs once for every step.
        if (!ValidateBoardHighlightsSettings())
            return;

        var spriteRenderer = highlightsSettings.highlightPrefab.GetComponent<SpriteRenderer>();
        // The tint is set before the highlight calls, so highlights made from the prefab during
        // them take this color.
        spriteRenderer.color = highlightsSettings.highlightColor;

        foreach (var rowIndex in highlightsSettings.rowsWithAddedHighlights)
        {
            // Indexes outside 0..7 are logged and skipped. The check runs before the uint cast, so
            // a negative value never wraps.
            if (rowIndex < 0 || rowIndex > 7)
            {
                print("Некорректно указан индекс линии!");
                continue;
            }

            boardHighlightsService.HighlightRowWithSprites((uint)rowIndex, highlightsSettings.highlightPrefab);
        }

        // The color is reset to white so later uses of the same prefab are not left tinted.
        spriteRenderer.color = Color.white;
    }

    private void HighlightVerticalLines()
    {
        if (!ValidateBoardHighlightsSettings())
            return;

        var spriteRenderer = highlightsSettings.highlightPrefab.GetComponent<SpriteRenderer>();
        spriteRenderer.color = highlightsSettings.highlightColor;

        foreach (var columnIndex in highlightsSettings.columnsWithAddedHighlights)
        {
            if (columnIndex < 0 || columnIndex > 7)
            {
                print("Некорректно указан индекс линии!");
                continue;
            }

            boardHighlightsService.HighlightColumnWithSprites((uint)columnIndex, highlightsSettings.highlightPrefab);
        }

        spriteRenderer.color = Color.white;
    }

    private void HighlightDiagonals()
    {
        if (highlightsSettings.diagonalsWithAddedHighlights == null)
            return;

        if (!ValidateBoardHighlightsSettings())
            return;

        var spriteRenderer = highlightsSettings.highlightPrefab.GetComponent<SpriteRenderer>();
        spriteRenderer.color = highlightsSettings.highlightColor;

        foreach (var diagonal in highlightsSettings.diagonalsWithAddedHighlights)
        {
            // Each entry holds two two-character squares. For example, "a1h8" splits into "a1" and
            // "h8". Any other length is logged and skipped.
            const int RequiredNumberOfPositionInChessNotation = 4;
            if (diagonal.Length != RequiredNumberOfPositionInChessNotation)
            {
                print("Некорректно указана подсвечиваемая диагональ!");
                continue;
            }

            boardHighlightsService.HighlightDiagonalWithSpritesByPositionsInChessNotation(
                diagonal.Substring(0, RequiredNumberOfPositionInChessNotation / 2),
                diagonal.Substring(RequiredNumberOfPositionInChessNotation / 2, RequiredNumberOfPositionInChessNotation / 2),
                highlightsSettings.highlightPrefab);
        }

        spriteRenderer.color = Color.white;
    }

    private void HighlightAdditionalSquares()
    {
        if (!ValidateBoardHighlightsSettings())
            return;

        var spriteRenderer = highlightsSettings.highlightPrefab.GetComponent<SpriteRenderer>();
        spriteRenderer.color = highlightsSettings.highlightColor;
        // The whole list goes to the service in one call.
        boardHighlightsService.HighlightSquaresWithSpritesByPositionsInChessNotation(
                highlightsSettings.additionalSquaresWithAddedHighlights,
                highlightsSettings.highlightPrefab);
        spriteRenderer.color = Color.white;
    }

    private void RemoveHighlightsForHorizontalLines()
    {
        foreach (var rowIndex in highlightsSettings.rowsWithRemovedHighlights)
        {
            if (rowIndex < 0 || rowIndex > 7)
            {
                print("Некорректно указан индекс линии!");
                continue;
            }

            // Removal needs no prefab, so the removal steps skip prefab validation.
            boardHighlightsService.RemoveSpriteHighlightForRow((uint)rowIndex);
        }
    }

    private void RemoveHighlightsForVerticalLines()
    {
        foreach (var columnIndex in highlightsSettings.columnsWithRemovedHighlights)
        {
            if (columnIndex < 0 || columnIndex > 7)
            {
                print("Некорректно указан индекс линии!");
                continue;
            }

            boardHighlightsService.RemoveSpriteHighlightForColumn((uint)columnIndex);
        }
    }

    private void RemoveHighlightsForDiagonals()
    {
        if (highlightsSettings.diagonalsWithRemovedHighlights == null)
            return;

        foreach (var diagonal in highlightsSettings.diagonalsWithRemovedHighlights)
        {
            const int RequiredNumberOfPositionInChessNotation = 4;
            if (diagonal.Length != RequiredNumberOfPositionInChessNotation)
            {
                print("Некорректно указана диагональ!");
                continue;
            }

            boardHighlightsService.RemoveSpriteHighlightForDiagonalByPositionsInChessNotation(
                diagonal.Substring(0, RequiredNumberOfPositionInChessNotation / 2),
                diagonal.Substring(RequiredNumberOfPositionInChessNotation / 2, RequiredNumberOfPositionInChessNotation / 2));
        }
    }

    private void RemoveHighlightsForAdditionalSquares()
    {
        // The list goes to the service as it is, with no per-entry checks here.
        boardHighlightsService.RemoveSpriteHighlightForSquaresByPositionsInChessNotation(highlightsSettings.additionalSquaresWithRemovedHighlights);
    }

    /// <summary>
    /// Проверяет входные парамеры настроек подсветок на доске.
    /// </summary>
    /// <returns>Возвращает true, если все проверки пройдены. Возвращает false, если найдены ошибки.</returns>
    private bool ValidateBoardHighlightsSettings()
    {
        var prefab = highlightsSettings.highlightPrefab;
        if (prefab == null)
        {
            print("Отсутствует prefab для подсветки");
            return false;
        }
        // The SpriteRenderer is required because every add step writes its color.
        var spriteRenderer = prefab.GetComponent<SpriteRenderer>();
        if (spriteRenderer == null)
        {
            print("У prefab-а подсветки отсутствует компонент SpriteRenderer");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Проверяет входные параметры скрипта.
    /// </summary>
    /// <returns>Возвращает true, если все проверки пройдены. Возвращает false, если найдены ошибки.</returns>
    private bool ValidateInputParametersToThisScript()
    {
        // Only the service reference is checked, and the other settings are validated by each
        // step.
        if (boardHighlightsService == null)
        {
            print("Отсутствует ссылка на скрипт, управляющий подсветкой! Эпизод пропущен!");
            return false;
        }

        return true;
    }
}
