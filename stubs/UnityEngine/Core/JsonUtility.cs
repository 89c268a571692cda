// Stand-in for Unity's UnityEngine.JsonUtility (not available here): real JSON through Newtonsoft.Json with Unity's rules:
// fields only (public, or [SerializeField]), no [NonSerialized]; nested classes only when [Serializable]; no dictionaries;
// null strings/lists/nested objects are written as ""/[]/{...defaults}; unreadable members are skipped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<MemberInfo>();
                var seen = new HashSet<string>();
                for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (Object.IsUnitySerialized(f) && Supported(f.FieldType) && seen.Add(f.Name)) list.Add(f);
                return list;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                p.PropertyName = member.Name;
                var f = (FieldInfo)member;
                p.ValueProvider = new DefaultingValueProvider(f);
                return p;
            }
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
                {
                    c.OnSerializingCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    c.OnDeserializedCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                if (!objectType.IsAbstract && !objectType.IsInterface && (objectType.IsValueType || objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null))
                    c.DefaultCreator = () => Activator.CreateInstance(objectType, true);
                return c;
            }
            protected override JsonContract CreateContract(Type objectType)
            {
                // Unity types and the game's serializable classes are objects of fields, even when they are enumerable.
                if (!objectType.IsPrimitive && objectType != typeof(string) && !objectType.IsArray && !IsList(objectType) && !objectType.IsEnum &&
                    (objectType.IsDefined(typeof(SerializableAttribute), false) || objectType.Namespace == "UnityEngine") && typeof(IEnumerable).IsAssignableFrom(objectType))
                    return CreateObjectContract(objectType);
                return base.CreateContract(objectType);
            }
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;

        static bool Supported(Type t)
        {
            var e = ElementType(t);
            if (e != null) return ElementType(e) == null && SupportedElement(e);
            return SupportedElement(t);
        }
        static bool SupportedElement(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return false;
            if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (typeof(IDictionary).IsAssignableFrom(t) || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return false;
            if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        sealed class DefaultingValueProvider : IValueProvider
        {
            readonly FieldInfo m_Field;
            public DefaultingValueProvider(FieldInfo f) { m_Field = f; }
            public void SetValue(object target, object value) => m_Field.SetValue(target, value);
            public object GetValue(object target)
            {
                var v = m_Field.GetValue(target);
                if (v != null) return v;
                var t = m_Field.FieldType;
                if (t == typeof(string)) return "";
                if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
                try { return Activator.CreateInstance(t, true); } catch { return null; }
            }
        }

        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            FloatParseHandling = FloatParseHandling.Double,
            Culture = System.Globalization.CultureInfo.InvariantCulture,
            MaxDepth = 10,
            Error = (s, e) => e.ErrorContext.Handled = true,
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var t = obj.GetType();
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum) return "";
            if (t.IsArray || IsList(t)) return "{}";
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings);
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            // An empty or null string gives a default instance for a value type here. Unity
            // returns null for every type, so its FromJson<T> throws for a struct T on empty
            // input, while this one returns default(T).
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsAbstract || typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            if (type.IsPrimitive || type == typeof(string) || type.IsArray || IsList(type)) throw new ArgumentException("JSON must represent an object type.");
            var obj = Activator.CreateInstance(type, true);
            Populate(json, obj);
            return obj;
        }

        /// <summary>
        /// A null objectToOverwrite is silently ignored in this stub, unlike Unity, which throws
        /// ArgumentNullException for it (an empty json returns early in both).
        /// </summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            Populate(json, objectToOverwrite);
        }

        static void Populate(string json, object target)
        {
            Newtonsoft.Json.Linq.JToken token;
            try { token = Newtonsoft.Json.Linq.JToken.Parse(json); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
            if (token.Type != Newtonsoft.Json.Linq.JTokenType.Object) throw new ArgumentException("JSON must represent an object type.");
            using (var reader = token.CreateReader()) JsonSerializer.Create(s_Settings).Populate(reader, target);
        }
    }
}
