// Stand-in of the analytics backend: prints each event with its parameters.
using System.Linq;
using UnityEngine;

namespace Core.Analytics
{
	public static class Dispatcher
	{
		public class Param
		{
			public readonly string name;
			public readonly object value;

			public Param(string name, object value)
			{
				this.name = name;
				this.value = value;
			}
		}

		public static void SendEvent(string eventName, params Param[] parameters)
		{
			Debug.Log("analytics: " + eventName + string.Concat(parameters.Select(p => " " + p.name + "=" + p.value)));
		}

		public static void SendEvent(string eventName, string key, object value)
		{
			SendEvent(eventName, new Param(key, value));
		}
	}
}
