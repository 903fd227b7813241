using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tile per level, special or normal, in world order. Tiles show the saved progress each time the screen shows.
/// </summary>
public class LevelSelectScreenLooper : UI.Screen
{
	[SerializeField] private LevelSelectNormalCell m_normalCellModel;
	[SerializeField] private SpecialLevelCell m_specialCellModel;
	[SerializeField] private Transform m_grid;

	private readonly List<LevelSelectCellBase> m_cells = new List<LevelSelectCellBase>();

	protected override void Awake()
	{
		base.Awake();
		for (int i = 0; LevelManager.Instance.IsLevelValid(i); i++)
		{
			LevelSelectCellBase cell = LevelManager.Instance.IsLevelSpecial(i) ? Instantiate<LevelSelectCellBase>(m_specialCellModel, m_grid) : Instantiate<LevelSelectCellBase>(m_normalCellModel, m_grid);
			cell.gameObject.name = "Level" + i;
			m_cells.Add(cell);
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		for (int i = 0; i < m_cells.Count; i++)
		{
			ConfigureCell(i);
		}
	}

	private void ConfigureCell(int level)
	{
		// Worlds are shown counted from 1.
		m_cells[level].Configure(LevelManager.Instance.GetLevel(level).world + 1, level, LevelManager.Instance.HasPurchasedAllLevels());
	}

	public void SpecialLevelUnlock(int level)
	{
		ConfigureCell(level);
	}
}
