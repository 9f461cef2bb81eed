using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SRDebugger;
using SRDebugger.Internal;
using SRDebugger.Services;
using SRF;
using SRF.Service;
using UnityEngine;
using UnityEngine.UI;

namespace ITBugReporter
{
	/// <summary>
	/// Sends a bug report as a Trello card on a list named after its category, with the save,
	/// console log and an optional screenshot.
	/// </summary>
	public class ITBugReporterManager : MonoBehaviour
	{
		public delegate void PanelVisibilityChangedHandler(bool inIsVisible);

		private int _bugReportCount;

		private string _lastSubmittedBugReportLink = string.Empty;

		public RawImage screenshotPreview;

		// NOTE: Is there a better way to manage connections between views (panels) of the bug reporter?
		//       It's not the cleanest way, but it's the safest and simplest implementation
		public PanelVisibilityChangedHandler PanelVisibilityChanged;

		private string ActiveFileName
		{
			// The count rises after each submission, giving 0_Screenshot.png, then
			// 1_Screenshot.png, and so on.
			get { return _bugReportCount + "_Screenshot.png"; }
		}

		private string LastSubmittedBugReportLink
		{
			get { return _lastSubmittedBugReportLink; }
			set
			{
				// A non-empty link is also copied to the system clipboard.
				_lastSubmittedBugReportLink = value;

				// NOTE: For the lack of a better way to save this link,
				//       it'll be saved to Clipboard AND displayed in the panel
				//       for the user to click on.

				if (!string.IsNullOrEmpty(_lastSubmittedBugReportLink))
				{
					GUIUtility.systemCopyBuffer = _lastSubmittedBugReportLink;
				}
			}
		}

		private string OutputPath
		{
			get { return Application.persistentDataPath + "/BugReportScreenshots/"; }
		}

		private void Awake()
		{
			// Nuke the directory to make sure we don't have
			// any sneaky leftover screenshots to worry about
			if (!string.IsNullOrEmpty(OutputPath) && Directory.Exists(OutputPath))
			{
				// Recursively deletes screenshots left from earlier sessions each time this wakes.
				Directory.Delete(OutputPath, true);
			}
		}

		private void OnGUI()
		{
			// NOTE: GUI is only serving as a temporary placeholder for now until we have
			//       a real UI (unless the label gets stripped for release builds)
			if (!string.IsNullOrEmpty(LastSubmittedBugReportLink))
			{
				// Clicking the button opens the last submitted card.
				if (GUILayout.Button(LastSubmittedBugReportLink))
				{
					Application.OpenURL(LastSubmittedBugReportLink);
				}
			}
		}

		// This is to delay taking screenshot by a frame so menu is not included in the shot
		public void CaptureBugScreenshotAndThenOpenPanel()
		{
			CaptureBugScreenshot();

			StartCoroutine(WaitAFrame());
		}

		/// <summary>
		/// Renders the main camera offscreen at its pixel size. It returns PNG bytes and also shows
		/// the image in screenshotPreview.
		/// </summary>
		public byte[] CaptureBugScreenshot()
		{
			// Get a ref to our camera
			Camera cam = Camera.main;

			// Setup RenderTexture
			int resWidth = cam.pixelWidth;
			int resHeight = cam.pixelHeight;

			// WARNING: This can cause a crash if the resSize is too large. On test Hero 5 this trigged at 1000 by 1000?
			RenderTexture renderTexture = new RenderTexture(resWidth, resHeight, 32, RenderTextureFormat.ARGB32);
			// targetTexture must be cleared afterwards, or the camera keeps rendering offscreen.
			cam.targetTexture = renderTexture;
			Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);

			// Render target texture to 2D
			cam.Render();

			// Copy our render to an actual texture
			RenderTexture.active = renderTexture;
			// ReadPixels reads from RenderTexture.active, which is set just above.
			screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
			screenShot.Apply();

			Rect spriteRect = new Rect(0.0f, 0.0f, screenShot.width, screenShot.height);

			// Clean up target crap
			cam.targetTexture = null;
			RenderTexture.active = null;
			// Only the render texture is freed. The Texture2D lives on as the preview.
			Destroy(renderTexture);

			// Encode to bytes
			byte[] png = screenShot.EncodeToPNG();

			// The previous capture is freed as this one takes its place.
			if (screenshotPreview.texture)
			{
				Destroy(screenshotPreview.texture);
			}
			screenshotPreview.texture = screenShot;

			// Return PNG bytes
			return png;
		}

		// Use this to refresh screenshot preview from the bug reporter panel after taking a bug report screenshot
		public void UpdateScreenShotPreview()
		{
			CaptureBugScreenshot();
		}

		// NOTE: Wait a frame so screenshot is not blurred by the UI panel in background
		private IEnumerator WaitAFrame()
		{
			yield return null;
		}

		public void OnClickSubmit(ITBugReport inBugReport, bool attachScreenCap, string category)
		{
			StartCoroutine(SubmitBugReport_Coroutine(inBugReport, null, attachScreenCap, category));
		}

		public void OnClickSubmit(ITBugReport inBugReport, Action inOnCompleteAction, bool attachScreenCap, string category)
		{
			StartCoroutine(SubmitBugReport_Coroutine(inBugReport, inOnCompleteAction, attachScreenCap, category));
		}

		private IEnumerator SubmitBugReport_Coroutine(ITBugReport inBugReport, Action inOnCompleteAction, bool attachScreenCap, string category)
		{
			// Waits for the end of the frame so this frame's rendering has finished.
			yield return new WaitForEndOfFrame();
		
			string filename = ActiveFileName;

			float startTime = Time.realtimeSinceStartup;
		
			// Polls every 0.25 s for up to 5 s, then carries on whether or not the file appeared.
			while (!File.Exists(OutputPath + filename))
			{
				if (Time.realtimeSinceStartup - startTime > 5)
				{
					break;
				}
		
				yield return new WaitForSecondsRealtime(0.25f);
			}

			string consoleAndSystemInfoFileName = _bugReportCount + "_ConsoleAndSystemInfo.txt";

			// Offline, nothing is sent, but the count still advances and the callback still runs.
			if (Application.internetReachability != NetworkReachability.NotReachable)
			{
				byte[] imageData = null;

				if (attachScreenCap)
				{
					imageData = CaptureBugScreenshot();
				}

				Trello.Trello trello = new Trello.Trello("YOUR_TRELLO_API_KEY", "YOUR_TRELLO_API_TOKEN");

				// Boards and lists are fetched before one is picked by name.
				yield return StartCoroutine(trello.populateBoards());

				trello.setCurrentBoard("Heli Game Bug Reports");

				yield return StartCoroutine(trello.populateLists());

				// NOTE: The target list depends on category the bug belongs to (Art, Audio etc.)
				string targetList = category;

				trello.setCurrentList(targetList);
			    
				Trello.TrelloCard card = trello.newCard();
				card.name = inBugReport.Title;

				card.desc = inBugReport.Email + "\n\n" + inBugReport.Description + "\n\nConsole:\n\n" + GetConsoleLog(5);

				yield return StartCoroutine(trello.uploadCard(card));
				
				// Save to the persistent data path as debug_save_1.bin
				SaveGame.DebugSave("_1");
				
				string savePath = Application.persistentDataPath + "/debug_save_1.bin";
				
				FileStream stream = File.OpenRead(savePath);
				
				var data = new Byte[stream.Length];
				stream.Read(data, 0, (int)stream.Length);
				stream.Close();
				
				// The attachment name differs from the file name on disk.
				yield return StartCoroutine(trello.postAttachment(card, data, "ever_save.bin", "text/plain"));
				yield return StartCoroutine(trello.postAttachment(card, GetDetails(), consoleAndSystemInfoFileName, "text/plain"));

				if ((imageData != null) && (imageData.Length > 0))
				{
					yield return StartCoroutine(trello.postAttachment(card, imageData, "screenshot.png", "image/png"));
				}
				else
				{
					Debug.LogWarning("Screenshot wasn't generated, skipping");
				}

				// card.id is read only after the upload has finished.
				LastSubmittedBugReportLink = "https://trello.com/c/" + card.id;
			}

			// Advances after every attempt, online or not, so the next file names differ.
			_bugReportCount++;

			if (inOnCompleteAction != null)
			{
				inOnCompleteAction();
			}
		}
		
		// NOTE: Build Info + System Info + Console
		private string GetDetails()
		{
			var stringBuilder = new StringBuilder();
			
			stringBuilder.AppendLine(GetBuildInfo());

			stringBuilder.AppendLine("\nSystem Info:\n");
			stringBuilder.AppendLine(GetSystemInfo());

			stringBuilder.AppendLine("\nConsole:\n");
			stringBuilder.AppendLine(GetConsoleLog());

			return stringBuilder.ToString();
		}

		[ContextMenu("DEBUG_PrintConsoleLog")]
		private void DEBUG_PrintConsoleLog()
		{
			Debug.Log(GetConsoleLog(10));
		}

		// NOTE: maxEntries <= 0 will return all entries
		private string GetConsoleLog(int maxEntries = -1)
		{
			var stringBuilder = new StringBuilder();

			SRDebugger.IReadOnlyList<ConsoleEntry> logEntries = SRDebugger.Internal.Service.Console.Entries;

			for (int i = maxEntries > 0 ? Math.Max(0, logEntries.Count - maxEntries) : 0; i < logEntries.Count; i++)
			{
				// NOTE: Stack trace is always included since ConsoleEntry doesn't have isDebugBuild option available
				stringBuilder.AppendLine(logEntries[i].Message + "\n" + logEntries[i].StackTrace);
			}

			return stringBuilder.ToString();
		}

		[ContextMenu("DEBUG_PrintSystemInfo")]
		private void DEBUG_PrintSystemInfo()
		{
			Debug.Log(GetSystemInfo());
		}

		private string GetSystemInfo()
		{
			var stringBuilder = new StringBuilder();

			Dictionary<string, Dictionary<string, object>> info =
				SRServiceManager.GetService<ISystemInformationService>().CreateReport(false);

			foreach (KeyValuePair<string, Dictionary<string, object>> section in info)
			{
				foreach (KeyValuePair<string, object> entry in section.Value)
				{
					// One line per entry, as "section : key, value".
					stringBuilder.AppendLine(section.Key + " : " + entry.Key + ", " + entry.Value);
				}
			}

			return stringBuilder.ToString();
		}

		private string GetBuildInfo()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine(GameVersion.GetVersionString());
			return stringBuilder.ToString();
		}
	}
}
