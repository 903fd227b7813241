using UnityEngine;

namespace Core.Utils
{
	/// <summary>
	/// The first use finds the instance in the scene, or creates an object for it, then calls Init once.
	/// </summary>
	public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>, new()
	{
		private static T s_instance;

		public static T Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
					s_instance.Init();
				}
				return s_instance;
			}
		}

		protected virtual void Init()
		{
		}
	}
}
