/*
 * Lets Unity serialize a Dictionary through two parallel lists. OnBeforeSerialize rewrites both
 * lists from the current pairs in enumeration order, and OnAfterDeserialize clears the dictionary
 * and adds pair i from index i of each list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
    [SerializeField]
    private List<TKey> keys = new List<TKey>();

    [SerializeField]
    private List<TValue> values = new List<TValue>();

    public void OnBeforeSerialize()
    {
        this.keys.Clear();
        this.values.Clear();
        foreach (var pair in this)
        {
            this.keys.Add(pair.Key);
            this.values.Add(pair.Value);
        }
    }

    public void OnAfterDeserialize()
    {
        this.Clear();

        // Pairing by index needs equal counts; Add also throws on a duplicate key.
        if (this.keys.Count != this.values.Count) throw new Exception(string.Format("there are {0} keys and {1} values after deserialization. Make sure that both key and value types are serializable.", this.keys.Count, this.values.Count));

        for (int i = 0; i < this.keys.Count; i++) this.Add(this.keys[i], this.values[i]);
    }

    public SerializableDictionary() {}
}
