namespace EvrarioObjects
{
	/// <summary>
	/// An unlockable item. It unlocks when the player's XP reaches its xp; an xp of -1 unlocks only as a prize.
	/// </summary>
	public class InventoryItem
	{
		public string clientID;
		public string category;
		public int rarity;
		public int xp;
	}

	public class BeatAccessor : InventoryItem
	{
	}
}
