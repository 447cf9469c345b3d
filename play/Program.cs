// The start: the host's part and no more. It creates the boot scene's object, which holds
// ObbLoader, runs the stand-in's frames, prints the log, and ends when the game quits or nothing
// is left to run.
using System;
using Assets.ObbLoader.Script;
using UnityEngine;

static class Program
{
	static void Main()
	{
		Host.Build(() => new GameObject("ObbLoader").AddComponent<ObbLoader>());
		while (Host.HasWork) Host.Frame();
		Console.WriteLine("Level " + Application.loadedLevel + " loaded after " + Host.FrameCount + " frame(s)" + (Host.HasQuit ? "; the game quit." : "."));
	}
}
