using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

/// <summary>
/// Thin wrapper over System.Xml used by the save files and the cemetery.
/// </summary>
public class UXmlDocument
{
    private readonly XmlDocument _document = new XmlDocument();

    public UXmlDocument()
    {
    }

    public UXmlDocument(Stream stream)
    {
        _document.Load(stream);
    }

    public void LoadFromString(string xml)
    {
        _document.LoadXml(xml);
    }

    /// <summary>
    /// Adds the document element.
    /// </summary>
    public UXmlNode AddChild(string name)
    {
        XmlElement element = _document.CreateElement(name);
        _document.AppendChild(element);
        return new UXmlNode(element);
    }

    public UXmlNode Root()
    {
        return new UXmlNode(_document.DocumentElement);
    }

    /// <summary>
    /// The first element of that name, the document element included.
    /// </summary>
    public UXmlNode ChildByName(string name)
    {
        return new UXmlNode(_document.GetElementsByTagName(name)[0]);
    }

    public void Save(Stream stream)
    {
        _document.Save(stream);
    }

    public string SaveToString()
    {
        StringBuilder builder = new StringBuilder();
        using (XmlWriter writer = XmlWriter.Create(builder))
        {
            _document.Save(writer);
        }
        return builder.ToString();
    }
}

public class UXmlNode
{
    /// <summary>
    /// Null when the node was looked up and not found.
    /// </summary>
    public readonly XmlNode Node;

    public UXmlNode(XmlNode node)
    {
        Node = node;
    }

    public string Name()
    {
        return Node.Name;
    }

    public UXmlNode AddChild(string name)
    {
        XmlElement element = Node.OwnerDocument.CreateElement(name);
        Node.AppendChild(element);
        return new UXmlNode(element);
    }

    public List<UXmlNode> Children()
    {
        List<UXmlNode> children = new List<UXmlNode>();
        foreach (XmlNode child in Node.ChildNodes)
        {
            if (child is XmlElement)
            {
                children.Add(new UXmlNode(child));
            }
        }
        return children;
    }

    /// <summary>
    /// An XPath such as "/Root/Player/ListKnownWords".
    /// </summary>
    public UXmlNode ChildByPath(string path)
    {
        return new UXmlNode(Node.SelectSingleNode(path));
    }

    public bool HasAttribute(string name)
    {
        return Node.Attributes[name] != null;
    }

    public string Attribute(string name)
    {
        XmlAttribute attribute = Node.Attributes[name];
        return attribute != null ? attribute.Value : null;
    }

    public void SetAttribute(string name, string value)
    {
        ((XmlElement)Node).SetAttribute(name, value);
    }
}
