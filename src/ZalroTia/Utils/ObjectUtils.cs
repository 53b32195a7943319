// Helpers for game objects and components.
using System.Collections.Generic;
using UnityEngine;

namespace ZalroTia.Utils
{
	public static class ObjectUtils
	{
		/// <summary>
		/// Destroys the object (a game object, or just a component), if there is one.
		/// </summary>
		public static void SafeDestroy(this Object obj)
		{
			if (obj != null)
				Object.Destroy(obj);
		}

		/// <summary>
		/// Destroys the game object the component is on, if there is a component.
		/// </summary>
		public static void SafeDestroyGameObject(this Component component)
		{
			if (component != null)
				Object.Destroy(component.gameObject);
		}

		/// <summary>
		/// The direct children of the game object.
		/// </summary>
		public static List<GameObject> GetChildren(GameObject gameObject)
		{
			List<GameObject> children = new List<GameObject>();
			for (int i = 0; i < gameObject.transform.childCount; i++)
				children.Add(gameObject.transform.GetChild(i).gameObject);
			return children;
		}
	}
}
