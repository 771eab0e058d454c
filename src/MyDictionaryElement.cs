using System;

/// <summary>
/// One key-value pair of MyDictionary, serializable so Unity saves it with the dictionary.
/// </summary>
[Serializable]
public class MyDictionaryElement<TKey, TValue>
{
    public TKey Key;
    public TValue Value;

    public MyDictionaryElement(TKey key, TValue value)
    {
        Key = key;
        Value = value;
    }
}
