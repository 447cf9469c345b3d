/// <summary>
/// Remembers, for the current child, in which scenes the tutorial has already been shown.
/// </summary>
public static class TutorialService
{
    private static string Key(scenes_enum scene)
    {
        return "tutorial_" + scene;
    }

    public static bool IsCompletedIn(scenes_enum scene)
    {
        return GamePreferences.GetInt(Key(scene), 0) == 1;
    }

    public static void SetCompletedIn(scenes_enum scene)
    {
        GamePreferences.SetInt(Key(scene), 1);
        GamePreferences.Save();
    }

    // Every scene shows its tutorial again.
    public static void ResetTutorial()
    {
        foreach (scenes_enum scene in System.Enum.GetValues(typeof(scenes_enum)))
        {
            GamePreferences.DeleteKey(Key(scene));
        }
        GamePreferences.Save();
    }
}
