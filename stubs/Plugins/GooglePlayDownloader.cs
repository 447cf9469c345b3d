// Stand-in for the Android expansion-file (OBB) downloader plugin: a device stand-in. It is not
// Android unless a test's own call says so, and its expansion folder can be set.
using System.IO;

namespace Assets.Plugins.Android
{
	public static class GooglePlayDownloader
	{
		public static bool Android;
		public static string ExpansionPath = Path.Combine(Path.GetTempPath(), "obb");
		public static int ObbVersion = 1;
		public static string PackageName = "com.example.game";
		public static int DummyActivityRuns;

		public static bool RunningOnAndroid() { return Android; }
		public static string GetExpansionFilePath() { return ExpansionPath; }
		public static int GetObbVersion() { return ObbVersion; }
		public static string GetNameOfObbFile() { return "main." + ObbVersion + "." + PackageName + ".obb"; }

		// The main expansion file's path when it is in the folder, else null.
		public static string GetMainOBBPath(string expPath)
		{
			string main = Path.Combine(expPath, GetNameOfObbFile());
			return File.Exists(main) ? main : null;
		}

		// On a device this restarts the activity so that it mounts the new file.
		public static void RunDummyActivity() { DummyActivityRuns++; }
	}
}
