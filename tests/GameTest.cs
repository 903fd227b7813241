/*
 * Base fixture for the game tests. Each constructor resets the engine, points LOOPER_PREFS at a
 * new temp file, captures console output and loads the scene canvas. Helpers press named handlers
 * and advance frames or time, then read the current screen, label texts and objects back from that
 * canvas. Test parallelization is disabled because the engine, the environment variable and the
 * console writer are process-wide.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the start command does, on save data of its own.
/// </summary>
public abstract class GameTest
{
	protected readonly StringWriter m_output = new StringWriter();
	protected GameObject m_canvas;

	protected GameTest()
	{
		Engine.Reset();
		// A new temp file per test keeps one test's saved data from reaching the next.
		Environment.SetEnvironmentVariable("LOOPER_PREFS", Path.GetTempFileName());
		Console.SetOut(m_output);
		m_canvas = Program.LoadScene();
	}

	protected void Restart()
	{
		Engine.Reset();
		m_canvas = Program.LoadScene();
	}

	protected void Press(string objectName, string method, params object[] args)
	{
		// A non-null result from Engine.Press fails the test, so a press that does not go through
		// cannot slip by.
		Assert.Null(Engine.Press(objectName, method, args));
		Engine.Frame();
	}

	protected void OpenLevel(int level)
	{
		Press("StartScreen", "OnPlayPressed");
		Press("Level" + level, "OnPressed");
	}

	protected void Tap(float waitAfter)
	{
		Press("GameScreen", "OnScreenPressed");
		Engine.Run(waitAfter);
	}

	protected string Output => m_output.ToString();

	protected string Screen => ScreenManager.Instance.GetCurrentScreen().gameObject.name;

	protected string Text(string objectName)
	{
		// Last picks the final match, so a later object with the same name wins; no match throws.
		return m_canvas.GetComponentsInChildren<Text>().Last(t => t.gameObject.name == objectName).text;
	}

	protected bool Shows(string objectName)
	{
		// Without the include-inactive flag, a hidden object counts as not shown.
		return m_canvas.GetComponentsInChildren<Transform>().Any(t => t.gameObject.name == objectName);
	}

	protected GameObject Find(string objectName)
	{
		// Unlike Shows, this includes inactive objects, so it can reach hidden buttons and
		// children.
		return m_canvas.GetComponentsInChildren<Transform>(true).Last(t => t.gameObject.name == objectName).gameObject;
	}
}
