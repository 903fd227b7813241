using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Core.Localisation
{
	/// <summary>
	/// Strings from Resources/Data/Strings, one "key=text" a line. A missing key gives the key itself.
	/// </summary>
	public static class TextManager
	{
		private static Dictionary<string, string> s_strings;

		public static string Get(string key)
		{
			s_strings ??= Resources.Load<TextAsset>("Data/Strings").text.Split('\n').Where(l => l.Contains('=')).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1).TrimEnd('\r'));
			return s_strings.TryGetValue(key, out string text) ? text : key;
		}
	}
}
