// The start: the host's part. Loads the first scene, runs frames, delivers typed button presses
// and app pause/resume, and prints what is on screen after each line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// The first scene: a canvas with the screen manager and the game's boot code.
	/// </summary>
	public static GameObject LoadScene()
	{
		var canvas = new GameObject("Canvas");
		((RectTransform)canvas.transform).sizeDelta = new Vector2(540, 960);
		canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
		canvas.AddComponent<ScreenManager>();
		canvas.AddComponent<Bootstrap>();
		Engine.Frame();
		return canvas;
	}

	private static void Show(GameObject canvas)
	{
		Console.WriteLine("== screen: " + ScreenManager.Instance.GetCurrentScreen().gameObject.name + " | popups: " + string.Join(", ", canvas.GetComponentsInChildren<PopupBase>().Select(p => p.gameObject.name)));
		Console.Write(Engine.Describe(canvas));
		Level level = UnityEngine.Object.FindObjectOfType<Level>();
		if (level != null)
		{
			Console.Write(Engine.Describe(level.gameObject));
		}
	}

	public static void Main()
	{
		GameObject canvas = LoadScene();
		Show(canvas);
		for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				continue;
			}
			try
			{
				string error = null;
				switch (words[0])
				{
					case "wait":
						Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
						break;
					case "pause":
					case "resume":
						Engine.Pause(words[0] == "pause");
						break;
					default:
						error = words.Length < 2 ? "type <object> <method> [int], wait <seconds>, pause, resume or quit"
							: Engine.Press(words[0], words[1], words.Skip(2).Select(w => (object)int.Parse(w)).ToArray());
						break;
				}
				if (error != null)
				{
					Console.WriteLine(error);
					continue;
				}
				Engine.Frame();
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e);
			}
			Show(canvas);
		}
	}
}
