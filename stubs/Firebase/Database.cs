// Stand-in for the Firebase Realtime Database (Firebase.Database): the whole tree is kept in
// firebase-database.json in Application.persistentDataPath, this machine being the server; it is
// read on each call and written on each change. Calls answer with completed tasks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Firebase.Database
{
    public sealed class FirebaseDatabase
    {
        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();
        public FirebaseApp App { get { return FirebaseApp.DefaultInstance; } }
        public DatabaseReference RootReference { get { return new DatabaseReference(new string[0]); } }
        public DatabaseReference GetReference(string path) { return RootReference.Child(path); }

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "firebase-database.json"); } }

        internal static JObject Load()
        {
            return File.Exists(FilePath) ? (JObject)Parse(File.ReadAllText(FilePath)) : new JObject();
        }

        internal static void Save(JObject root)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, root.ToString(Formatting.None));
        }

        internal static JToken Parse(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                return JToken.ReadFrom(reader);
        }
    }

    public sealed class DatabaseReference
    {
        readonly string[] keys;
        internal DatabaseReference(string[] m_keys) { keys = m_keys; }

        public DatabaseReference Child(string path)
        {
            var list = new List<string>(keys);
            // Keys are not checked here; Firebase rejects paths holding '.', '#', '$', '[' or ']'
            // with an exception.
            list.AddRange(path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
            return new DatabaseReference(list.ToArray());
        }

        public Task SetRawJsonValueAsync(string json) { return Change(() => FirebaseDatabase.Parse(json)); }
        /// <summary>
        /// Any object is serialised by Json.NET here; Firebase's SetValueAsync takes only strings,
        /// bools, numbers, dictionaries and lists, and rejects other types.
        /// </summary>
        public Task SetValueAsync(object value) { return Change(() => value == null ? null : JToken.FromObject(value)); }
        public Task RemoveValueAsync() { return Change(() => null); }

        public Task<DataSnapshot> GetValueAsync()
        {
            try
            {
                JToken node = FirebaseDatabase.Load();
                foreach (var key in keys) node = (node as JObject)?[key];
                return Task.FromResult(new DataSnapshot(node));
            }
            catch (Exception e) { return Task.FromException<DataSnapshot>(e); }
        }

        // Puts the value at this path (null or an empty object removes the node and any parent left empty).
        Task Change(Func<JToken> value)
        {
            try
            {
                JToken token = value();
                bool remove = token == null || token.Type == JTokenType.Null || (token is JObject o && o.Count == 0);
                JObject root = FirebaseDatabase.Load();
                if (keys.Length == 0) root = remove ? new JObject() : (JObject)token;
                else
                {
                    var path = new List<JObject> { root };
                    for (int i = 0; i < keys.Length - 1; i++)
                    {
                        var next = path[i][keys[i]] as JObject;
                        if (next == null) { if (remove) break; next = new JObject(); path[i][keys[i]] = next; }
                        path.Add(next);
                    }
                    if (!remove) path[keys.Length - 1][keys[keys.Length - 1]] = token;
                    else if (path.Count == keys.Length)
                        for (int i = keys.Length - 1; i >= 0; i--)
                        {
                            path[i].Remove(keys[i]);
                            if (path[i].Count > 0) break;
                        }
                }
                FirebaseDatabase.Save(root);
                return Task.CompletedTask;
            }
            catch (Exception e) { return Task.FromException(e); }
        }
    }

    public sealed class DataSnapshot
    {
        readonly JToken token;
        internal DataSnapshot(JToken m_token) { token = m_token; }

        public bool Exists { get { return token != null; } }
        public object Value { get { return ToValue(token); } }
        public string GetRawJsonValue() { return token?.ToString(Formatting.None); }

        static object ToValue(JToken t)
        {
            switch (t)
            {
                case null: return null;
                case JObject o:
                    var d = new Dictionary<string, object>();
                    foreach (var p in o.Properties()) d[p.Name] = ToValue(p.Value);
                    return d;
                case JArray a:
                    var l = new List<object>();
                    foreach (var x in a) l.Add(ToValue(x));
                    return l;
                default:
                    var v = (JValue)t;
                    return t.Type == JTokenType.Integer ? Convert.ToInt64(v.Value) : t.Type == JTokenType.Float ? Convert.ToDouble(v.Value) : v.Value;
            }
        }
    }
}
