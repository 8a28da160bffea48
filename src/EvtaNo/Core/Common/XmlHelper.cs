using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;

namespace EvtaNo.Core.Common;

/// <summary>
/// Xml序列化工具类
/// </summary>
public sealed class XmlHelper
{
    /// <summary>
    /// XmlSerializer instances built with a root override are not reused by the framework, and each
    /// one generates a new assembly, so they are cached here.
    /// </summary>
    private static readonly Hashtable _xmlSerializers = new Hashtable();

    /// <summary>
    /// Every type is written and read with the root element named "xml", whatever the class name,
    /// so input XML must use that root.
    /// </summary>
    private static readonly XmlRootAttribute _xmlRoot = new XmlRootAttribute("xml");

    private static XmlSerializer GetTypedSerializer(Type type)
    {
        if (type == null)
        {
            throw new ArgumentNullException("type");
        }

        // Types without an assembly-qualified name, such as generic parameters, fall back to the
        // hash code as key.
        string key = type.AssemblyQualifiedName ?? type.GetHashCode().ToString();

        var serializer = (XmlSerializer)_xmlSerializers[key];

        if (serializer == null)
        {
            serializer = new XmlSerializer(type, _xmlRoot);
            // Hashtable takes one writer at a time.
            lock (_xmlSerializers)
            {
                _xmlSerializers[key] = serializer;
            }
        }

        return serializer;
    }

    /// <summary>
    /// 将对象转换为Xml格式
    /// </summary>
    /// <param name="type">要序列化的类名</param>
    /// <param name="obj">要序列化的对象实例</param>
    /// <returns></returns>
    public static string Serialize(Type type, object obj)
    {
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Encoding = new UTF8Encoding(false);
        settings.Indent = false;
        settings.OmitXmlDeclaration = true;
        settings.WriteEndDocumentOnClose = false;
        settings.NamespaceHandling = NamespaceHandling.OmitDuplicates;

        using var stream = new MemoryStream();
        using var writer = XmlWriter.Create(stream, settings);
        var serializer = GetTypedSerializer(type);
        // Mapping the empty prefix to the empty namespace keeps xmlns:xsi and xmlns:xsd off the
        // root element.
        var emptyNamespaces = new XmlSerializerNamespaces();
        emptyNamespaces.Add(string.Empty, string.Empty);
        serializer.Serialize(writer, obj, emptyNamespaces);
        // Flush pushes buffered output into the stream before ToArray reads it.
        writer.Flush();
        // Drops self-closing elements marked nil="true" under any prefix (the serializer names it
        // p2 here), with their leading whitespace, so null members vanish; then strips any XML
        // declaration.
        return Regex.Replace(Regex.Replace(
            Encoding.UTF8.GetString(stream.ToArray()),
            "\\s*<\\w+ \\w+:nil=\"true\"[^>]*/>",
            string.Empty,
            RegexOptions.IgnoreCase), "<\\?xml[^>]*\\?>", string.Empty, RegexOptions.IgnoreCase);
    }

    /// <summary>
    /// 将对象转换为Xml格式
    /// </summary>
    /// <typeparam name="T">要序列化的类名</typeparam>
    /// <param name="obj">要序列化的对象实例</param>
    /// <returns></returns>
    public static string Serialize<T>(T obj) where T : class
    {
        // Uses the declared type T, not the runtime type of obj.
        return Serialize(typeof(T), obj);
    }

    /// <summary>
    /// 将Xml格式转换为对象
    /// </summary>
    /// <param name="type">要序列化转换的类名</param>
    /// <param name="xml">xml格式文本</param>
    /// <returns></returns>
    public static object Deserialize(Type type, string xml)
    {
        using StringReader sr = new StringReader(xml);
        return GetTypedSerializer(type).Deserialize(sr);
    }

    /// <summary>
    /// 将Xml格式转换为对象
    /// </summary>
    /// <typeparam name="T">要序列化转换的类名</typeparam>
    /// <param name="xml">xml格式文本</param>
    /// <returns></returns>
    public static T Deserialize<T>(string xml) where T : class
    {
        return (T)Deserialize(typeof(T), xml);
    }
}
