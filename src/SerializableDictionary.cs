using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization;

public static class SerializableDictionary
{
    #region Serializable Dictionary storage primitives
    // WARNING: Don't change the types or order of these fields between versions, it WILL break serialization.
    public class Storage<T> : SerializableDictionaryBase.Storage
    {
        /// <summary>
        /// Unity serializes this by field name, so renaming data drops values already saved in
        /// scenes and assets.
        /// </summary>
        public T data;
    }
    #endregion
}

/// <summary>
/// Simple serializable dictionary. Not a fully featured dictionary, only supports what Unity can serialize.
/// </summary>
/// <typeparam name="TKey">Key type.</typeparam>
/// <typeparam name="TValue">Value type.</typeparam>
/// <remarks>
/// Keys must be serializable.
/// </remarks>
[Serializable]
public class SerializableDictionary<TKey, TValue> : SerializableDictionaryBase<TKey, TValue, TValue>
{
    public SerializableDictionary() { }
    public SerializableDictionary(IDictionary<TKey, TValue> dict) : base(dict) { }
    protected SerializableDictionary(SerializationInfo info, StreamingContext context) : base(info, context) { }

    /// <summary>
    /// Values sit directly in the array, so this variant suits types Unity can serialize as array
    /// elements.
    /// </summary>
    protected override TValue GetValue(TValue[] storage, int i)
    {
        return storage[i];
    }

    protected override void SetValue(TValue[] storage, int i, TValue value)
    {
        storage[i] = value;
    }
}

/// <summary>
/// Simple serializable dictionary. Not a fully featured dictionary, only supports what Unity can serialize.
/// </summary>
/// <typeparam name="TKey">Key type.</typeparam>
/// <typeparam name="TValue">Value type.</typeparam>
/// <remarks>
/// Keys must be serializable.
/// </remarks>
[Serializable]
public class SerializableDictionary<TKey, TValue, TValueStorage> : SerializableDictionaryBase<TKey, TValue, TValueStorage> where TValueStorage : SerializableDictionary.Storage<TValue>, new()
{
    public SerializableDictionary() { }
    public SerializableDictionary(IDictionary<TKey, TValue> dict) : base(dict) { }
    protected SerializableDictionary(SerializationInfo info, StreamingContext context) : base(info, context) { }

    /// <summary>
    /// Wrapping each value in a Storage object lets Unity serialize values it cannot hold directly
    /// in an array, such as nested lists or arrays.
    /// </summary>
    protected override TValue GetValue(TValueStorage[] storage, int i)
    {
        return storage[i].data;
    }

    protected override void SetValue(TValueStorage[] storage, int i, TValue value)
    {
        // A fresh wrapper per slot keeps two slots from ever sharing one storage object.
        storage[i] = new TValueStorage();
        storage[i].data = value;
    }
}
