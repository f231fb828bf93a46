/*
 * Keeps a generic dictionary through Unity serialization by storing it as parallel key and
 * value-storage arrays. Subclasses supply GetValue and SetValue, which convert between TValue and
 * the storage type at an array index. OnBeforeSerialize fills the arrays from the dictionary, and
 * OnAfterDeserialize rebuilds the dictionary and drops the arrays. .NET runtime serialization and
 * all IDictionary members pass straight through to the inner dictionary.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

public abstract class SerializableDictionaryBase
{
    #region Dictionary implementation

    /// <summary>
    /// The base Dictionary's serialization constructor is protected; this subclass makes it public
    /// so the outer class can build one from SerializationInfo.
    /// </summary>
    protected class Dictionary<TKey, TValue> : System.Collections.Generic.Dictionary<TKey, TValue>
    {
        public Dictionary() : base() { }
        public Dictionary(IDictionary<TKey, TValue> dict) : base(dict) { }
        public Dictionary(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
    #endregion
    #region Storage type

    public abstract class Storage
    {
    }
    #endregion
}

/// <summary>
/// Dictionary whose entries survive Unity's serialization: before it the entries are copied into the
/// key and value-storage arrays, after it the dictionary is rebuilt from them. Runtime serialization
/// goes through the nested Dictionary.
/// </summary>
[System.Serializable]
public abstract class SerializableDictionaryBase<TKey, TValue, TValueStorage> : SerializableDictionaryBase, IDictionary<TKey, TValue>, UnityEngine.ISerializationCallbackReceiver, ISerializable, IDeserializationCallback
{
    /// <summary>
    /// The live store; m_keys and m_values hold data only between a serialization callback and the
    /// next rebuild.
    /// </summary>
    Dictionary<TKey, TValue> m_dict;
    [UnityEngine.SerializeField]
    TKey[] m_keys;
    [UnityEngine.SerializeField]
    TValueStorage[] m_values;

    public SerializableDictionaryBase()
    {
        m_dict = new Dictionary<TKey, TValue>();
    }

    public SerializableDictionaryBase(IDictionary<TKey, TValue> dict)
    {
        m_dict = new Dictionary<TKey, TValue>(dict);
    }

    protected SerializableDictionaryBase(SerializationInfo info, StreamingContext context)
    {
        m_dict = new Dictionary<TKey, TValue>(info, context);
    }

    /// <summary>
    /// Writes value into storage at index i; OnBeforeSerialize calls it once per entry.
    /// </summary>
    protected abstract void SetValue(TValueStorage[] storage, int i, TValue value);
    protected abstract TValue GetValue(TValueStorage[] storage, int i);

    public void OnAfterDeserialize()
    {
        // Rebuilds only from two non-null arrays of equal length; otherwise the dictionary keeps
        // its current contents. With duplicate keys, the indexer makes the last one win instead of
        // throwing.
        if (m_keys != null && m_values != null && m_keys.Length == m_values.Length)
        {
            m_dict.Clear();
            for (int i = 0; i < m_keys.Length; ++i)
                m_dict[m_keys[i]] = GetValue(m_values, i);

            // Dropping the arrays leaves the dictionary as the only copy until OnBeforeSerialize
            // fills them again.
            m_keys = null;
            m_values = null;
        }
    }

    public void OnBeforeSerialize()
    {
        // Both arrays are sized to Count and filled in enumeration order, so index i pairs a key
        // with its value.
        m_keys = new TKey[m_dict.Count];
        m_values = new TValueStorage[m_dict.Count];

        int i = 0;
        foreach (KeyValuePair<TKey, TValue> kvp in m_dict)
        {
            m_keys[i] = kvp.Key;
            SetValue(m_values, i, kvp.Value);
            ++i;
        }
    }

    #region IDictionary
    public TValue this[TKey key] { get { return m_dict[key]; } set { m_dict[key] = value; } }
    public ICollection<TKey> Keys { get { return m_dict.Keys; } }
    public ICollection<TValue> Values { get { return m_dict.Values; } }
    public int Count { get { return m_dict.Count; } }
    public bool IsReadOnly { get { return false; } }

    public void Add(TKey key, TValue value) { m_dict.Add(key, value); }
    public bool ContainsKey(TKey key) { return m_dict.ContainsKey(key); }
    public bool Remove(TKey key) { return m_dict.Remove(key); }
    public bool TryGetValue(TKey key, out TValue value) { return m_dict.TryGetValue(key, out value); }
    public void Clear() { m_dict.Clear(); }

    /// <summary>
    /// Explicit pair-based members forward to the inner dictionary's ICollection implementation, so
    /// they follow the same key and value matching.
    /// </summary>
    void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item) { ((ICollection<KeyValuePair<TKey, TValue>>)m_dict).Add(item); }
    bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item) { return ((ICollection<KeyValuePair<TKey, TValue>>)m_dict).Contains(item); }
    void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) { ((ICollection<KeyValuePair<TKey, TValue>>)m_dict).CopyTo(array, arrayIndex); }
    bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item) { return ((ICollection<KeyValuePair<TKey, TValue>>)m_dict).Remove(item); }

    public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() { return m_dict.GetEnumerator(); }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return m_dict.GetEnumerator(); }
    #endregion

    #region ISerializable
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        m_dict.GetObjectData(info, context);
    }

    /// <summary>
    /// The inner dictionary finishes restoring its entries here after runtime deserialization, so
    /// this call must pass through.
    /// </summary>
    public void OnDeserialization(object sender)
    {
        m_dict.OnDeserialization(sender);
    }
    #endregion
}
