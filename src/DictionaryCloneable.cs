/*
 * Dictionary subclass that keeps one reusable copy of another dictionary; DeepClone refills that
 * copy from origin and returns it, so every call after the first hands back the same instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class DictionaryCloneable<TKey, TValue> : Dictionary<TKey, TValue>
{
    /// <summary>
    /// 克隆字典
    /// </summary>
    private Dictionary<TKey, TValue> clonalDictionary;
    public Dictionary<TKey,TValue> ClonealDict
    {
        get { return clonalDictionary; }
    }
    public Dictionary<TKey, TValue> DeepClone(Dictionary<TKey, TValue> origin)
    {
        if (clonalDictionary == null)
        {
            clonalDictionary = new Dictionary<TKey, TValue>(origin);
        }
        else
        {
            if (clonalDictionary.Count > 0)
                clonalDictionary.Clear();
            // Keys and values are copied as they are, so reference-type values stay shared with
            // origin.
            foreach (KeyValuePair<TKey,TValue> kvp in origin)
            {
                clonalDictionary.Add(kvp.Key, kvp.Value);
            }
        }
        return clonalDictionary;
    }


}
