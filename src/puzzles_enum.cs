/// <summary>
/// The puzzles of the "my pieces" menu, in the order they are unlocked: a puzzle before the one just
/// completed is shown unlocked. Each StrVal is the name of the puzzle's button in the menu scene.
/// </summary>
public enum puzzles_enum
{
    /// <summary>
    /// No puzzle completed yet; it has no button.
    /// </summary>
    none = 0,
    [StrVal("puzzle_1")]
    puzzle_1 = 1,
    [StrVal("puzzle_2")]
    puzzle_2 = 2
}
