// List, array and random helpers.
using System;
using System.Collections.Generic;

namespace Evsalor.Utils
{
	public static class CollectionExtensions
	{
		/// <summary>
		/// The indices of all the items that match, in list order.
		/// </summary>
		public static List<int> FindAllIndex<T>(this List<T> list, Predicate<T> match)
		{
			List<int> indices = new List<int>();
			for (int i = 0; i < list.Count; i++)
			{
				if (match(list[i]))
					indices.Add(i);
			}
			return indices;
		}

		/// <summary>
		/// Sets every item to value.
		/// </summary>
		public static void Init<T>(this T[] array, T value)
		{
			for (int i = 0; i < array.Length; i++)
				array[i] = value;
		}

		/// <summary>
		/// Replaces every item equal to oldValue with newValue.
		/// </summary>
		public static void ReplaceAll<T>(this T[] array, T oldValue, T newValue)
		{
			EqualityComparer<T> comparer = EqualityComparer<T>.Default;
			for (int i = 0; i < array.Length; i++)
			{
				if (comparer.Equals(array[i], oldValue))
					array[i] = newValue;
			}
		}

		/// <summary>
		/// Puts the items of the list in a random order (Fisher-Yates).
		/// </summary>
		public static void Shuffle<T>(this Random random, List<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = random.Next(i + 1);
				T item = list[i];
				list[i] = list[j];
				list[j] = item;
			}
		}
	}
}
