/*
 * Parses the game settings JSON from a resource text asset when the singleton is first used, then
 * returns that parsed object to each caller.
 */
using Core.Utils;
using LooperServerObject;
using UnityEngine;

/// <summary>
/// Serves the settings that ship in Resources/Data/GameSettings.
/// </summary>
public class LooperGameSettingsManager : MonoSingleton<LooperGameSettingsManager>
{
	private LooperGameSettings m_settings;

	protected override void Init()
	{
		m_settings = JsonUtility.FromJson<LooperGameSettings>(Resources.Load<TextAsset>("Data/GameSettings").text);
	}

	public LooperGameSettings GetGameSettings()
	{
		return m_settings;
	}
}
