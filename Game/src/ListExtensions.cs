using System.Collections.Generic;

public static class ListExtensions
{
    /// <summary>
    /// Removes item i in O(1) by moving the last item into its place; the order is not kept.
    /// </summary>
    public static void RemoveSwap<T>(this List<T> list, int i)
    {
        int last = list.Count - 1;
        list[i] = list[last];
        list.RemoveAt(last);
    }
}
