// Stand-in for the Unity engine's serializer (UnityEngine): which fields it keeps, the deep copy
// that Instantiate makes of them, and JsonUtility over the same fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    internal static class Serialization
    {
        private static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>
        /// Public or [SerializeField] instance fields of serializable types, base classes first, in
        /// declaration order.
        /// </summary>
        public static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out var fields))
                return fields;
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                chain.Insert(0, t);
            return cache[type] = chain
                .SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                             BindingFlags.DeclaredOnly))
                .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly &&
                            !f.IsDefined(typeof(NonSerializedAttribute), false) && IsSerializable(f.FieldType))
                .ToArray();
        }

        private static bool IsSerializable(Type type)
        {
            if (type.IsArray)
                return IsSerializable(type.GetElementType());
            // Unity's serializer skips a list or array whose elements are themselves lists or
            // arrays; this check recurses on the element type, so such fields are kept here.
            if (IsList(type))
                return IsSerializable(type.GetGenericArguments()[0]);
            return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type) ||
                   (type.IsClass && !typeof(Delegate).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false));
        }

        private static bool IsList(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);

        /// <summary>Deep copy; objects in the map are swapped for their copies, others are shared.</summary>
        public static object Copy(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (var i = 0; i < array.Length; i++)
                        copy.SetValue(Copy(array.GetValue(i), map), i);
                    return copy;
                case IList list when IsList(value.GetType()):
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                        newList.Add(Copy(item, map));
                    return newList;
            }

            // A struct is returned unchanged, so an object reference inside it is not swapped for
            // its copy, whereas Unity's Instantiate also remaps references held in serialized
            // structs.
            if (value.GetType().IsValueType)
                return value;
            var result = Activator.CreateInstance(value.GetType(), true);
            foreach (var field in Fields(value.GetType()))
                field.SetValue(result, Copy(field.GetValue(value), map));
            return result;
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint = false)
        {
            var builder = new StringBuilder();
            Write(builder, obj, prettyPrint, 0);
            return builder.ToString();
        }

        /// <summary>Keys that the json lacks leave their fields as they are.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            var position = 0;
            if (Parse(json, ref position) is Dictionary<string, object> values)
                Overwrite(values, objectToOverwrite);
        }

        private static void Write(StringBuilder b, object value, bool pretty, int depth)
        {
            switch (value)
            {
                case null:
                    b.Append("null");
                    return;
                case string s:
                    b.Append('"');
                    foreach (var c in s)
                        b.Append(c == '"' ? "\\\"" : c == '\\' ? "\\\\" : c == '\n' ? "\\n" : c < ' ' ? $"\\u{(int)c:x4}" : c.ToString());
                    b.Append('"');
                    return;
                case bool flag:
                    b.Append(flag ? "true" : "false");
                    return;
                case Enum e:
                    b.Append(System.Convert.ToInt64(e).ToString(CultureInfo.InvariantCulture));
                    return;
                case float f:
                    // The round-trip format writes 1f as 1, where Unity's JsonUtility writes 1.0,
                    // so JSON lengths here can differ from the engine's.
                    b.Append(f.ToString("R", CultureInfo.InvariantCulture));
                    return;
                case IFormattable number when value.GetType().IsPrimitive:
                    b.Append(number.ToString(null, CultureInfo.InvariantCulture));
                    return;
                case Object o when depth > 0:
                    b.Append("{\"instanceID\":").Append(o.GetInstanceID()).Append('}');
                    return;
                case IList list:
                    WriteItems(b, list.Cast<object>().Select(item => ((string)null, item)), '[', ']', pretty, depth);
                    return;
            }

            var fields = Serialization.Fields(value.GetType()).Select(f => (f.Name, f.GetValue(value)));
            WriteItems(b, fields, '{', '}', pretty, depth);
        }

        private static void WriteItems(StringBuilder b, IEnumerable<(string key, object value)> items, char open,
            char close, bool pretty, int depth)
        {
            b.Append(open);
            var first = true;
            foreach (var (key, item) in items)
            {
                b.Append(first ? "" : ",");
                if (pretty)
                    b.Append('\n').Append(' ', 4 * (depth + 1));
                if (key != null)
                    b.Append('"').Append(key).Append(pretty ? "\": " : "\":");
                Write(b, item, pretty, depth + 1);
                first = false;
            }
            if (pretty && !first)
                b.Append('\n').Append(' ', 4 * depth);
            b.Append(close);
        }

        private static object Parse(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i]))
                i++;
            if (i >= s.Length)
                return null;
            switch (s[i])
            {
                case '{':
                    var values = new Dictionary<string, object>();
                    i++;
                    while (Skip(s, ref i) != '}')
                    {
                        var key = (string)Parse(s, ref i);
                        Skip(s, ref i);
                        i++; // ':'
                        values[key] = Parse(s, ref i);
                        if (Skip(s, ref i) == ',')
                            i++;
                    }
                    i++;
                    return values;
                case '[':
                    var items = new List<object>();
                    i++;
                    while (Skip(s, ref i) != ']')
                    {
                        items.Add(Parse(s, ref i));
                        if (Skip(s, ref i) == ',')
                            i++;
                    }
                    i++;
                    return items;
                case '"':
                    var text = new StringBuilder();
                    for (i++; s[i] != '"'; i++)
                    {
                        if (s[i] != '\\')
                        {
                            text.Append(s[i]);
                            continue;
                        }
                        i++;
                        switch (s[i])
                        {
                            case 'n': text.Append('\n'); break;
                            case 't': text.Append('\t'); break;
                            case 'u':
                                text.Append((char)Convert.ToInt32(s.Substring(i + 1, 4), 16));
                                i += 4;
                                break;
                            // Any other escape gives the character after the backslash, so \r
                            // reads as r, whereas standard JSON, as Unity parses it, decodes \r as
                            // a carriage return.
                            default: text.Append(s[i]); break;
                        }
                    }
                    i++;
                    return text.ToString();
                default:
                    var start = i;
                    while (i < s.Length && ",}] \t\r\n".IndexOf(s[i]) < 0)
                        i++;
                    var word = s.Substring(start, i - start);
                    if (word == "true" || word == "false")
                        return word == "true";
                    if (word == "null")
                        return null;
                    return double.Parse(word, CultureInfo.InvariantCulture);
            }
        }

        private static char Skip(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i]))
                i++;
            return i < s.Length ? s[i] : '}';
        }

        private static void Overwrite(Dictionary<string, object> values, object target)
        {
            foreach (var field in Serialization.Fields(target.GetType()))
            {
                if (values.TryGetValue(field.Name, out var value))
                    field.SetValue(target, ToField(value, field.FieldType, field.GetValue(target)));
            }
        }

        private static object ToField(object value, Type type, object existing)
        {
            if (typeof(Object).IsAssignableFrom(type))
                return existing;
            if (value == null)
                return type.IsValueType ? existing : null;
            if (type == typeof(string))
                return value as string;
            if (type == typeof(bool))
                return value is bool flag ? flag : existing;
            if (type.IsEnum)
                return Enum.ToObject(type, System.Convert.ToInt64(value));
            if (type.IsPrimitive)
                return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            if (value is List<object> items)
            {
                var elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var array = Array.CreateInstance(elementType, items.Count);
                for (var i = 0; i < items.Count; i++)
                    array.SetValue(ToField(items[i], elementType, null), i);
                if (type.IsArray)
                    return array;
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in array)
                    list.Add(item);
                return list;
            }
            if (!(value is Dictionary<string, object> nested))
                return existing;
            var instance = existing ?? Activator.CreateInstance(type, true);
            Overwrite(nested, instance);
            return instance;
        }
    }
}
