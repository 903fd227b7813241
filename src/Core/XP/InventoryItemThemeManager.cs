using System.Linq;
using Core.Utils;
using EvrarioObjects;

namespace Core.XP
{
	public class InventoryItemThemeManager : MonoSingleton<InventoryItemThemeManager>
	{
		/// <summary>
		/// The first unlocked item of the category is the one in use.
		/// </summary>
		public InventoryItem GetCurrentlyEquippeditemFromCatagory(string category)
		{
			return XPManager.Instance.GetItems().FirstOrDefault(i => i.category == category && XPManager.Instance.IsItemUnlocked(i));
		}
	}
}
