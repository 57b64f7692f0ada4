// A stand-in for the Windows Runtime's JSON and XML APIs; it hands on to System.Text.Json and
// System.Xml.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using SysXmlNode = System.Xml.XmlNode;
using SysXmlElement = System.Xml.XmlElement;
using SysXmlNodeList = System.Xml.XmlNodeList;
using SysXmlDocument = System.Xml.XmlDocument;

namespace Windows.Data.Json
{
    public sealed class JsonValue
    {
        private readonly JsonElement element;
        internal JsonValue(JsonElement element) { this.element = element; }

        /// <summary>Throws InvalidOperationException when the value is not a string.</summary>
        public string GetString() { return element.GetString() ?? throw new InvalidOperationException("The value is not a string."); }
        public JsonArray GetArray() { return new JsonArray(element.EnumerateArray().Select(e => new JsonValue(e))); }
        public JsonObject GetObject() { return new JsonObject(element); }
    }

    public sealed class JsonArray : List<JsonValue>
    {
        internal JsonArray(IEnumerable<JsonValue> values) : base(values) { }
    }

    public sealed class JsonObject
    {
        private readonly JsonElement element;
        internal JsonObject(JsonElement element)
        {
            if (element.ValueKind != JsonValueKind.Object)
                throw new InvalidOperationException("The value is not an object.");
            this.element = element;
        }

        public static JsonObject Parse(string input)
        {
            using (JsonDocument document = JsonDocument.Parse(input))
                return new JsonObject(document.RootElement.Clone());
        }

        /// <summary>A missing key throws KeyNotFoundException.</summary>
        public JsonValue this[string key]
        {
            get
            {
                JsonElement value;
                if (!element.TryGetProperty(key, out value))
                    throw new KeyNotFoundException("The key " + key + " is not in the object.");
                return new JsonValue(value);
            }
        }
    }
}

namespace Windows.Data.Xml.Dom
{
    public interface IXmlNode
    {
        IXmlNode AppendChild(IXmlNode newChild);
    }

    public class XmlText : IXmlNode
    {
        internal readonly SysXmlNode Node;
        internal XmlText(SysXmlNode node) { Node = node; }

        public IXmlNode AppendChild(IXmlNode newChild)
        {
            Node.AppendChild(((XmlText)newChild).Node);
            return newChild;
        }

        internal static IXmlNode Wrap(SysXmlNode node)
        {
            // Every node that is not an element, such as an attribute or a comment, comes back as
            // XmlText here, whereas the Windows Runtime gives each node kind its own class, such
            // as XmlAttribute or XmlComment.
            return node is SysXmlElement ? new XmlElement(node) : node == null ? null : new XmlText(node);
        }
    }

    /// <summary>
    /// Here XmlElement derives from XmlText, so every element is also an XmlText, unlike the
    /// Windows Runtime, where the two are separate classes that share only IXmlNode.
    /// </summary>
    public sealed class XmlElement : XmlText
    {
        internal XmlElement(SysXmlNode node) : base(node) { }
        public void SetAttribute(string attributeName, string attributeValue) { ((SysXmlElement)Node).SetAttribute(attributeName, attributeValue); }
    }

    public sealed class XmlNodeList
    {
        private readonly SysXmlNodeList nodes;
        internal XmlNodeList(SysXmlNodeList nodes) { this.nodes = nodes; }
        public IXmlNode this[int index] { get { return XmlText.Wrap(nodes[index]); } }
        public int Length { get { return nodes.Count; } }
    }

    public sealed class XmlDocument
    {
        private readonly SysXmlDocument document = new SysXmlDocument();

        public void LoadXml(string xml) { document.LoadXml(xml); }
        public string GetXml() { return document.OuterXml; }
        public XmlNodeList GetElementsByTagName(string tagName) { return new XmlNodeList(document.GetElementsByTagName(tagName)); }
        public XmlText CreateTextNode(string data) { return new XmlText(document.CreateTextNode(data)); }
        public XmlElement CreateElement(string tagName) { return new XmlElement(document.CreateElement(tagName)); }
        public IXmlNode SelectSingleNode(string xpath) { return XmlText.Wrap(document.SelectSingleNode(xpath)); }
    }
}
