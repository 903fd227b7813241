namespace LooperServerObject
{
	public class Level
	{
		public string objectID;
		public string levelResourceID;
		public int world;
		public bool special;
		public int xp;
		public Beat[] beats;
	}

	/// <summary>
	/// A ball to spawn: its track, where on the loop (0 to 1), its direction and whether its spawn point shows.
	/// </summary>
	public class Beat
	{
		public int track;
		public float position;
		public bool forward;
		public bool visible;
	}

	public class LevelBezierInfo
	{
		public string levelResourceID;
		public string imageUrl;
		public Track[] tracks;
	}

	/// <summary>
	/// A closed loop: a circle.
	/// </summary>
	public class Track
	{
		public float x;
		public float y;
		public float radius;
	}
}
