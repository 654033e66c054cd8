// Stand-in for the Sort_NonAlloc list extension: a stable in-place insertion sort by a comparison.
using System;
using System.Collections.Generic;

public static class ListSortExtensions
{
	public static void Sort_NonAlloc<T>(this List<T> list, Comparison<T> comparison)
	{
		for (int i = 1; i < list.Count; i++) {
			T item = list[i];
			int j = i - 1;
			while (j >= 0 && comparison(list[j], item) > 0) {
				list[j + 1] = list[j];
				j--;
			}
			list[j + 1] = item;
		}
	}
}
