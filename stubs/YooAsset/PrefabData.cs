// Stand-in for YooAsset's prefab assets (not available here): Unity's prefab files are engine data, so a prefab is read from
// a plain JSON data file, <AssetName>.prefab.json in the package folder (Resources.Load reads the same format). One object
// per GameObject: name, active, tag, layer, components (type + inspector fields), children. A field of a GameObject or
// Component type (or a list/array of them) takes the path of an object inside the prefab ("" = the root, "A/B" below it);
// a Component field gets that object's component of the field's type; null leaves it unset. A field of an asset type
// (Sprite, Texture2D, RenderTexture ...) takes its name or {"name", "width", "height"}: a blank asset, the same one for the same name
// in the prefab (a Mesh named "Cube" is Unity's built-in unit cube). Other fields take the JSON value (a JSON object fills a [Serializable] class field by field, or a dictionary entry by entry). Then the
// generic fill: every behaviour's still-unset
// serialized reference (public or [SerializeField] field of a GameObject/Component type, also inside [Serializable]
// fields such as UIBase.uiSetting; not [HideInInspector] nor named in the data) gets a child named after the field
// carrying that component (a Button with its Image; a behaviour the fill adds is filled one level down), and a UIBase
// with no type takes the UIType of the asset's name.
// A list/array item written as a JSON object is filled field by field like a nested object.
// The asset is asleep (outside the scene; its behaviours never wake): Instantiate makes the live copies. Once it is read, its
// components' ISerializationCallbackReceiver.OnAfterDeserialize runs, as when Unity loads a prefab.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace YooAsset
{
    internal static class PrefabData
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static Dictionary<string, Type> components;
        static readonly Dictionary<string, UnityEngine.Object> assets = new Dictionary<string, UnityEngine.Object>();   // of the prefab being read

        // The prefab of the data file, or null when there is none.
        internal static GameObject Load(string file, string assetName)
        {
            if (!File.Exists(file)) return null;
            JObject data;
            try { data = JObject.Parse(File.ReadAllText(file)); }
            catch (Exception e) { Debug.LogError($"Prefab data {file}: {e.Message}"); return null; }
            var given = new Dictionary<object, HashSet<string>>();
            assets.Clear();
            var fields = new List<(Component, JObject)>();
            var root = Build(data, null, fields);   // inactive while it is built: nothing wakes
            root.name = assetName;
            foreach (var (c, values) in fields) Apply(c, values, root, given);
            Fill(root, assetName, given);
            foreach (var receiver in root.GetComponentsInChildren<MonoBehaviour>(true).OfType<ISerializationCallbackReceiver>()) receiver.OnAfterDeserialize();   // the asset is read
            root.m_ActiveSelf = (bool?)data["active"] ?? true;
            return root;
        }

        static GameObject Build(JObject data, Transform parent, List<(Component, JObject)> fields)
        {
            var go = new GameObject((string)data["name"] ?? "GameObject", new RectTransform(), false)
            {
                tag = (string)data["tag"] ?? "Untagged",
                layer = (int?)data["layer"] ?? 0,
            };
            go.m_ActiveSelf = parent != null && ((bool?)data["active"] ?? true);
            if (parent != null) go.transform.SetParentQuiet(parent, false);
            foreach (JObject c in (JArray)data["components"] ?? new JArray())
            {
                var type = ComponentType((string)c["type"]);
                if (type == null) { Debug.LogError($"Prefab data: no component type {c["type"]} (on {go.name})"); continue; }
                var component = go.AddComponent(type);
                if (component != null && c["fields"] is JObject values) fields.Add((component, values));
            }
            foreach (JObject child in (JArray)data["children"] ?? new JArray()) Build(child, go.transform, fields);
            return go;
        }

        static Type ComponentType(string name)
        {
            if (name == null) return null;
            if (components == null)
            {
                Type[] types;
                try { types = typeof(PrefabData).Assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                types = types.Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition).ToArray();
                components = types.ToDictionary(t => t.FullName);
                // a short name that two types share must be written in full
                foreach (var g in types.GroupBy(t => t.Name).Where(g => g.Count() == 1)) components.TryAdd(g.Key, g.Single());
            }
            return components.TryGetValue(name, out var type) ? type : null;
        }

        // ---- inspector values ----

        static void Apply(object target, JObject values, GameObject root, Dictionary<object, HashSet<string>> given)
        {
            var names = given.TryGetValue(target, out var set) ? set : given[target] = new HashSet<string>();
            foreach (var p in values.Properties())
            {
                names.Add(p.Name);
                var (type, get, setValue) = Member(target.GetType(), p.Name);
                if (type == null) { Debug.LogError($"Prefab data: {target.GetType().Name} has no field {p.Name}"); continue; }
                try
                {
                    if (p.Value is JObject nested && !IsReference(type) && !IsAsset(type) && !type.IsValueType && !typeof(IDictionary).IsAssignableFrom(type))
                    {
                        var value = get(target) ?? Activator.CreateInstance(type, true);
                        Apply(value, nested, root, given);
                        setValue(target, value);
                    }
                    else setValue(target, Value(p.Value, type, root, given));
                }
                catch (Exception e) { Debug.LogError($"Prefab data: {target.GetType().Name}.{p.Name}: {e.Message}"); }
            }
        }

        static (Type, Func<object, object>, Action<object, object>) Member(Type type, string name)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                var f = t.GetField(name, Members);
                if (f != null && !f.IsStatic) return (f.FieldType, f.GetValue, f.SetValue);
                var p = t.GetProperty(name, Members);
                if (p != null && p.CanWrite) return (p.PropertyType, o => p.CanRead ? p.GetValue(o) : null, p.SetValue);
            }
            return (null, null, null);
        }

        static bool IsReference(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);

        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static object Value(JToken token, Type type, GameObject root, Dictionary<object, HashSet<string>> given)
        {
            if (token.Type == JTokenType.Null) return null;
            if (IsAsset(type)) return Asset(token, type);
            if (IsReference(type)) return Find(root, (string)token, type);
            if (typeof(IDictionary).IsAssignableFrom(type) && token is JObject entries)
            {
                var dictionary = (IDictionary)Activator.CreateInstance(type);
                var kv = type.GetGenericArguments();
                foreach (var e in entries.Properties()) dictionary[Convert.ChangeType(e.Name, kv[0])] = Value(e.Value, kv[1], root, given);
                return dictionary;
            }
            var element = ElementType(type);
            bool objects = element != null && !element.IsValueType && !IsAsset(element) && token is JArray array && array.Count > 0 && array.All(t => t is JObject);
            if (element != null && (IsReference(element) || IsAsset(element) || objects))
            {
                var items = ((JArray)token).Select(t => objects ? Item((JObject)t, element, root, given)
                    : IsAsset(element) ? Asset(t, element) : Find(root, (string)t, element)).ToList();
                if (type.IsArray) { var a = Array.CreateInstance(element, items.Count); for (int i = 0; i < a.Length; i++) a.SetValue(items[i], i); return a; }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var i in items) list.Add(i);
                return list;
            }
            return token.ToObject(type);
        }

        // A list item written as a JSON object: a new one, filled field by field as a nested object is.
        static object Item(JObject values, Type type, GameObject root, Dictionary<object, HashSet<string>> given)
        {
            var item = Activator.CreateInstance(type, true);
            Apply(item, values, root, given);
            return item;
        }

        // An asset the prefab refers to (texture, render texture, sprite, material ...): its name, or a JSON object with its
        // name and, for textures and sprites, width and height; the same name in one prefab is the same asset.
        static bool IsAsset(Type t) => typeof(UnityEngine.Object).IsAssignableFrom(t) && !IsReference(t);

        static UnityEngine.Object Asset(JToken token, Type type)
        {
            var data = token as JObject ?? new JObject { ["name"] = token };
            string name = (string)data["name"] ?? type.Name;
            if (assets.TryGetValue(name, out var asset)) return asset;
            int w = (int?)data["width"] ?? 1, h = (int?)data["height"] ?? 1;
            asset = type == typeof(RenderTexture) ? new RenderTexture(w, h, 0)
                : type == typeof(Sprite) ? Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f))
                : type.IsAssignableFrom(typeof(Texture2D)) ? new Texture2D(w, h)
                : type == typeof(Mesh) ? Mesh.Builtin(name) ?? new Mesh()
                : (UnityEngine.Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return assets[name] = asset;
        }

        static object Find(GameObject root, string path, Type type)
        {
            var t = string.IsNullOrEmpty(path) ? root.transform : root.transform.Find(path);
            if (t == null) { Debug.LogError($"Prefab data: no object {path} in {root.name}"); return null; }
            if (type == typeof(GameObject)) return t.gameObject;
            var c = t.gameObject.GetComponent(type);
            if (c == null) Debug.LogError($"Prefab data: {path} in {root.name} has no {type.Name}");
            return c;
        }

        // ---- the generic fill ----

        // Gives the prefab's behaviours their unset references (see the top of this file) and a panel its UIType.
        internal static void Fill(GameObject root, string assetName, Dictionary<object, HashSet<string>> given = null)
        {
            given ??= new Dictionary<object, HashSet<string>>();
            foreach (var mb in root.GetComponentsInChildren<MonoBehaviour>(true)) Fill(mb, mb.gameObject, given, 0);
            foreach (var mb in root.GetComponents<MonoBehaviour>())
            {
                FieldInfo type = null;
                for (var t = mb.GetType(); t != null && type == null; t = t.BaseType)
                    if (t.FullName == "MS.UIBase") type = t.GetField("type", Members);
                if (type != null && type.FieldType.IsEnum && Convert.ToInt32(type.GetValue(mb)) == 0 && Enum.TryParse(type.FieldType, assetName, out var value))
                    type.SetValue(mb, value);
            }
        }

        // A behaviour that the fill adds gets its own references too, one level down (the data says more).
        static void Fill(object owner, GameObject go, Dictionary<object, HashSet<string>> given, int depth)
        {
            if (depth > 2) return;
            given.TryGetValue(owner, out var named);
            foreach (var f in SerializedFields(owner.GetType()))
            {
                if (named != null && named.Contains(f.Name)) continue;
                var type = f.FieldType;
                var value = f.GetValue(owner);
                if (IsReference(type))
                {
                    if (value is UnityEngine.Object o && o != null || type.IsAbstract) continue;
                    var child = new GameObject(f.Name, new RectTransform(), false);
                    child.transform.SetParentQuiet(go.transform, false);
                    if (type == typeof(UnityEngine.UI.Button)) child.AddComponent<UnityEngine.UI.Image>();   // as Unity's UI makes a button
                    var part = type == typeof(GameObject) ? (object)child : child.GetComponent(type) ?? child.AddComponent(type);
                    f.SetValue(owner, part);
                    if (depth == 0) foreach (var mb in child.GetComponents<MonoBehaviour>()) Fill(mb, child, given, 1);
                }
                else if (value != null && !type.IsValueType && type.IsDefined(typeof(SerializableAttribute), false) && !(value is IEnumerable) && !(value is Delegate))
                    Fill(value, go, given, depth + 1);   // uiSetting and the like: their references
            }
        }

        // The fields Unity's inspector shows for the game's own classes (the stand-ins' own fields are not the inspector's).
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && !(t.Namespace ?? "").StartsWith("UnityEngine") && !(t.Namespace ?? "").StartsWith("TMPro") && !(t.Namespace ?? "").StartsWith("Mirror"); t = t.BaseType)
                foreach (var f in t.GetFields(Members))
                    if (UnityEngine.Object.IsUnitySerialized(f) && !f.IsDefined(typeof(HideInInspector), true)) yield return f;
        }
    }
}
