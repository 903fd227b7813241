/*
 * Loads beats and other items from one JSON asset at first use into a single array, beats first.
 * XP and per-item unlock flags are kept in SaveDataManager. An item counts as unlocked either by
 * reaching its XP threshold or by a stored flag, so a prize unlock holds whatever the XP.
 */
using System;
using System.Linq;
using Core.Utils;
using EvrarioObjects;
using UnityEngine;

namespace Core.XP
{
	/// <summary>
	/// The player's XP and the items of Resources/Data/Items.
	/// </summary>
	public class XPManager : MonoSingleton<XPManager>
	{
		private const string XP = "xp";
		private const string ITEM_UNLOCKED = "item_unlocked";

		private InventoryItem[] m_items;

		private class ItemData
		{
			public BeatAccessor[] beats;
			public InventoryItem[] items;
		}

		protected override void Init()
		{
			ItemData data = JsonUtility.FromJson<ItemData>(Resources.Load<TextAsset>("Data/Items").text);
			m_items = data.beats.Concat(data.items).ToArray();
		}

		public InventoryItem[] GetItems()
		{
			return m_items;
		}

		public int GetXP()
		{
			return SaveDataManager.GetInt(XP, 0);
		}

		public void GiveXP(int xp)
		{
			SaveDataManager.SetInt(XP, GetXP() + xp);
		}

		public bool IsItemUnlocked(InventoryItem item)
		{
			// Example: an item with xp 100 is unlocked at 120 XP; an item with xp -1 fails the
			// first test at any XP and needs its flag.
			return (item.xp >= 0 && GetXP() >= item.xp) || SaveDataManager.GetInt(ITEM_UNLOCKED, item.clientID, 0) == 1;
		}

		public bool HasUnlockedAllItems()
		{
			return m_items.All(IsItemUnlocked);
		}

		public int GetNumOfItemsInRarityLeftToUnlock(int[] rarities)
		{
			return m_items.Count(i => Array.IndexOf(rarities, i.rarity) >= 0 && !IsItemUnlocked(i));
		}

		/// <summary>
		/// Unlocks and returns the first locked item of the given rarities (any rarity when null), or null.
		/// </summary>
		public InventoryItem GetItemBasedOnRarity(int[] rarities)
		{
			// Picks in array order, so beats come before other items of the same rarity.
			InventoryItem item = m_items.FirstOrDefault(i => (rarities == null || Array.IndexOf(rarities, i.rarity) >= 0) && !IsItemUnlocked(i));
			if (item != null)
			{
				SaveDataManager.SetInt(ITEM_UNLOCKED, item.clientID, 1);
			}
			return item;
		}
	}
}
