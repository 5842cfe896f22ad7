// Replacement of the SmartFox 2X client API (stand-in), written from the project's calls: the line protocol's codec.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sfs2X.Entities.Data;

namespace Sfs2X.Protocol
{
    /// <summary>
    /// One JSON message a line. An SFSObject is a JSON object of key -> [type, value], an SFSArray
    /// a JSON array of [type, value]; type is b, i, l, d, f, s, o, a or n (null).
    /// </summary>
    public static class Wire
    {
        public static JObject Encode(ISFSObject obj)
        {
            if (obj == null)
            {
                return null;
            }
            JObject result = new JObject();
            foreach (KeyValuePair<string, TypedValue> entry in AsObject(obj).Entries)
            {
                result[entry.Key] = EncodeValue(entry.Value);
            }
            return result;
        }

        public static JArray EncodeArray(ISFSArray arr)
        {
            if (arr == null)
            {
                return null;
            }
            JArray result = new JArray();
            foreach (TypedValue element in AsArray(arr).Elements)
            {
                result.Add(EncodeValue(element));
            }
            return result;
        }

        /// <summary>
        /// Throws FormatException on an element that is not a [type, value] pair of a known type.
        /// </summary>
        public static ISFSObject Decode(JObject json)
        {
            SFSObject result = new SFSObject();
            if (json == null)
            {
                return result;
            }
            foreach (KeyValuePair<string, JToken> entry in json)
            {
                TypedValue v = DecodeValue(entry.Value, entry.Key);
                result.Put(entry.Key, v.Tag, v.Data);
            }
            return result;
        }

        public static ISFSArray DecodeArray(JArray json)
        {
            SFSArray result = new SFSArray();
            if (json == null)
            {
                return result;
            }
            for (int i = 0; i < json.Count; i++)
            {
                TypedValue v = DecodeValue(json[i], "[" + i + "]");
                result.Add(v.Tag, v.Data);
            }
            return result;
        }

        /// <summary>
        /// Reads one message line. Strings stay strings (no date parsing).
        /// </summary>
        public static JObject ParseLine(string line)
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(line)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;
                JObject message = JObject.Load(reader);
                if (reader.Read() && reader.TokenType != JsonToken.Comment)
                {
                    throw new JsonReaderException("More than one JSON value on the line");
                }
                return message;
            }
        }

        /// <summary>
        /// Writes one message as a line, with its ending '\n'.
        /// </summary>
        public static string ToLine(JObject message)
        {
            return message.ToString(Formatting.None) + "\n";
        }

        /// <summary>
        /// The values without their types, for ToJson.
        /// </summary>
        internal static JToken ToPlain(ISFSObject obj)
        {
            JObject result = new JObject();
            foreach (KeyValuePair<string, TypedValue> entry in AsObject(obj).Entries)
            {
                result[entry.Key] = PlainValue(entry.Value);
            }
            return result;
        }

        internal static JToken ToPlain(ISFSArray arr)
        {
            JArray result = new JArray();
            foreach (TypedValue element in AsArray(arr).Elements)
            {
                result.Add(PlainValue(element));
            }
            return result;
        }

        private static JToken PlainValue(TypedValue v)
        {
            switch (v.Tag)
            {
                case TypedValue.Object:
                    return ToPlain((ISFSObject)v.Data);
                case TypedValue.Array:
                    return ToPlain((ISFSArray)v.Data);
                case TypedValue.Null:
                    return JValue.CreateNull();
                default:
                    return new JValue(v.Data);
            }
        }

        private static JArray EncodeValue(TypedValue v)
        {
            JToken value;
            switch (v.Tag)
            {
                case TypedValue.Object:
                    value = Encode((ISFSObject)v.Data);
                    break;
                case TypedValue.Array:
                    value = EncodeArray((ISFSArray)v.Data);
                    break;
                case TypedValue.Null:
                    value = JValue.CreateNull();
                    break;
                default:
                    value = new JValue(v.Data);
                    break;
            }
            return new JArray(v.Tag, value);
        }

        private static TypedValue DecodeValue(JToken token, string where)
        {
            JArray pair = token as JArray;
            if (pair == null || pair.Count != 2 || pair[0].Type != JTokenType.String)
            {
                throw new FormatException("Not a [type, value] pair at " + where + ": " + token.ToString(Formatting.None));
            }
            string tag = (string)pair[0];
            JToken value = pair[1];
            if (value.Type == JTokenType.Null)
            {
                return new TypedValue(TypedValue.Null, null);
            }
            try
            {
                switch (tag)
                {
                    case TypedValue.Bool:
                        if (value.Type != JTokenType.Boolean)
                        {
                            break;
                        }
                        return new TypedValue(tag, value.ToObject<bool>());
                    case TypedValue.Int:
                    case TypedValue.Long:
                        if (value.Type != JTokenType.Integer)
                        {
                            break;
                        }
                        return tag == TypedValue.Int
                            ? new TypedValue(tag, value.ToObject<int>())
                            : new TypedValue(tag, value.ToObject<long>());
                    case TypedValue.Double:
                    case TypedValue.Float:
                        if (value.Type != JTokenType.Integer && value.Type != JTokenType.Float)
                        {
                            break;
                        }
                        return tag == TypedValue.Double
                            ? new TypedValue(tag, value.ToObject<double>())
                            : new TypedValue(tag, value.ToObject<float>());
                    case TypedValue.String:
                        if (value.Type != JTokenType.String)
                        {
                            break;
                        }
                        return new TypedValue(tag, (string)value);
                    case TypedValue.Object:
                        if (value.Type != JTokenType.Object)
                        {
                            break;
                        }
                        return new TypedValue(tag, Decode((JObject)value));
                    case TypedValue.Array:
                        if (value.Type != JTokenType.Array)
                        {
                            break;
                        }
                        return new TypedValue(tag, DecodeArray((JArray)value));
                    case TypedValue.Null:
                        return new TypedValue(tag, null);
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException || e is InvalidCastException)
            {
                throw new FormatException("Bad value of type \"" + tag + "\" at " + where + ": " + value.ToString(Formatting.None), e);
            }
            throw new FormatException("Bad value of type \"" + tag + "\" at " + where + ": " + value.ToString(Formatting.None));
        }

        private static SFSObject AsObject(ISFSObject obj)
        {
            SFSObject result = obj as SFSObject;
            if (result == null)
            {
                throw new ArgumentException("Only SFSObject instances can be encoded");
            }
            return result;
        }

        private static SFSArray AsArray(ISFSArray arr)
        {
            SFSArray result = arr as SFSArray;
            if (result == null)
            {
                throw new ArgumentException("Only SFSArray instances can be encoded");
            }
            return result;
        }
    }
}
