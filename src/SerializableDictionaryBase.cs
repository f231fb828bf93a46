using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

public abstract class SerializableDictionaryBase
{
    #region Dictionary implementation

    /// <summary>
    /// Hides System.Collections.Generic.Dictionary inside derived classes. The SerializationInfo
    /// constructor lets runtime serialization rebuild it.
    /// </summary>
    protected class Dictionary<TKey, TValue> : System.Collections.Generic.Dictionary<TKey, TValue>
    {
        public Dictionary() : base() { }
        public Dictionary(IDictionary<TKey, TValue> dict) : base(dict) { }
        public Dictionary(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
    #endregion
    #region Storage type

    /// <summary>
    /// Empty base type for storage classes.
    /// </summary>
    public abstract class Storage
    {
    }
    #endregion
}
