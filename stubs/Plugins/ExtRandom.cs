// Stand-in for the Unify-wiki ExtRandom<T> script (not the maker's code): random picks on UnityEngine.Random.
using System.Collections.Generic;
using UnityEngine;

public class ExtRandom<T>
{
	public static T Choice(T[] items)
	{
		return items[Random.Range(0, items.Length)];
	}

	// A new list with the items in random order (Fisher-Yates).
	public static List<T> Shuffle(List<T> items)
	{
		List<T> shuffled = new List<T>(items);
		for (int i = shuffled.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T swap = shuffled[i];
			shuffled[i] = shuffled[j];
			shuffled[j] = swap;
		}
		return shuffled;
	}

	public static bool SplitChance()
	{
		return Random.Range(0, 2) == 0;
	}
}
