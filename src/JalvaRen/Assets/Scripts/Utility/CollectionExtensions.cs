/*
 * Fill helpers: the list version appends one value count times, the array version overwrites every
 * slot, and the dictionary version either seeds every enum key or overwrites the values already
 * present.
 */
using System.Collections.Generic;
using System;

public static class ListExtensions {
    public static void Populate<T>(this List<T> list, T item, int count)
    {
        for(int i = 0; i < count; i++)
        {
            list.Add(item);
        }
    }
}
public static class ArrayExtensions
{
    public static void Populate<T>(this T[] a, T value)
    {
        for (int i = 0; i < a.Length; i++)
        {
            a[i] = value;
        }
    }
}

public static class DictionaryExtensions
{
    public static void Populate<TKey, T>(this Dictionary<TKey, T> d, T value)
    {
        // An empty dictionary gets one entry per value of the enum TKey; Enum.GetValues throws if
        // TKey is not an enum.
        if(d.Count == 0)
        {
            if (Enum.GetValues(typeof(TKey)).Length > 0)
            {
                foreach (TKey key in Enum.GetValues(typeof(TKey)))
                {
                    d[key] = value;
                }
            }
        }
        else
        {
            // The keys are copied first so the dictionary is not written while its key collection
            // is being enumerated.
            List<TKey> keys = new List<TKey>(d.Keys);
            foreach (TKey key in keys)
            {
                d[key] = value;
            }
        }
    }
}
