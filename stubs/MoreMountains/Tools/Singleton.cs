// A plain stand-in of the runner engine asset's Singleton: the scene's T, or a new one.
using UnityEngine;

namespace MoreMountains.Tools
{
	public static class Singleton<T> where T : Component
	{
		public static T Instance
		{
			get
			{
				T instance = Object.FindObjectOfType<T>();
				if (instance == null)
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				return instance;
			}
		}
	}
}
