// Stand-in for Unity's JsonUtility (UnityEngine): public fields of Unity-serializable types, through Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            DateParseHandling = DateParseHandling.None,
        };

        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            var sw = new StringWriter();
            using (var w = new JsonTextWriter(sw))
                JsonSerializer.Create(settings).Serialize(w, obj);
            return sw.ToString();
        }

        /// <summary>
        /// Newtonsoft accepts any top-level JSON value here; Unity's FromJson takes only a JSON
        /// object.
        /// </summary>
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);

        // A [Serializable] class of the game's own (not the framework's, not an engine object): Unity serializes its fields.
        internal static bool IsScriptClass(Type t) => t.IsClass && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false)
            && !(t.Namespace ?? "").StartsWith("System") && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);

        // Fields only, like Unity's serializer; objects are made without running a constructor when the type has no parameterless one.
        sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t)
            {
                var list = new List<MemberInfo>();
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Supported(f.FieldType)) list.Add(f);
                return list;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type t)
            {
                var c = base.CreateObjectContract(t);
                if (c.DefaultCreator == null) c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(t);
                else if (c.DefaultCreatorNonPublic) c.DefaultCreator = () => Activator.CreateInstance(t, true);
                c.DefaultCreatorNonPublic = false;
                return c;
            }

            static bool Supported(Type t)
            {
                if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
                if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Supported(t.GetElementType());
                if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Supported(t.GetGenericArguments()[0]);
                if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
                return IsScriptClass(t) || t.IsValueType && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
            }
        }
    }
}
