/// <summary>
/// Lazily created static store that carries the completed puzzle, theme number and sound name from
/// a setter to later readers such as the menu setup. Until set, the fields keep their defaults:
/// zero, null and the enum's zero value. The puzzle setter also logs its argument.
/// </summary>
public class my_pieces_menu_parameters
{
	private static my_pieces_menu_parameters instance;

	private static my_pieces_menu_parameters Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new my_pieces_menu_parameters();
			}

			return instance;
		}
		set
		{
			instance = value;
		}
	}

	private int themeNumber;
	private string soundName;
	private puzzles_enum completedPuzzle;

	public static void setCompletedPuzzle(puzzles_enum puzzle)
	{
		UnityEngine.Debug.Log(puzzle);
		Instance.completedPuzzle = puzzle;
	}

	public static puzzles_enum getCompletedPuzzle()
	{
		return Instance.completedPuzzle;
	}

	public static void setThemeNumber(int themeNumber)
	{
		Instance.themeNumber = themeNumber;
	}

	public static int getThemeNumber()
	{
		return Instance.themeNumber;
	}

	public static void setSoundName(string soundName)
	{
		Instance.soundName = soundName;
	}

	public static string getSoundName()
	{
		return Instance.soundName;
	}

}
