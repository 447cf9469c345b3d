/*
 * Boots the expansion-file loader, first with the platform left as non-Android, then as Android
 * against a small HTTP server on the loopback address. Each test instance gets its own temporary
 * expansion folder, free port and serving thread, and Dispose closes them and resets the Android
 * flag. The Android tests check either that a served file is written and level 1 loads, or that a
 * missing file raises a dialog whose OK button quits.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Assets.ObbLoader.Script;
using Assets.Plugins.Android;
using UnityEngine;
using Xunit;

public class BootTests : SceneTest, IDisposable
{
	[Fact]
	public void OffAndroidTheBootSceneSkipsTheExpansionFileAndLoadsLevelOne()
	{
		Host.Build(() => new GameObject("ObbLoader").AddComponent<ObbLoader>());

		Assert.True(Host.RunUntil(() => Application.loadedLevel == 1, 5));
		Assert.Contains("Warning: Not Android! Skip OBB loading", Host.Log);
		Assert.Null(UnityEngine.Object.FindObjectOfType<ObbLoader>());
	}

	// A device with an empty expansion folder, and the game's file server on this machine.
	readonly string expansion = Path.Combine(Path.GetTempPath(), "obb-" + Guid.NewGuid().ToString("N"));
	readonly HttpListener server = new HttpListener();
	readonly string address;
	readonly byte[] obb = Enumerable.Range(0, 50000).Select(i => (byte)(i * 7)).ToArray();
	/// <summary>
	/// Set to false before booting to make the server answer 404 for the expansion file.
	/// </summary>
	bool fileOnServer = true;

	public BootTests()
	{
		// Listening on port 0 lets the system pick a free port; the probe stops so that
		// HttpListener can take that port for the server's address.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		server.Prefixes.Add(address);
		server.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	void Serve()
	{
		while (server.IsListening)
		{
			HttpListenerContext context;
			// GetContext throws once Dispose closes the listener, which ends this thread.
			try { context = server.GetContext(); } catch (Exception) { return; }
			string path = context.Request.Url.AbsolutePath;
			// The root path answers 200 as the connection check, and a path under /files/ ending
			// in .obb gets the test bytes while fileOnServer holds; anything else gets 404.
			byte[] body = path == "/" ? System.Text.Encoding.ASCII.GetBytes("<html itemscope itemtype=\"http://schema.org/WebPage\"><body></body></html>")
				: path.StartsWith("/files/") && path.EndsWith(".obb") && fileOnServer ? obb : null;
			context.Response.StatusCode = body == null ? 404 : 200;
			if (body != null) context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	public void Dispose()
	{
		// The Android flag and path are static, so they are reset here for the tests that follow.
		GooglePlayDownloader.Android = false;
		server.Close();
		if (Directory.Exists(expansion)) Directory.Delete(expansion, true);
	}

	ObbLoader BootOnAndroid()
	{
		GooglePlayDownloader.Android = true;
		GooglePlayDownloader.ExpansionPath = expansion;
		ObbLoader loader = null;
		Host.Build(() =>
		{
			loader = new GameObject("ObbLoader").AddComponent<ObbLoader>();
			loader.serverUrl = address + "files/";
			loader.connectionCheckUrl = address;
		});
		return loader;
	}

	// The download runs on its own thread: the frames wait a little for it, as a device would.
	static bool RunUntil(Func<bool> condition) { return Host.RunUntil(() => { Thread.Sleep(2); return condition(); }, 20); }

	[Fact]
	public void OnAndroidWithoutTheExpansionFileItIsDownloadedWrittenAndLevelOneLoads()
	{
		BootOnAndroid();

		Assert.True(RunUntil(() => Application.loadedLevel == 1));
		Assert.Equal(obb, File.ReadAllBytes(Path.Combine(expansion, GooglePlayDownloader.GetNameOfObbFile())));
		Assert.DoesNotContain(AndroidJavaObject.Calls, c => c.Contains("setMessage"));
	}

	[Fact]
	public void AFileMissingOnTheServerIsReportedWithTheVersionAndNoLevelLoads()
	{
		fileOnServer = false;
		var loader = BootOnAndroid();

		Assert.True(RunUntil(() => AndroidJavaObject.Calls.Any(c => c.Contains("setMessage"))));
		Assert.Contains("android/app/AlertDialog$Builder.setMessage(Resource file not found(" + GooglePlayDownloader.GetObbVersion() + "))", AndroidJavaObject.Calls);
		Host.RunSeconds(2);
		Assert.Equal(0, Application.loadedLevel);
		Assert.False(File.Exists(Path.Combine(expansion, GooglePlayDownloader.GetNameOfObbFile())));

		// The dialog's OK button closes the game.
		AndroidJavaObject.Proxies.Single().Invoke("onClick", new object[] { null, 0 });
		Host.RunFrames(1);
		Assert.True(Host.HasQuit);
	}
}
