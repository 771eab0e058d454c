/*
 * A serializable list of key-value pairs that Unity can store in a component. Lookups scan the
 * list linearly using Equals. Add appends without checking for duplicates, so Get returns the
 * first matching pair, or default when nothing matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class MyDictionary<TKey, TValue>
{
    public List<MyDictionaryElement<TKey, TValue>> elements;

    public MyDictionary()
    {
        elements = new List<MyDictionaryElement<TKey, TValue>>();
    }

    public void Add(TKey key, TValue element)
    {
        elements.Add(new MyDictionaryElement<TKey, TValue>(key, element));
    }
    public TValue Get(TKey key)
    {
        foreach (var item in elements)
        {
            if (item.Key.Equals(key))
            {
                return item.Value;
            }
        }
        return default;
    }

    public bool ContainsKey(TKey key)
    {
        foreach (var item in elements)
        {
            if (item.Key.Equals(key))
            {
                return true;
            }
        }
        return false;
    }
}
