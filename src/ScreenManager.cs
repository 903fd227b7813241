using System.Collections.Generic;
using Core.Utils;
using UnityEngine;

/// <summary>
/// A stack of screens under the canvas that holds this component. Only the top screen is active.
/// </summary>
public class ScreenManager : MonoSingleton<ScreenManager>
{
	private readonly List<UI.Screen> m_stack = new List<UI.Screen>();

	public UI.Screen PushScreen(UI.Screen screen)
	{
		if (m_stack.Count > 0)
		{
			GetCurrentScreen().gameObject.SetActive(false);
		}
		UI.Screen instance = Instantiate(screen, transform);
		m_stack.Add(instance);
		return instance;
	}

	public UI.Screen ReplaceScreen(UI.Screen screen)
	{
		Destroy(GetCurrentScreen().gameObject);
		m_stack.RemoveAt(m_stack.Count - 1);
		return PushScreen(screen);
	}

	public void PopScreen()
	{
		Destroy(GetCurrentScreen().gameObject);
		m_stack.RemoveAt(m_stack.Count - 1);
		GetCurrentScreen().gameObject.SetActive(true);
	}

	public int GetScreenStackCount()
	{
		return m_stack.Count;
	}

	public UI.Screen GetCurrentScreen()
	{
		return m_stack[m_stack.Count - 1];
	}
}
