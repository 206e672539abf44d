/*
 * Converts between plist-style XML text and a tree of ConfigNode objects held in Root and Title.
 * Parse loads the XML, takes the version attribute and hands the root's first child element to
 * ParseValue, which recurses: dict becomes a BlockNode2 of key/value pairs, array becomes a
 * TreeBuilder, and string, integer, true and false become leaf nodes. ToXmlString walks the tree
 * back through ToXmlElement, wraps it in a plist element carrying Title, and serializes it with a
 * DOCTYPE. The one-line private helpers near the end all forward to ParseValue, GetElementText or
 * ToXmlElement, so every path shares the same logic and the static cached textSelector delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

public partial class BlockXmlParser
{
    /// <summary>
    /// Recursive; returns null for any unrecognised element name, and callers use that null to drop
    /// the entry or item.
    /// </summary>
    private static ConfigNode ParseValue(XElement element)
    {
        switch (element.Name.LocalName)
        {
            case "dict":
                {
                    List<XElement> children = element.Elements().ToList();
                    BlockNode2 block = new BlockNode2();
                    // Children must come in key/value pairs, so an odd count is rejected before
                    // anything is read; an empty dict yields an empty block.
                    if (children.Count % 2 == 1)
                    {
                        throw new Exception(",");
                    }
                    // The bound Count - 1 keeps index + 1 in range, and together with the extra
                    // increment below it visits pairs (0,1), (2,3) and so on.
                    for (int index = 0; index < children.Count - 1; index++)
                    {
                        // Compared as an XName, so a key element in any namespace fails this
                        // check.
                        if (children[index].Name != "key")
                        {
                            throw new Exception(" ms");
                        }
                        // For <key> a<!--c-->b </key> the text nodes join to " ab " and trimming
                        // gives "ab".
                        string key = GetElementText(children[index]).Trim();
                        ConfigNode value = ParseEntryValue(children[index + 1]);
                        index += 1;
                        // A value that parsed to null (unknown tag, or an integer that does not
                        // fit) is skipped together with its key.
                        if (value != null)
                        {
                            block.SetEntry(key, value);
                        }
                    }
                    return block;
                }
            case "array":
                {
                    List<XElement> items = element.Elements().ToList();
                    TreeBuilder tree = new TreeBuilder();
                    {
                        foreach (XElement item in items)
                        {
                            ConfigNode node = ParseArrayItem(item);
                            if (node != null)
                            {
                                tree.Children.Add(node);
                            }
                        }
                        return tree;
                    }
                }
            case "string":
                // String content is not trimmed, so surrounding whitespace is kept.
                return new StringNode(ReadText(element));
            case "integer":
                int number;
                // TryParse accepts surrounding whitespace and a sign, but "12.5" or "99999999999"
                // fail and give null, so the entry is dropped.
                if (int.TryParse(ReadText(element), out number))
                {
                    return new IntNode(number);
                }
                return null;
            case "true":
                return new BoolNode(true);
            case "false":
                return new BoolNode(false);
            default:
                return null;
        }
    }

    /// <summary>
    /// Concatenates only the element's direct text nodes (CDATA included, since XCData derives from
    /// XText); text inside child elements and comments is ignored.
    /// </summary>
    private static string GetElementText(XElement element)
    {
        string separator = string.Empty;
        object texts = element.Nodes().OfType<XText>();
        // The selector delegate is created on first use and cached in the static field for every
        // later call.
        if ((object)textSelector == null)
        {
            textSelector = GetTextValue;
        }
        return string.Join(separator, ((global::System.Collections.Generic.IEnumerable<global::System.Xml.Linq.XText>)texts).Select<global::System.Xml.Linq.XText, global::System.String>(textSelector).ToArray());
    }

    /// <summary>
    /// Reads the reader to its end, then replaces Root and Title through Parse.
    /// </summary>
    public void Load(System.IO.TextReader reader)
    {
        Parse(reader.ReadToEnd());
    }

    /// <summary>
    /// DTD processing is allowed so a plist DOCTYPE does not stop the load, while the null resolver
    /// keeps the referenced DTD from being fetched.
    /// </summary>
    internal static XDocument LoadXmlDocument(string xml)
    {
        XmlReaderSettings settings = new XmlReaderSettings();
        settings.ProhibitDtd = false;
        settings.XmlResolver = null;
        XmlReader xmlReader = XmlReader.Create(new System.IO.StringReader(xml), settings);
        return XDocument.Load(xmlReader);
    }

    /// <summary>
    /// Follows the same pairing and recursion scheme as ParseValue under different element names,
    /// but stores entries with AddEntry and hands pair values to ParseValue.
    /// </summary>
    private static ConfigNode ParseNode(XElement element)
    {
        switch (element.Name.LocalName)
        {
            case "SignalR Connection":
                {
                    List<XElement> children = element.Elements().ToList();
                    BlockNode2 block = new BlockNode2();
                    if (children.Count % 2 == 1)
                    {
                        throw new Exception("Original position: ");
                    }
                    for (int index = 0; index < children.Count - 1; index++)
                    {
                        if (children[index].Name != "Generic Task With Exception")
                        {
                            throw new Exception(" ms");
                        }
                        string key = ReadKeyText(children[index]).Trim();
                        ConfigNode value = ParseValue(children[index + 1]);
                        index += 1;
                        if (value != null)
                        {
                            block.AddEntry(key, value);
                        }
                    }
                    return block;
                }
            case "stream":
                {
                    List<XElement> items = element.Elements().ToList();
                    TreeBuilder tree = new TreeBuilder();
                    {
                        foreach (XElement item in items)
                        {
                            ConfigNode node = ParseItem(item);
                            if (node != null)
                            {
                                tree.Children.Add(node);
                            }
                        }
                        return tree;
                    }
                }
            case "HTTPRequest":
                return new StringNode(ReadText(element));
            case "no-store":
                int number;
                if (int.TryParse(ReadValueText(element), out number))
                {
                    return new IntNode(number);
                }
                return null;
            // Both boolean cases in this method produce false.
            case "Five.png":
                return new BoolNode(false);
            case "o6806642kbM7c5":
                return new BoolNode(false);
            default:
                return null;
        }
    }

    /// <summary>
    /// Inverse of ParseValue: the node's runtime type picks the element, and any other type, null
    /// included, gives null.
    /// </summary>
    private static XElement ToXmlElement(ConfigNode node)
    {
        if (node is BoolNode)
        {
            BoolNode boolNode = node as BoolNode;
            // Booleans become empty <true/> or <false/> elements with no content.
            return new XElement((XName)((!boolNode.BoolValue) ? "false" : "true"));
        }
        if (node is IntNode)
        {
            IntNode intNode = node as IntNode;
            return new XElement((XName) "integer", intNode.IntValue.ToString());
        }
        if (node is StringNode)
        {
            StringNode stringNode = node as StringNode;
            return new XElement((XName) "string", stringNode.StringValue);
        }
        if (node is BlockNode2)
        {
            BlockNode2 block = node as BlockNode2;
            XElement blockElement = new XElement((XName)"dict");
            object entries = block.Entries;
            foreach (KeyValuePair<string, ConfigNode> entry in ((global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<global::System.String,ConfigNode>>)entries))
            {
                XElement keyElement = new XElement((XName) "key", entry.Key);
                XElement valueElement = ToValueElement(entry.Value);
                // The key is written only when its value produced an element, so keys and values
                // stay paired as ParseValue requires.
                if (valueElement != null)
                {
                    blockElement.Add(keyElement);
                    blockElement.Add(valueElement);
                }
            }
            return blockElement;
        }
        if (node is TreeBuilder)
        {
            TreeBuilder tree = node as TreeBuilder;
            XElement treeElement = new XElement((XName) "array");
            {
                foreach (ConfigNode child in tree.Children)
                {
                    XElement childElement = ToItemElement(child);
                    if (childElement != null)
                    {
                        treeElement.Add(childElement);
                    }
                }
                return treeElement;
            }
        }
        return null;
    }

    /// <summary>
    /// If Root is null the root element is null and XContainer.Add ignores it, leaving an empty
    /// plist element.
    /// </summary>
    public string ToXmlString()
    {
        XElement rootElement = ToRootElement(Root);
        XElement documentElement = new XElement((XName) "plist");
        // Title must be set, because XAttribute rejects a null value.
        documentElement.Add(new XAttribute((XName) "version", Title));
        documentElement.Add(rootElement);
        XDocument document = new XDocument();
        document.Add(documentElement);
        return DocumentToString(document);
    }

    /// <summary>The top dictionary of the document.</summary>
    public BlockNode2 Root { get; set; }

    /// <summary>The plist version attribute.</summary>
    public string Title { get; set; }

    /// <summary>
    /// Shared across all instances; set lazily by GetElementText.
    /// </summary>
    private static Func<XText, string> textSelector;

    private static string GetTextValue(XText text) => text.Value;

    /// <summary>
    /// These forwarders add no behaviour of their own; each one resolves to ParseValue,
    /// GetElementText or ToXmlElement.
    /// </summary>
    private static ConfigNode ParseEntryValue(XElement element) => ParseValue(element);

    private static ConfigNode ParseArrayItem(XElement element) => ParseValue(element);

    private static ConfigNode ParseItem(XElement element) => ParseValue(element);

    private static string ReadText(XElement element) => GetElementText(element);

    private static string ReadKeyText(XElement element) => GetElementText(element);

    private static string ReadValueText(XElement element) => GetElementText(element);

    private static XElement ToValueElement(ConfigNode node) => ToXmlElement(node);

    private static XElement ToItemElement(ConfigNode node) => ToXmlElement(node);

    private static XElement ToRootElement(ConfigNode node) => ToXmlElement(node);

    /// <summary>Reads a plist document: its version and the dictionary in its root element.</summary>
    public void Parse(string text)
    {
        // Root here is the document element, expected to be plist.
        XElement plist = LoadXmlDocument(text).Root;
        // The explicit string conversion gives null when the version attribute is absent.
        Title = (string)plist.Attribute("version");
        // First throws when the root has no child elements; the cast throws when the first child
        // parses to anything other than a dict, and gives a null Root when it parses to null.
        Root = (BlockNode2)ParseValue(plist.Elements().First());
    }

    /// <summary>The document as UTF-8 plist text: XML declaration, plist DOCTYPE, indented elements.</summary>
    private static string DocumentToString(XDocument document)
    {
        // Mutates the passed document, placing the DOCTYPE before the plist element.
        document.AddFirst(new XDocumentType("plist", "-//Apple//DTD PLIST 1.0//EN", "http://www.apple.com/DTDs/PropertyList-1.0.dtd", null));
        XmlWriterSettings settings = new XmlWriterSettings();
        // UTF-8 without a byte-order mark, so the decoded string does not start with a BOM
        // character.
        settings.Encoding = new System.Text.UTF8Encoding(false);
        settings.Indent = true;
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
        {
            // Disposing the writer flushes it, so the stream holds the full document before
            // ToArray reads it.
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                document.Save(writer);
            }
            return settings.Encoding.GetString(stream.ToArray());
        }
    }
}
