// Replacement of the SmartFox 2X client API (stand-in), written from the project's calls: typed arrays.
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Sfs2X.Protocol;

namespace Sfs2X.Entities.Data
{
    /// <summary>
    /// A list of typed values. Enumerating it yields the values themselves (an SFSObject for an
    /// object element).
    /// </summary>
    public interface ISFSArray : IEnumerable
    {
        int Count { get; }
        int Size();
        bool IsNull(int index);

        void AddNull();
        void AddBool(bool value);
        void AddInt(int value);
        void AddLong(long value);
        void AddFloat(float value);
        void AddDouble(double value);
        void AddUtfString(string value);
        void AddText(string value);
        void AddSFSObject(ISFSObject value);
        void AddSFSArray(ISFSArray value);

        bool GetBool(int index);
        int GetInt(int index);
        long GetLong(int index);
        float GetFloat(int index);
        double GetDouble(int index);
        string GetUtfString(int index);
        string GetText(int index);
        ISFSObject GetSFSObject(int index);
        ISFSArray GetSFSArray(int index);

        string ToJson();
    }

    public class SFSArray : ISFSArray
    {
        private readonly List<TypedValue> data = new List<TypedValue>();

        public int Count
        {
            get { return data.Count; }
        }

        public int Size()
        {
            return data.Count;
        }

        public bool IsNull(int index)
        {
            return data[index].Data == null;
        }

        public void AddNull() { Add(TypedValue.Null, null); }
        public void AddBool(bool value) { Add(TypedValue.Bool, value); }
        public void AddInt(int value) { Add(TypedValue.Int, value); }
        public void AddLong(long value) { Add(TypedValue.Long, value); }
        public void AddFloat(float value) { Add(TypedValue.Float, value); }
        public void AddDouble(double value) { Add(TypedValue.Double, value); }
        public void AddUtfString(string value) { Add(TypedValue.String, value); }
        /// <summary>
        /// Stores the text under the same tag as AddUtfString, so it reads back and travels as an
        /// ordinary string. In SmartFox 2X, text is a separate type meant for strings too long for
        /// a UTF string.
        /// </summary>
        public void AddText(string value) { Add(TypedValue.String, value); }
        public void AddSFSObject(ISFSObject value) { Add(TypedValue.Object, value); }
        public void AddSFSArray(ISFSArray value) { Add(TypedValue.Array, value); }

        public bool GetBool(int index) { return TypedValue.ToBool(data[index].Data); }
        public int GetInt(int index) { return TypedValue.ToNumber<int>(data[index].Data); }
        public long GetLong(int index) { return TypedValue.ToNumber<long>(data[index].Data); }
        public float GetFloat(int index) { return TypedValue.ToNumber<float>(data[index].Data); }
        public double GetDouble(int index) { return TypedValue.ToNumber<double>(data[index].Data); }
        public string GetUtfString(int index) { return TypedValue.As<string>(data[index].Data); }
        public string GetText(int index) { return TypedValue.As<string>(data[index].Data); }
        public ISFSObject GetSFSObject(int index) { return TypedValue.As<ISFSObject>(data[index].Data); }
        public ISFSArray GetSFSArray(int index) { return TypedValue.As<ISFSArray>(data[index].Data); }

        public IEnumerator GetEnumerator()
        {
            foreach (TypedValue v in data)
            {
                yield return v.Data;
            }
        }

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

        internal IEnumerable<TypedValue> Elements
        {
            get { return data; }
        }

        internal void Add(string tag, object value)
        {
            data.Add(new TypedValue(value == null ? TypedValue.Null : tag, value));
        }
    }
}
