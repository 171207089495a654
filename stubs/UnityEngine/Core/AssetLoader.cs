// Stand-in for Unity's asset database behind Resources.Load (Unity engine): reads the game's assets in
// their plain form from <Application.dataPath>/Resources.
//
// FILES. Resources.Load("A/B") looks for A/B.<ext> (path matched case-insensitively, no extension given):
//   .prefab                   a prefab (GameObject), JSON - see PREFAB
//   .asset .mat               a ScriptableObject (or another Object such as a Material), JSON - see ASSET
//   .json                     a TextAsset when a TextAsset is asked for; otherwise a prefab if the JSON object
//                             has "components", "children" or "transform", an asset if it has "$type" or a
//                             concrete ScriptableObject type is asked for, else a TextAsset
//   .txt .csv .bytes .xml and anything else: a TextAsset (text, bytes)
//   .png .jpg .jpeg .tga .psd .gif .bmp: a blank Sprite or Texture2D (pixels are not read)
//   .wav .mp3 .ogg .aif .aiff: a blank AudioClip
// LoadAll<T>("Folder") returns every asset of type T under Folder (subfolders included), by path order.
// A Component type may be asked for: the component of that type on the prefab's root.
//
// ASSET: {"$type": "GymSettings", "FieldName": value, ...}
//   "$type" is a class name, simple ("GymSettings") or full ("GymWorld.Settings", "Outer+Inner"), searched in
//   all loaded assemblies (then in the .dll files beside the program). It may be left out when the caller
//   asks for a concrete type. The asset's name is the file name.
//
// PREFAB: a node
//   {"name": "Customer", "active": true, "layer": 0, "tag": "Untagged",
//    "transform": {"localPosition": {"x": 0, "y": 0, "z": 0}, "localRotation": {"x": 0, "y": 0, "z": 0, "w": 1},
//                  "localEulerAngles": {"x": 0, "y": 90, "z": 0}, "localScale": {"x": 1, "y": 1, "z": 1},
//                  "rect": true, "anchorMin": {"x": 0, "y": 0}, "anchorMax": {...}, "pivot": {...},
//                  "sizeDelta": {...}, "anchoredPosition": {...}},
//    "components": [{"$type": "Customer", "enabled": true, "Speed": 2.5, "Bubble": "#Root/Bubble"}, ...],
//    "children": [node, ...]}
//   Every key is optional. name defaults to the file name (root) or "GameObject". The transform is a
//   RectTransform if "rect" is true, if any of anchorMin/anchorMax/pivot/sizeDelta/anchoredPosition is given,
//   or if a component requires one. A component that another one's [RequireComponent] already added is
//   filled by its own entry instead of being added twice.
//   A node {"prefab": "Prefabs/Other", ...} is a copy of that prefab; its other keys change the copy
//   (name, active, layer, tag, transform), its "components" entries fill the copy's components of that type
//   (or add them), its "children" are added.
//
// FIELD VALUES follow Unity's rule: public or [SerializeField] fields (base classes' private ones too), not
// [NonSerialized]; names are matched exactly. On the engine's own types (UI, colliders, structs such as Rect)
// a public settable property of that name works too, as does "enabled" on any Behaviour.
//   numbers, booleans, strings; enums by name ("A, B" for flags) or number;
//   structs (Vector2/3/4, Quaternion, Color, Rect...) and [Serializable] classes: an object of their fields,
//     with an optional "$type" naming a subclass;
//   arrays and List<T>: a JSON array;
//   a reference to another asset: its Resources path ("Settings/Gym"); for a Component-typed field, the path
//     of a prefab whose root has that component;
//   a reference inside the same prefab: "#" + a path of child names from the prefab root ("#" is the root,
//     "#Root/EntryPoint_A" a descendant; a path starting with the root's own name also works): the
//     GameObject, or for a Component-typed field that object's component of the field's type;
//   an asset held only here (e.g. a ScriptableObject): a JSON object with its "$type", "name" and fields;
//   null.
//   Fields left out keep the class's initial value; then Unity's never-null rule gives empty strings, arrays
//   and lists and new [Serializable] objects. A prefab's copies get placeholders (Placeholders.cs) when
//   instantiated; the prefab itself does not.
//
// CACHE: one instance per asset file (per kind); it is cached before its fields are read, so assets that
// refer to each other do not loop. A loaded prefab is an inert template: in no scene, it gets no messages
// and Find does not see it; Instantiate makes live copies. Engine.Reset() empties the cache.
// Problems (bad JSON, unknown $type or field, missing referenced asset) are logged and the rest loads.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class AssetLoader
    {
        enum Kind { Text, Prefab, Asset, Image, Audio }

        static readonly string[] s_imageExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".gif", ".bmp" };
        static readonly string[] s_audioExtensions = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };
        static readonly string[] s_rectKeys = { "anchorMin", "anchorMax", "pivot", "sizeDelta", "anchoredPosition" };

        // Lower-case path without extension -> files.
        static Dictionary<string, List<string>> s_index;
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, JObject> s_json = new Dictionary<string, JObject>();

        sealed class PrefabContext
        {
            internal GameObject Root;
            internal string File;
            internal readonly List<KeyValuePair<object, JObject>> Fills = new List<KeyValuePair<object, JObject>>();
        }

        internal static void Reset()
        {
            s_index = null;
            s_cache.Clear();
            s_json.Clear();
        }

        static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }

        static Dictionary<string, List<string>> Index
        {
            get
            {
                if (s_index != null) return s_index;
                s_index = new Dictionary<string, List<string>>();
                if (!Directory.Exists(Root)) return s_index;
                var files = Directory.GetFiles(Root, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal);
                foreach (var file in files)
                {
                    if (file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                    var rel = file.Substring(Root.Length).Replace('\\', '/').Trim('/');
                    var ext = Path.GetExtension(rel);
                    var key = rel.Substring(0, rel.Length - ext.Length).ToLowerInvariant();
                    if (!s_index.TryGetValue(key, out var list)) s_index[key] = list = new List<string>();
                    list.Add(file);
                }
                return s_index;
            }
        }

        static string Normalize(string path)
        {
            return path.Replace('\\', '/').Trim().Trim('/').ToLowerInvariant();
        }

        internal static Object Load(string path, Type type)
        {
            if (path == null || type == null) return null;
            if (!Index.TryGetValue(Normalize(path), out var files)) return null;
            foreach (var file in files)
            {
                var found = Match(LoadFile(file, type), type);
                if (found != null) return found;
            }
            return null;
        }

        internal static List<Object> LoadAll(string folder, Type type)
        {
            var key = Normalize(folder ?? "");
            var prefix = key.Length == 0 ? "" : key + "/";
            var result = new List<Object>();
            foreach (var pair in Index.OrderBy(p => p.Key, StringComparer.Ordinal))
            {
                if (pair.Key != key && !pair.Key.StartsWith(prefix, StringComparison.Ordinal)) continue;
                foreach (var file in pair.Value)
                {
                    var found = Match(LoadFile(file, type), type);
                    if (found != null) result.Add(found);
                }
            }
            return result;
        }

        static Object Match(Object o, Type type)
        {
            if (o == null) return null;
            if (type.IsInstanceOfType(o)) return o;
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        static Object LoadFile(string file, Type requested)
        {
            var ext = Path.GetExtension(file).ToLowerInvariant();
            var name = Path.GetFileNameWithoutExtension(file);
            JObject json = null;
            Kind kind;
            if (ext == ".prefab") kind = Kind.Prefab;
            else if (ext == ".asset" || ext == ".mat") kind = Kind.Asset;
            else if (s_imageExtensions.Contains(ext)) kind = Kind.Image;
            else if (s_audioExtensions.Contains(ext)) kind = Kind.Audio;
            else if (ext == ".json" && requested != typeof(TextAsset)) kind = SniffJson(file, requested, out json);
            else kind = Kind.Text;

            var cacheKey = file + "|" + kind + (kind == Kind.Image && requested == typeof(Sprite) ? "|Sprite" : "");
            if (s_cache.TryGetValue(cacheKey, out var cached)) return cached;
            Object result = null;
            switch (kind)
            {
                case Kind.Text:
                    result = new TextAsset(File.ReadAllBytes(file)) { name = name };
                    break;
                case Kind.Image:
                    result = BlankAssets.Create(requested == typeof(Sprite) ? typeof(Sprite) : typeof(Texture2D), name);
                    break;
                case Kind.Audio:
                    result = BlankAssets.Create(typeof(AudioClip), name);
                    break;
                case Kind.Prefab:
                    json = json ?? ParseJson(file, true);
                    if (json != null) return ReadPrefab(json, file, name, cacheKey);
                    break;
                case Kind.Asset:
                    json = json ?? ParseJson(file, true);
                    if (json != null) return ReadAsset(json, file, name, requested, cacheKey);
                    break;
            }
            s_cache[cacheKey] = result;
            return result;
        }

        static Kind SniffJson(string file, Type requested, out JObject json)
        {
            json = ParseJson(file, false);
            if (json == null) return Kind.Text;
            if (json["components"] != null || json["children"] != null || json["transform"] != null) return Kind.Prefab;
            if (json["$type"] != null) return Kind.Asset;
            if (typeof(ScriptableObject).IsAssignableFrom(requested) && !requested.IsAbstract) return Kind.Asset;
            return Kind.Text;
        }

        // Parsed once per file; null when the file is not a JSON object (logged if `report`).
        static JObject ParseJson(string file, bool report)
        {
            if (!s_json.TryGetValue(file, out var json))
            {
                try
                {
                    json = JToken.Parse(File.ReadAllText(file)) as JObject;
                }
                catch (JsonException e)
                {
                    if (report) Debug.LogError(file + ": bad JSON: " + e.Message);
                    return null;
                }
                s_json[file] = json;
            }
            if (json == null && report) Debug.LogError(file + ": the JSON is not an object.");
            return json;
        }

        // ---- assets ----

        static Object ReadAsset(JObject json, string file, string name, Type requested, string cacheKey)
        {
            Type type;
            var typeName = (string)json["$type"];
            if (typeName != null) type = TypeResolver.Resolve(typeName, typeof(Object));
            else type = !requested.IsAbstract && typeof(Object).IsAssignableFrom(requested) ? requested : null;
            if (type == null || typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogWarning(file + ": no usable asset type (\"$type\": " + (typeName ?? "missing") + ").");
                s_cache[cacheKey] = null;
                return null;
            }
            var asset = NewAsset(type);
            asset.name = name;
            s_cache[cacheKey] = asset;
            FillFields(asset, json, null, file);
            Placeholders.FillDefaults(asset);
            SerializedFields.AfterDeserialize(asset);
            return asset;
        }

        static Object NewAsset(Type type)
        {
            return typeof(ScriptableObject).IsAssignableFrom(type) ? (Object)SerializedFields.Construct(type) : BlankAssets.Construct(type);
        }

        // ---- prefabs ----

        static GameObject ReadPrefab(JObject json, string file, string name, string cacheKey)
        {
            var ctx = new PrefabContext { File = file };
            var root = BuildNode(json, null, ctx, name);
            ctx.Root = root;
            s_cache[cacheKey] = root;
            foreach (var fill in ctx.Fills)
            {
                FillFields(fill.Key, fill.Value, ctx, file);
                SerializedFields.AfterDeserialize(fill.Key);
            }
            return root;
        }

        static GameObject BuildNode(JObject node, Transform parent, PrefabContext ctx, string defaultName)
        {
            GameObject go = null;
            var prefabPath = (string)node["prefab"];
            if (prefabPath != null)
            {
                var template = Load(prefabPath, typeof(GameObject)) as GameObject;
                if (template != null)
                {
                    var map = Cloner.CopyTreeInert(template);
                    go = (GameObject)map[template];
                }
                else
                {
                    Debug.LogWarning(ctx.File + ": prefab '" + prefabPath + "' not found.");
                }
            }
            if (go == null) go = new GameObject(defaultName, null, false);
            if (ctx.Root == null) ctx.Root = go;
            if (node["name"] != null) go.name = (string)node["name"];
            if (node["active"] != null) go._activeSelf = (bool)node["active"];
            if (node["layer"] != null) go.layer = (int)node["layer"];
            if (node["tag"] != null) go.tag = (string)node["tag"];
            if (parent != null) go._transform.Attach(parent);
            if (node["transform"] is JObject tj) ApplyTransform(go, tj, ctx.File);

            if (node["components"] is JArray components)
            {
                var claimed = new HashSet<Component>();
                foreach (var entry in components)
                {
                    var cj = entry as JObject;
                    var typeName = (string)cj?["$type"];
                    var type = typeName != null ? TypeResolver.Resolve(typeName, typeof(Component)) : null;
                    if (type == null)
                    {
                        Debug.LogWarning(ctx.File + ": unknown component type '" + typeName + "' on '" + go.name + "'.");
                        continue;
                    }
                    if (typeof(Transform).IsAssignableFrom(type))
                    {
                        ApplyTransform(go, cj, ctx.File);
                        continue;
                    }
                    var c = go._components.FirstOrDefault(x => x.GetType() == type && !claimed.Contains(x)) ?? go.AddComponent(type);
                    if (c == null) continue;
                    claimed.Add(c);
                    ctx.Fills.Add(new KeyValuePair<object, JObject>(c, cj));
                }
            }
            if (node["children"] is JArray children)
            {
                foreach (var child in children)
                {
                    if (child is JObject cn) BuildNode(cn, go._transform, ctx, "GameObject");
                }
            }
            return go;
        }

        static void ApplyTransform(GameObject go, JObject tj, string file)
        {
            if ((bool?)tj["rect"] == true || s_rectKeys.Any(k => tj[k] != null)) World.EnsureRectTransform(go);
            var t = go._transform;
            var rt = t as RectTransform;
            foreach (var p in tj.Properties())
            {
                switch (p.Name)
                {
                    case "$type":
                    case "rect":
                        break;
                    case "localPosition": t.localPosition = (Vector3)ReadValue(p.Value, typeof(Vector3), null, file); break;
                    case "localRotation": t.localRotation = (Quaternion)ReadValue(p.Value, typeof(Quaternion), null, file); break;
                    case "localEulerAngles": t.localEulerAngles = (Vector3)ReadValue(p.Value, typeof(Vector3), null, file); break;
                    case "localScale": t.localScale = (Vector3)ReadValue(p.Value, typeof(Vector3), null, file); break;
                    case "anchorMin": rt.anchorMin = (Vector2)ReadValue(p.Value, typeof(Vector2), null, file); break;
                    case "anchorMax": rt.anchorMax = (Vector2)ReadValue(p.Value, typeof(Vector2), null, file); break;
                    case "pivot": rt.pivot = (Vector2)ReadValue(p.Value, typeof(Vector2), null, file); break;
                    case "sizeDelta": rt.sizeDelta = (Vector2)ReadValue(p.Value, typeof(Vector2), null, file); break;
                    case "anchoredPosition": rt.anchoredPosition = (Vector2)ReadValue(p.Value, typeof(Vector2), null, file); break;
                    default:
                        Debug.LogWarning(file + ": unknown transform key '" + p.Name + "' on '" + go.name + "'.");
                        break;
                }
            }
        }

        // ---- field values ----

        static void FillFields(object target, JObject json, PrefabContext ctx, string file)
        {
            var type = target.GetType();
            foreach (var p in json.Properties())
            {
                if (p.Name.StartsWith("$")) continue;
                try
                {
                    var f = SerializedFields.FindField(type, p.Name);
                    if (f != null)
                    {
                        f.SetValue(target, ReadValue(p.Value, f.FieldType, ctx, file));
                        continue;
                    }
                    var prop = FindProperty(type, p.Name);
                    if (prop != null)
                    {
                        prop.SetValue(target, ReadValue(p.Value, prop.PropertyType, ctx, file));
                        continue;
                    }
                    Debug.LogWarning(file + ": " + type.Name + " has no serialized field '" + p.Name + "'.");
                }
                catch (Exception e)
                {
                    Debug.LogWarning(file + ": cannot set " + type.Name + "." + p.Name + ": " + e.Message);
                }
            }
        }

        static PropertyInfo FindProperty(Type type, string name)
        {
            foreach (var p in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (p.Name == name && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0
                    && (SerializedFields.IsStubType(p.DeclaringType) || type.IsValueType)) return p;
            }
            return null;
        }

        static object ReadValue(JToken tok, Type t, PrefabContext ctx, string file)
        {
            if (tok.Type == JTokenType.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return tok.Type == JTokenType.String ? (string)tok : tok.ToString(Formatting.None);
            if (t.IsEnum)
            {
                return tok.Type == JTokenType.String ? Enum.Parse(t, (string)tok, true) : Enum.ToObject(t, (long)tok);
            }
            if (t.IsPrimitive || t == typeof(decimal)) return tok.ToObject(t);
            if (typeof(Object).IsAssignableFrom(t)) return ReadReference(tok, t, ctx, file);
            if (t.IsArray || SerializedFields.IsList(t))
            {
                var elementType = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                if (!(tok is JArray items)) throw new FormatException("expected a JSON array");
                var list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
                foreach (var item in items) list.Add(ReadValue(item, elementType, ctx, file));
                if (!t.IsArray) return list;
                var array = Array.CreateInstance(elementType, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            if (tok is JObject jo)
            {
                var type = t;
                var typeName = (string)jo["$type"];
                if (typeName != null) type = TypeResolver.Resolve(typeName, t) ?? t;
                var obj = SerializedFields.Construct(type);
                FillFields(obj, jo, ctx, file);
                SerializedFields.AfterDeserialize(obj);
                return obj;
            }
            throw new FormatException("cannot read " + tok.Type + " as " + t.Name);
        }

        static Object ReadReference(JToken tok, Type t, PrefabContext ctx, string file)
        {
            if (tok is JObject jo)
            {
                var typeName = (string)jo["$type"];
                var type = typeName != null ? TypeResolver.Resolve(typeName, t) : t;
                if (type == null || type.IsAbstract || typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type))
                {
                    throw new FormatException("an embedded asset needs a concrete asset \"$type\"");
                }
                var asset = NewAsset(type);
                FillFields(asset, jo, ctx, file);
                if (!(asset is ScriptableObject)) return asset;
                Placeholders.FillDefaults(asset);
                SerializedFields.AfterDeserialize(asset);
                return asset;
            }
            if (tok.Type != JTokenType.String) throw new FormatException("expected a path string");
            var path = (string)tok;
            if (path.StartsWith("#"))
            {
                if (ctx == null) throw new FormatException("'" + path + "': a '#' path works only inside a prefab");
                var target = FindInPrefab(ctx.Root, path.Substring(1));
                if (target == null) throw new FormatException("'" + path + "' names no object of the prefab");
                if (t == typeof(GameObject) || t == typeof(Object)) return target;
                var c = target.GetComponent(t);
                if (c == null) throw new FormatException("'" + path + "' has no " + t.Name);
                return c;
            }
            var found = Load(path, t);
            if (found == null) Debug.LogWarning(file + ": asset '" + path + "' (" + t.Name + ") not found.");
            return found;
        }

        static GameObject FindInPrefab(GameObject root, string path)
        {
            if (path.Length == 0) return root;
            var t = root._transform.Find(path);
            if (t == null && (path == root.name || path.StartsWith(root.name + "/")))
            {
                return path == root.name ? root : root._transform.Find(path.Substring(root.name.Length + 1))?._gameObject;
            }
            return t?._gameObject;
        }
    }

    // Finds a class by simple or full name in the loaded assemblies (and, if needed, the program's .dll files).
    internal static class TypeResolver
    {
        static readonly Dictionary<string, Type> s_resolved = new Dictionary<string, Type>();
        static Dictionary<string, List<Type>> s_byName;
        static int s_assemblyCount;
        static bool s_loadedProgramFiles;

        internal static Type Resolve(string name, Type baseType)
        {
            var key = name + "|" + baseType.FullName;
            if (s_resolved.TryGetValue(key, out var type)) return type;
            type = Search(name, baseType);
            if (type == null && !s_loadedProgramFiles)
            {
                s_loadedProgramFiles = true;
                LoadProgramAssemblies();
                type = Search(name, baseType);
            }
            if (type != null) s_resolved[key] = type;
            return type;
        }

        static Type Search(string name, Type baseType)
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (s_byName == null || assemblies.Length != s_assemblyCount)
            {
                s_assemblyCount = assemblies.Length;
                s_byName = new Dictionary<string, List<Type>>();
                foreach (var asm in assemblies)
                {
                    var an = asm.GetName().Name;
                    if (asm.IsDynamic || an.StartsWith("System") || an.StartsWith("Microsoft") || an == "mscorlib" || an == "netstandard") continue;
                    foreach (var t in SafeTypes(asm))
                    {
                        Add(t.Name, t);
                        if (t.FullName != null)
                        {
                            Add(t.FullName, t);
                            if (t.FullName.Contains("+")) Add(t.FullName.Replace('+', '.'), t);
                        }
                    }
                }
            }
            if (!s_byName.TryGetValue(name, out var candidates)) return null;
            var matches = candidates.Where(baseType.IsAssignableFrom).Distinct().ToList();
            if (matches.Count > 1) Debug.LogWarning("Type name '" + name + "' is ambiguous; using " + matches[0].FullName + ".");
            return matches.FirstOrDefault();
        }

        static void Add(string key, Type t)
        {
            if (!s_byName.TryGetValue(key, out var list)) s_byName[key] = list = new List<Type>();
            list.Add(t);
        }

        static IEnumerable<Type> SafeTypes(Assembly asm)
        {
            try
            {
                return asm.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        static void LoadProgramAssemblies()
        {
            var loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name), StringComparer.OrdinalIgnoreCase);
            foreach (var dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                var name = Path.GetFileNameWithoutExtension(dll);
                if (loaded.Contains(name) || name.StartsWith("System.") || name.StartsWith("Microsoft.")) continue;
                try
                {
                    Assembly.Load(AssemblyName.GetAssemblyName(dll));
                }
                catch (Exception)
                {
                    // Not a loadable assembly; skip it.
                }
            }
        }
    }
}
