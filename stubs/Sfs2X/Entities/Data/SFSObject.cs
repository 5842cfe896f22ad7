// Replacement of the SmartFox 2X client API (stand-in), written from the project's calls: typed key/value objects.
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Sfs2X.Protocol;

namespace Sfs2X.Entities.Data
{
    /// <summary>
    /// A map of keys to typed values. A missing key (or a null value) reads as the type's default:
    /// 0, false, or null for text, objects and arrays.
    /// </summary>
    public interface ISFSObject
    {
        bool ContainsKey(string key);
        bool IsNull(string key);
        string[] GetKeys();
        int Size();

        void PutNull(string key);
        void PutBool(string key, bool value);
        void PutInt(string key, int value);
        void PutLong(string key, long value);
        void PutFloat(string key, float value);
        void PutDouble(string key, double value);
        void PutUtfString(string key, string value);
        void PutText(string key, string value);
        void PutSFSObject(string key, ISFSObject value);
        void PutSFSArray(string key, ISFSArray value);

        bool GetBool(string key);
        int GetInt(string key);
        long GetLong(string key);
        float GetFloat(string key);
        double GetDouble(string key);
        string GetUtfString(string key);
        string GetText(string key);
        ISFSObject GetSFSObject(string key);
        ISFSArray GetSFSArray(string key);

        string ToJson();
    }

    public class SFSObject : ISFSObject
    {
        private readonly OrderedDictionary<string, TypedValue> data = new OrderedDictionary<string, TypedValue>();

        public bool ContainsKey(string key)
        {
            return data.ContainsKey(key);
        }

        public bool IsNull(string key)
        {
            TypedValue v;
            return !data.TryGetValue(key, out v) || v.Data == null;
        }

        public string[] GetKeys()
        {
            string[] keys = new string[data.Count];
            data.Keys.CopyTo(keys, 0);
            return keys;
        }

        public int Size()
        {
            return data.Count;
        }

        public void PutNull(string key) { Put(key, TypedValue.Null, null); }
        public void PutBool(string key, bool value) { Put(key, TypedValue.Bool, value); }
        public void PutInt(string key, int value) { Put(key, TypedValue.Int, value); }
        public void PutLong(string key, long value) { Put(key, TypedValue.Long, value); }
        public void PutFloat(string key, float value) { Put(key, TypedValue.Float, value); }
        public void PutDouble(string key, double value) { Put(key, TypedValue.Double, value); }
        public void PutUtfString(string key, string value) { Put(key, TypedValue.String, value); }
        /// <summary>
        /// Stores the text under the same tag as PutUtfString, so GetUtfString and GetText read it
        /// alike and it travels as an ordinary string. In SmartFox 2X, text is a separate type
        /// meant for strings too long for a UTF string.
        /// </summary>
        public void PutText(string key, string value) { Put(key, TypedValue.String, value); }
        public void PutSFSObject(string key, ISFSObject value) { Put(key, TypedValue.Object, value); }
        public void PutSFSArray(string key, ISFSArray value) { Put(key, TypedValue.Array, value); }

        public bool GetBool(string key) { return TypedValue.ToBool(RawValue(key)); }
        public int GetInt(string key) { return TypedValue.ToNumber<int>(RawValue(key)); }
        public long GetLong(string key) { return TypedValue.ToNumber<long>(RawValue(key)); }
        public float GetFloat(string key) { return TypedValue.ToNumber<float>(RawValue(key)); }
        public double GetDouble(string key) { return TypedValue.ToNumber<double>(RawValue(key)); }
        public string GetUtfString(string key) { return TypedValue.As<string>(RawValue(key)); }
        public string GetText(string key) { return TypedValue.As<string>(RawValue(key)); }
        public ISFSObject GetSFSObject(string key) { return TypedValue.As<ISFSObject>(RawValue(key)); }
        public ISFSArray GetSFSArray(string key) { return TypedValue.As<ISFSArray>(RawValue(key)); }

        /// <summary>
        /// Plain JSON of the values, without their types.
        /// </summary>
        public string ToJson()
        {
            return Wire.ToPlain(this).ToString(Formatting.None);
        }

        public override string ToString()
        {
            return ToJson();
        }

        internal IEnumerable<KeyValuePair<string, TypedValue>> Entries
        {
            get { return data; }
        }

        internal void Put(string key, string tag, object value)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            data[key] = new TypedValue(value == null ? TypedValue.Null : tag, value);
        }

        internal object RawValue(string key)
        {
            TypedValue v;
            return data.TryGetValue(key, out v) ? v.Data : null;
        }
    }

    /// <summary>
    /// One stored value with its wire type tag (see Sfs2X.Protocol.Wire).
    /// </summary>
    internal struct TypedValue
    {
        public const string Bool = "b";
        public const string Int = "i";
        public const string Long = "l";
        public const string Double = "d";
        public const string Float = "f";
        public const string String = "s";
        public const string Object = "o";
        public const string Array = "a";
        public const string Null = "n";

        public readonly string Tag;
        public readonly object Data;

        public TypedValue(string tag, object data)
        {
            Tag = tag;
            Data = data;
        }

        /// <summary>
        /// Numbers convert between the numeric types; null reads as 0; any other type is a cast
        /// error.
        /// </summary>
        public static T ToNumber<T>(object value) where T : struct
        {
            if (value == null)
            {
                return default(T);
            }
            if (value is T)
            {
                return (T)value;
            }
            if (value is int || value is long || value is float || value is double)
            {
                return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }
            throw new InvalidCastException("Value of type " + value.GetType().Name + " is not a " + typeof(T).Name);
        }

        public static bool ToBool(object value)
        {
            if (value == null)
            {
                return false;
            }
            if (value is bool)
            {
                return (bool)value;
            }
            throw new InvalidCastException("Value of type " + value.GetType().Name + " is not a Boolean");
        }

        public static T As<T>(object value) where T : class
        {
            if (value == null)
            {
                return null;
            }
            T result = value as T;
            if (result == null)
            {
                throw new InvalidCastException("Value of type " + value.GetType().Name + " is not a " + typeof(T).Name);
            }
            return result;
        }
    }
}
