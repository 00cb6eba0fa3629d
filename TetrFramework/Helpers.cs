using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Media;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace TetrFramework
{
    /// <summary>Reflection copy and comparison of model instances (for the change log).</summary>
    public static class ClassComparer
    {
        /// <summary>A new instance of the same runtime type with every writable public property copied,
        /// except [DontCopy] ones; nested own classes are copied too, arrays cloned, other objects shared.</summary>
        public static T DeepCopyReflection<T>(this T source)
        {
            // Keys are matched by reference, so a shared or cyclic object maps to one copy. An
            // overridden Equals cannot merge distinct objects.
            return (T)Copy(source, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
        }

        private static object Copy(object source, Dictionary<object, object> done)
        {
            if (source == null) return null;
            var type = source.GetType();
            if (type.IsValueType || source is string) return source;
            // Arrays are cloned shallowly: reference-type elements stay shared with the source.
            if (source is Array array) return array.Clone();
            if (done.TryGetValue(source, out var copied)) return copied;
            // Framework types, any IEnumerable such as a List, dependency objects and classes
            // without a parameterless constructor are shared, not copied. Changes to a shared list
            // show in both instances.
            if (!IsOwnClass(type) || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return source;

            var copy = Activator.CreateInstance(type, true);
            // The copy is registered before its properties are filled, so a cycle back to the
            // source resolves to this copy.
            done[source] = copy;
            // Read-only properties are not set. The copy gets whatever its constructor or getter
            // produces.
            foreach (var p in Properties(type).Where(p => p.CanWrite))
            {
                try { p.SetValue(copy, Copy(p.GetValue(source), done)); }
                catch { /* a property whose getter or setter needs state the copy lacks stays at its default */ }
            }
            return copy;
        }

        /// <summary>Property name → (original value, current value) for each simple-valued property that differs.</summary>
        public static Dictionary<string, (object, object)> GetDifferenceOfClassInstances<T>(T original, T current)
        {
            var result = new Dictionary<string, (object, object)>();
            // The runtime type of current is preferred. Properties missing on the other instance
            // read as null.
            var type = current != null ? current.GetType() : original != null ? original.GetType() : null;
            if (type == null) return result;

            // Only simple-valued properties are compared, so changes inside nested objects or
            // lists never appear.
            foreach (var p in Properties(type).Where(p => IsSimple(p.PropertyType)))
            {
                object a, b;
                try
                {
                    a = ValueOf(original, p);
                    b = ValueOf(current, p);
                }
                catch { continue; }
                if (!SameValue(a, b)) result[p.Name] = (a, b);
            }
            return result;
        }

        private static IEnumerable<PropertyInfo> Properties(Type type)
        {
            return type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && p.GetCustomAttribute<DontCopyAttribute>() == null)
                .GroupBy(p => p.Name).Select(g => g.First());
        }

        private static object ValueOf(object instance, PropertyInfo p)
        {
            if (instance == null) return null;
            if (p.DeclaringType.IsInstanceOfType(instance)) return p.GetValue(instance);
            var other = instance.GetType().GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public);
            return other != null && other.CanRead && other.GetIndexParameters().Length == 0 ? other.GetValue(instance) : null;
        }

        private static bool SameValue(object a, object b)
        {
            // Byte arrays are compared by content. Other values use Equals, so a boxed int 5 and a
            // long 5 count as different.
            if (a is byte[] x && b is byte[] y) return x.SequenceEqual(y);
            return Equals(a, b);
        }

        private static bool IsSimple(Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime)
                || t == typeof(DateTimeOffset) || t == typeof(TimeSpan) || t == typeof(Guid) || t == typeof(byte[]);
        }

        private static bool IsOwnClass(Type t)
        {
            var name = t.Assembly.GetName().Name;
            // Ownership is decided by assembly name prefix, so any assembly named System*,
            // Microsoft*, Presentation* or WindowsBase* counts as framework.
            return t.IsClass && !(t.Assembly == typeof(object).Assembly || name.StartsWith("System") || name.StartsWith("Microsoft")
                || name.StartsWith("Presentation") || name.StartsWith("WindowsBase") || typeof(IEnumerable).IsAssignableFrom(t)
                || typeof(System.Windows.DependencyObject).IsAssignableFrom(t));
        }

        private sealed class ReferenceEqualityComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceEqualityComparer Instance = new ReferenceEqualityComparer();
            public new bool Equals(object x, object y) => ReferenceEquals(x, y);
            public int GetHashCode(object obj) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }
    }

    /// <summary>General extension methods.</summary>
    public static class TetrExtensions
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            return new ObservableCollection<T>(source);
        }

        /// <summary>XmlSerializer text of the object (its runtime type).</summary>
        public static string XmlSerializeToString<T>(this T obj)
        {
            var serializer = new XmlSerializer(obj.GetType());
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, obj);
                return writer.ToString();
            }
        }

        public static T XmlDeserializeFromString<T>(this string xml)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var reader = new StringReader(xml))
                return (T)serializer.Deserialize(reader);
        }

        /// <summary>T-SQL binary literal, e.g. 0x89504E47.</summary>
        public static string ToVarbinary(this byte[] bytes)
        {
            // Two hex digits per byte after "0x": {0x0A, 0xFF} gives "0x0AFF". An empty array
            // gives "0x".
            var sb = new StringBuilder("0x", 2 + bytes.Length * 2);
            foreach (var b in bytes) sb.Append(b.ToString("X2"));
            return sb.ToString();
        }

        public static string RemoveLastChar(this string text)
        {
            return string.IsNullOrEmpty(text) ? text : text.Substring(0, text.Length - 1);
        }

        public static System.Drawing.Color MediaColor_to_DrawingColor(this Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>Inverse of RFCommon's Tetr_XMLToListFromStringApp: &lt;R&gt;&lt;CODE&gt;text&lt;/CODE&gt;&lt;iCODE&gt;base64 icon&lt;/iCODE&gt;…&lt;/R&gt;.</summary>
        public static string Tetr_LangXMLlistToStringApp(this List<XMLLangString> list)
        {
            if (list == null || list.Count == 0) return "";
            var root = new XElement("R");
            foreach (var item in list)
            {
                // Brackets are stripped because XML element names cannot contain them. A repeated
                // code overwrites the earlier element.
                var code = (item.LangCodeXX ?? "").Replace("[", "").Replace("]", "");
                root.SetElementValue(code, item.Translated ?? "");
                // Icons of 5 bytes or fewer are not written.
                if (item.Icon != null && item.Icon.Length > 5) root.SetElementValue("i" + code, Convert.ToBase64String(item.Icon));
            }
            return new XDocument(root).ToString();
        }
    }

    public static class StringExtensions
    {
        /// <summary>Upper-case first letters of the first two words: "John Smith" → "JS".</summary>
        public static string GetInitials(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) return "";
            // Extra spaces and tabs are skipped: " anna  maria lee" gives "AM".
            return string.Concat(name.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries).Take(2).Select(w => char.ToUpper(w[0])));
        }
    }

    /// <summary>One language's text of a multilingual value; LangCodeXX is stored with brackets ("[EN]").</summary>
    public class XMLLangString
    {
        public string LangCodeXX { get; set; }
        public string LangNative { get; set; }
        public string Translated { get; set; }
        public byte[] Icon { get; set; }
    }

    /// <summary>An item of a simple combo box.</summary>
    public class Combo_ITEMS
    {
        public int ID { get; set; }
        public string VALUETEXT { get; set; }
        public override string ToString() => VALUETEXT;
    }

    /// <summary>A user-interface element a user has rights to.</summary>
    public class CLASS_RIGHT_ELEMENT { }

    /// <summary>XmlSerializer stand-in for a WPF Color: [XmlElement(Type = typeof(XmlColor))].</summary>
    public class XmlColor
    {
        private Color color = Colors.Black;

        public XmlColor() { }
        public XmlColor(Color c) { color = c; }

        public static implicit operator Color(XmlColor x) => x.color;
        public static implicit operator XmlColor(Color c) => new XmlColor(c);

        [XmlText]
        public string Default
        {
            get => color.ToString();
            // Color.ToString gives the "#AARRGGBB" form, which ColorConverter reads back. A string
            // it cannot parse throws.
            set => color = (Color)ColorConverter.ConvertFromString(value);
        }
    }
}
