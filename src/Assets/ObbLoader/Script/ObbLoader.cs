/*
 * Downloads the game's main expansion (OBB) file from a web server when it is missing on Android,
 * draws a progress bar while it downloads, and then loads the first game scene. Start either loads
 * the game straight away or starts the LoadObbFromOwnServer coroutine, which fills in
 * progressPercents for OnGUI to draw. Any failure shows a native Android alert that cannot be
 * cancelled. Its OK button calls ActivateForceQuit through PositiveButtonListner, which sets
 * isCloseGameNow, and the next Update then quits the application.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using Assets.Plugins.Android;
using UnityEngine;

namespace Assets.ObbLoader.Script
{
	public class ObbLoader : MonoBehaviour
	{
		private string expPath;
		private string mainPath;
		private Texture2D emptyTexture;
		private Texture2D progressTexture;
		private bool showProgressBar;
		private float progressPercents;
		private bool isDownloadingComplete;
		private bool isCloseGameNow;
		private ShowErrorDialogAndroid showErrorDialog;

		private readonly string errorNoInternetConnection = "The game have to download a resource file. Please connect device to the Internet and run the game again.";
		private readonly string errorInternetConnectionWasbroken = "Connection to the Internet is lost. Please connect device to the Internet and run the game again.";
		private readonly string errorNoSpaceEnough = "Not enough space on the device. Please free some space and run the game again.";
		private string errorFileOnServerNotFound = "Resource file not found";

		// The folder of the game's file server, and the page that tells whether the Internet is reachable.
		public string serverUrl = @"https://res.game-files.example/res/game_files/minichess/";
		public string connectionCheckUrl = "http://google.com";

		// Use this for initialization
		void Start()
		{
			// Each texture is 1x1, so the loops set a single pixel; GUI.DrawTexture stretches it
			// into a solid black track and a red fill.
			emptyTexture = new Texture2D(1, 1);
			for (int y = 0; y < emptyTexture.height; y++)
			{
				for (int x = 0; x < emptyTexture.width; x++)
				{
					emptyTexture.SetPixel(x, y, Color.black);
				}
			}
			emptyTexture.Apply();

			progressTexture = new Texture2D(1, 1);
			for (int y = 0; y < progressTexture.height; y++)
			{
				for (int x = 0; x < progressTexture.width; x++)
				{
					progressTexture.SetPixel(x, y, Color.red);
				}
			}
			progressTexture.Apply();

			// The game scene loads without a download when not on Android, when there is no
			// expansion path, or when the main OBB is already present.
			if (!GooglePlayDownloader.RunningOnAndroid())
			{
				Debug.LogWarning("Not Android! Skip OBB loading");
				StartGame();
				return;
			}

			expPath = GooglePlayDownloader.GetExpansionFilePath();
			if (expPath == null)
			{
				Debug.LogError("External storage is not available!");
				StartGame();
				return;
			}

			mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			if (mainPath != null)
			{
				StartGame();
				return;
			}
			else
			{
				// The dialog helper is created only on this path, and CheckInternetConnection,
				// isFileExistOnServer and the coroutine depend on it being set.
				showErrorDialog = new ShowErrorDialogAndroid(this);
				Directory.CreateDirectory(expPath);
				showProgressBar = true;
				StartCoroutine(LoadObbFromOwnServer());
			}
		}

		void OnGUI()
		{
			if (showProgressBar)
			{
				// The bar is half the screen wide, starts a quarter of the way across, and sits at
				// 1/18 of the height. For example, at 800x900 it starts at (200, 50), and a
				// progress of 0.374 fills 149.6 of its 400 pixels and shows "37%".
				var w = 0.5f;

				var startX = Screen.width * 0.25f;
				var startY = Screen.height * 0.5f / 9f;

				GUI.DrawTexture(new Rect(startX, startY, w * Screen.width, 19), emptyTexture);
				GUI.DrawTexture(new Rect(startX, startY, progressPercents * w * Screen.width, 19), progressTexture);
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;
				GUI.skin.label.fontSize = 12;
				GUI.Label(new Rect(startX, startY, w * Screen.width, 20), string.Format("Downloading resources {0}%", (int) (progressPercents * 100)));
			}
		}

		void Update()
		{
			// Quit is called from Update, on Unity's thread, and not from the Java click callback
			// that sets the flag.
			if (isCloseGameNow)
			{
				Application.Quit();
			}
		}

		private bool CheckInternetConnection(WWW dowloadingRequest, string url)
		{
			string google = GetHtmlFromUri(connectionCheckUrl);
			// This fails only when the download has made no progress and the probe page lacks the
			// marker text. GetHtmlFromUri returns an empty string on any error, so an unreachable
			// probe counts as lacking the marker.
			if (Math.Abs(dowloadingRequest.progress) <= 0.0 && !google.Contains("schema.org/WebPage"))
			{
				showErrorDialog.Show(errorNoInternetConnection);
				return false;
			}
			return true;
		}

		public bool isFileExistOnServer(string url)
		{
			try
			{
				WebRequest req = WebRequest.Create(url);
				WebResponse res = req.GetResponse();
			}
			catch (WebException we)
			{
				HttpWebResponse response = (HttpWebResponse) we.Response;
				if (response != null && response.StatusCode == HttpStatusCode.NotFound)
				{
					showErrorDialog.Show(String.Format(errorFileOnServerNotFound + "({0})", GooglePlayDownloader.GetObbVersion()));
					return false;
				}
			}
			return true;
		}

		IEnumerator LoadObbFromOwnServer()
		{
			yield return new WaitForSeconds(0.5f);

			string constNameOfObbFile = GooglePlayDownloader.GetNameOfObbFile();
			// The remote name is built from the OBB version, while the local file uses the name
			// the downloader reports.
			string constNameOfObbFileUrl = "main." + GooglePlayDownloader.GetObbVersion() + ".com.talrinix.game.full.minichess.obb";
			string url = serverUrl + constNameOfObbFileUrl;
			
			// Creating the WWW object starts the request, so the connectivity checks that follow
			// can read its progress.
			var www = new WWW(url);
			if (!CheckInternetConnection(www, url) || !isFileExistOnServer(url))
			{
				yield break;
			}

			showProgressBar = true;

			while (!www.isDone)
			{
				progressPercents = www.progress;
				yield return null;

			}

			if (!String.IsNullOrEmpty(www.error))
			{
				showErrorDialog.Show(errorInternetConnectionWasbroken);
				yield break;
			}
			else
			{
				showProgressBar = false;
			}

			if (String.IsNullOrEmpty(www.error))
			{
				string pathString = GooglePlayDownloader.GetExpansionFilePath() + "/" + constNameOfObbFile;

				try
				{
					File.WriteAllBytes(pathString, www.bytes);
				}
				catch (Exception)
				{
					showErrorDialog.Show(errorNoSpaceEnough);
					File.Delete(pathString);
					yield break;
				}

				GooglePlayDownloader.RunDummyActivity();
				yield return new WaitForSeconds(0.5f);

				StartGame();
			}
		}

		public string GetHtmlFromUri(string resource)
		{
			string html = string.Empty;
			var req = (HttpWebRequest) WebRequest.Create(resource);
			try
			{
				using (var resp = (HttpWebResponse) req.GetResponse())
				{
					// Statuses from 200 to 298 count as success.
					bool isSuccess = (int) resp.StatusCode < 299 && (int) resp.StatusCode >= 200;

					if (isSuccess)
					{
						using (var reader = new StreamReader(resp.GetResponseStream()))
						{
							// At most the first 80 characters are read, which is enough for the
							// marker test. Slots the reader does not fill stay '\0' and are still
							// appended.
							char[] cs = new char[80];
							reader.Read(cs, 0, cs.Length);
							foreach (var ch in cs)
							{
								html += ch;
							}
						}
					}
				}
			}
			catch
			{
				return String.Empty;
			}
			return html;
		}

		void StartGame()
		{
			// This loads the scene with build index 1.
			Application.LoadLevel(1);
		}

		public void ActivateForceQuit()
		{
			this.isCloseGameNow = true;
		}
	}

	public class ShowErrorDialogAndroid
	{
		private ObbLoader loader;

		public ShowErrorDialogAndroid(ObbLoader loader)
		{
			this.loader = loader;
		}

		public void Show(string error)
		{
			var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			try
			{
				var current_activity = jc.GetStatic<AndroidJavaObject>("currentActivity");

				// The dialog is built inside runOnUiThread so the Android UI calls run on the
				// activity's UI thread.
				current_activity.Call("runOnUiThread", new AndroidJavaRunnable(delegate
																			{
																				var dialogBuild =
																					new AndroidJavaObject("android/app/AlertDialog$Builder", current_activity);
																				dialogBuild.Call<AndroidJavaObject>("setTitle", "Error");
																				dialogBuild.Call<AndroidJavaObject>("setMessage", error);
																				// Because the dialog cannot be cancelled, OK is the
																				// only way out, and it closes the game.
																				dialogBuild.Call<AndroidJavaObject>("setCancelable", false);
																				dialogBuild.Call<AndroidJavaObject>("setPositiveButton", "OK", new PositiveButtonListner(loader));
																				var dialog = dialogBuild.Call<AndroidJavaObject>("create");
																				dialog.Call("show");
																			}));
			}
			finally
			{
				if (jc != null)
				{
					jc.Dispose();
				}
			}
		}
	}

	public class PositiveButtonListner : AndroidJavaProxy
	{
		private ObbLoader loader;

		public PositiveButtonListner(ObbLoader loader) : base("android.content.DialogInterface$OnClickListener")
		{
			this.loader = loader;
		}
		/// <summary>
		/// The Java OnClickListener interface calls this when OK is pressed. It ignores both
		/// arguments.
		/// </summary>
		public void onClick(AndroidJavaObject obj, int value)
		{
			loader.ActivateForceQuit();
		}
	}

}
