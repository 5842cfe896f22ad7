// Stand-in for Unity's PlayerPrefs: typed key/value pairs kept in a JSON file at PlayerPrefs.FilePath, written on each change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly object gate = new object();
        private static string filePath = "playerprefs.json";
        private static Dictionary<string, object> values;

        // Stand-in only: where the prefs are kept.
        public static string FilePath
        {
            get { return filePath; }
            set
            {
                lock (gate)
                {
                    filePath = value;
                    values = null;
                }
            }
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? "");
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object v = Get(key);
            return v is string s ? s : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v = Get(key);
            return v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object v = Get(key);
            return v is float f ? f : defaultValue;
        }

        public static bool HasKey(string key)
        {
            lock (gate)
            {
                return Values().ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (gate)
            {
                if (Values().Remove(key))
                {
                    Write();
                }
            }
        }

        public static void DeleteAll()
        {
            lock (gate)
            {
                Values().Clear();
                Write();
            }
        }

        public static void Save()
        {
            // Save here rewrites the same file that each change already wrote.
            lock (gate)
            {
                Values();
                Write();
            }
        }

        private static void Set(string key, object value)
        {
            // Every change is written to the file at once here, while Unity keeps changes in
            // memory until Save is called or the application quits.
            lock (gate)
            {
                Values()[key] = value;
                Write();
            }
        }

        private static object Get(string key)
        {
            lock (gate)
            {
                object v;
                return Values().TryGetValue(key, out v) ? v : null;
            }
        }

        // The file holds {"key": {"string": "..."} | {"int": 1} | {"float": 1.5}, ...}.
        private static Dictionary<string, object> Values()
        {
            if (values != null)
            {
                return values;
            }
            values = new Dictionary<string, object>();
            if (!File.Exists(filePath))
            {
                return values;
            }
            // A file that cannot be read or parsed only logs a warning here and leaves the prefs
            // empty, so the next write replaces that file.
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(filePath)))
                {
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    {
                        foreach (JsonProperty typed in p.Value.EnumerateObject())
                        {
                            if (typed.Name == "string")
                            {
                                values[p.Name] = typed.Value.GetString();
                            }
                            else if (typed.Name == "int")
                            {
                                values[p.Name] = typed.Value.GetInt32();
                            }
                            else if (typed.Name == "float")
                            {
                                values[p.Name] = typed.Value.GetSingle();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: " + filePath + " could not be read: " + e.Message);
            }
            return values;
        }

        private static void Write()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true }))
                {
                    w.WriteStartObject();
                    foreach (KeyValuePair<string, object> kv in values)
                    {
                        w.WriteStartObject(kv.Key);
                        if (kv.Value is string s)
                        {
                            w.WriteString("string", s);
                        }
                        else if (kv.Value is int i)
                        {
                            w.WriteNumber("int", i);
                        }
                        else
                        {
                            w.WriteNumber("float", (float)kv.Value);
                        }
                        w.WriteEndObject();
                    }
                    w.WriteEndObject();
                }
                try
                {
                    string dir = Path.GetDirectoryName(Path.GetFullPath(filePath));
                    Directory.CreateDirectory(dir);
                    File.WriteAllText(filePath, Encoding.UTF8.GetString(ms.ToArray()));
                }
                catch (Exception e)
                {
                    Debug.LogWarning("PlayerPrefs: " + filePath + " could not be written: " + e.Message);
                }
            }
        }
    }
}
