// Stand-in for Unity's serializer rules, used by Instantiate (field copy with references remapped), new components
// (serialized fields never null) and JsonUtility (public and [SerializeField] fields, nested [Serializable] classes,
// arrays and List<T>, enums as ints; no properties, no dictionaries).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Serializer
    {
        static readonly Assembly s_Engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> s_AllFields = new Dictionary<Type, FieldInfo[]>();
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static bool IsEngineType(Type t) => t.Assembly == s_Engine;
        static bool IsBase(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(object) || t == typeof(ValueType);

        // Unity's serialized fields of a type (bases first): public or [SerializeField], not [NonSerialized], not readonly/const.
        internal static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            var chain = new List<Type>();
            for (var t = type; t != null && !IsBase(t); t = t.BaseType) chain.Insert(0, t);
            foreach (var t in chain)
                foreach (var fi in t.GetFields(Inst))
                    if (!fi.IsInitOnly && !fi.IsDefined(typeof(NonSerializedAttribute), false) && (fi.IsPublic || fi.IsDefined(typeof(SerializeField), false)) && CanSerialize(fi.FieldType))
                        list.Add(fi);
            return s_Fields[type] = list.ToArray();
        }
        // Fields that Instantiate copies: on the engine's own classes every instance field except [NonSerialized]
        // ones and delegates; on the game's classes Unity's serialized fields.
        static FieldInfo[] CopiedFields(Type type)
        {
            if (s_AllFields.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && !IsBase(t) && t != typeof(Transform); t = t.BaseType)
                foreach (var fi in t.GetFields(Inst))
                    if (IsEngineType(t) ? !fi.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(fi.FieldType)
                        : !fi.IsInitOnly && !fi.IsDefined(typeof(NonSerializedAttribute), false) && (fi.IsPublic || fi.IsDefined(typeof(SerializeField), false)) && CanSerialize(fi.FieldType))
                        list.Add(fi);
            return s_AllFields[type] = list.ToArray();
        }

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        internal static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
        internal static bool CanSerialize(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer || t == typeof(object)) return false;
            var e = ElementType(t);
            if (e != null) return (t.IsArray ? t.GetArrayRank() == 1 : true) && ElementType(e) == null && CanSerialize(e);
            if (t.IsGenericType && !(t.IsValueType && IsEngineType(t))) return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && t.Namespace != "System.Collections.Generic";
            if (t.IsValueType) return IsEngineType(t) || t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace?.StartsWith("System") != true;
            return !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace?.StartsWith("System") != true;
        }

        // serialized strings, arrays, lists and [Serializable] classes are never null
        internal static void FillDefaults(object o, int depth = 0)
        {
            if (o == null || depth > 7 || IsEngineType(o.GetType()) && o is Component) return;
            foreach (var fi in Fields(o.GetType()))
            {
                var ft = fi.FieldType;
                if (ft.IsValueType || typeof(Object).IsAssignableFrom(ft)) continue;
                var v = fi.GetValue(o);
                if (v != null) { if (ElementType(ft) == null && ft != typeof(string)) FillDefaults(v, depth + 1); continue; }
                if (ft == typeof(string)) v = "";
                else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                else { v = New(ft); if (v != null && !IsList(ft)) FillDefaults(v, depth + 1); }
                if (v != null) fi.SetValue(o, v);
            }
        }
        internal static object New(Type t)
        {
            if (t.IsAbstract || t.IsInterface || t.ContainsGenericParameters) return null;
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
            catch (Exception) { return null; }
        }

        // Instantiate: copies src's fields into dst (same type); references to objects of the copied tree go to their copies.
        internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var fi in CopiedFields(src.GetType()))
            {
                var v = Copy(fi.GetValue(src), fi.FieldType, map, IsEngineType(fi.DeclaringType), 0);
                if (v != Skip) fi.SetValue(dst, v);
            }
        }
        // a value Instantiate leaves as the new object's constructor made it (runtime state of engine classes)
        static readonly object Skip = new object();
        static object Copy(object v, Type declared, Dictionary<object, object> map, bool engine, int depth)
        {
            if (v == null) return engine || declared.IsValueType || typeof(Object).IsAssignableFrom(declared) ? null : DefaultFor(declared);
            var t = v.GetType();
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (depth > 10) return engine ? Skip : null;
            if (t.IsArray)
            {
                var a = (Array)v; var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var x = Copy(a.GetValue(i), t.GetElementType(), map, engine, depth + 1); r.SetValue(x == Skip ? a.GetValue(i) : x, i); }
                return r;
            }
            if (IsList(t))
            {
                var l = (IList)Activator.CreateInstance(t); var et = t.GetGenericArguments()[0];
                foreach (var x in (IList)v) { var y = Copy(x, et, map, engine, depth + 1); l.Add(y == Skip ? x : y); }
                return l;
            }
            bool deep = t.IsDefined(typeof(SerializableAttribute), false) || engine && IsEngineType(t);
            if (!deep) return engine ? (t.IsValueType ? v : Skip) : null;
            if (t.IsValueType && t.IsPrimitive) return v;
            var n = t.IsValueType ? Activator.CreateInstance(t) : New(t);
            if (n == null) return Skip;
            foreach (var fi in CopiedFields(t))
            {
                var x = Copy(fi.GetValue(v), fi.FieldType, map, IsEngineType(fi.DeclaringType), depth + 1);
                if (x != Skip) fi.SetValue(n, x);
            }
            return n;
        }
        static object DefaultFor(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            return CanSerialize(t) ? New(t) : null;
        }

        // ---------- JSON ----------
        internal static string ToJson(object obj, bool pretty)
        {
            // A null object gives an empty string, as in Unity, but engine components such as a
            // Transform are written field by field here, while Unity's JsonUtility.ToJson throws
            // an ArgumentException for engine types other than MonoBehaviour and ScriptableObject.
            if (obj == null) return "";
            using var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = pretty, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(w, obj, 0);
            return Encoding.UTF8.GetString(ms.ToArray());
        }
        static void WriteObject(Utf8JsonWriter w, object o, int depth)
        {
            w.WriteStartObject();
            if (depth <= 10)
                foreach (var fi in Fields(o.GetType()))
                {
                    w.WritePropertyName(fi.Name);
                    WriteValue(w, fi.GetValue(o), fi.FieldType, depth);
                }
            w.WriteEndObject();
        }
        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) { w.WriteStringValue((string)v ?? ""); return; }
            if (t == typeof(bool)) { w.WriteBooleanValue((bool)v); return; }
            if (t.IsEnum) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
            if (t == typeof(float)) { float f = (float)v; if (float.IsFinite(f)) w.WriteRawValue(f.ToString("R", CultureInfo.InvariantCulture)); else w.WriteNumberValue(0); return; }
            if (t == typeof(double)) { double d = (double)v; if (double.IsFinite(d)) w.WriteRawValue(d.ToString("R", CultureInfo.InvariantCulture)); else w.WriteNumberValue(0); return; }
            if (t == typeof(char)) { w.WriteNumberValue((int)(char)v); return; }
            if (t == typeof(ulong)) { w.WriteNumberValue((ulong)v); return; }
            if (t.IsPrimitive) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
            if (typeof(Object).IsAssignableFrom(t))
            {
                w.WriteStartObject(); w.WriteNumber("instanceID", v is Object o && o ? o.GetInstanceID() : 0); w.WriteEndObject(); return;
            }
            var et = ElementType(t);
            if (et != null)
            {
                w.WriteStartArray();
                if (v != null) foreach (var x in (IEnumerable)v) WriteValue(w, x, et, depth + 1);
                w.WriteEndArray();
                return;
            }
            if (v == null) v = New(t);
            if (v == null) { w.WriteStartObject(); w.WriteEndObject(); return; }
            WriteObject(w, v, depth + 1);
        }

        internal static object FromJson(string json, Type type, object into)
        {
            if (string.IsNullOrEmpty(json)) return into;
            if (type == null) throw new ArgumentNullException(nameof(type));
            using var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
            var o = into ?? (typeof(Object).IsAssignableFrom(type) ? null : New(type));
            if (o == null) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            if (into == null) FillDefaults(o);
            return ReadObject(doc.RootElement, o);
        }
        static object ReadObject(JsonElement e, object o)
        {
            foreach (var fi in Fields(o.GetType()))
                if (e.TryGetProperty(fi.Name, out var p))
                {
                    try { fi.SetValue(o, ReadValue(p, fi.FieldType, fi.GetValue(o))); }
                    catch (Exception ex) when (ex is FormatException || ex is InvalidOperationException || ex is OverflowException) { }
                }
            return o;
        }
        static object ReadValue(JsonElement e, Type t, object current)
        {
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Null ? "" : e.GetRawText();
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0;
            if (t.IsEnum) return Enum.ToObject(t, e.ValueKind == JsonValueKind.Number ? (long)e.GetDouble() : Enum.Parse(t, e.GetString(), true));
            if (t.IsPrimitive)
            {
                double d = e.ValueKind == JsonValueKind.Number ? e.GetDouble() : double.Parse(e.GetString(), CultureInfo.InvariantCulture);
                if (t == typeof(float)) return (float)d;
                if (t == typeof(double)) return d;
                if (t == typeof(long)) return e.ValueKind == JsonValueKind.Number && e.TryGetInt64(out var l) ? l : (long)d;
                if (t == typeof(ulong)) return e.ValueKind == JsonValueKind.Number && e.TryGetUInt64(out var ul) ? ul : (ulong)d;
                if (t == typeof(char)) return (char)(int)d;
                return Convert.ChangeType((long)d, t, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(t)) return current;
            var et = ElementType(t);
            if (et != null)
            {
                if (e.ValueKind != JsonValueKind.Array) return current;
                var items = new List<object>();
                foreach (var x in e.EnumerateArray()) items.Add(ReadValue(x, et, et.IsValueType ? Activator.CreateInstance(et) : null));
                if (t.IsArray) { var a = Array.CreateInstance(et, items.Count); for (int i = 0; i < a.Length; i++) a.SetValue(items[i], i); return a; }
                var l = (IList)Activator.CreateInstance(t); foreach (var x in items) l.Add(x); return l;
            }
            if (e.ValueKind != JsonValueKind.Object) return current;
            var o = current ?? New(t);
            if (o == null) return null;
            if (current == null) FillDefaults(o);
            return ReadObject(e, o);
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => Serializer.ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) => Serializer.ToJson(obj, prettyPrint);
        public static T FromJson<T>(string json) => (T)(Serializer.FromJson(json, typeof(T), null) ?? default(T));
        public static object FromJson(string json, Type type) => Serializer.FromJson(json, type, null);
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            Serializer.FromJson(json, objectToOverwrite.GetType(), objectToOverwrite);
        }
    }
}
