using UnityEngine;
using System.Net.Sockets;
using System.Linq;
using UnityEngine.UI;
using System.Xml;
using System.Xml.Linq;
using System.Runtime.Remoting;

public partial class BlockXmlParser
{
//'   Does not handle comments or processing instructions. 
    
    private static  string GetInnerText(System.Xml.Linq.XElement element)
    {
        // Pieces join directly; with no text nodes the result is empty.
        // XCData derives from XText, so CDATA counts; text inside nested elements does not.
        return string.Join(string.Empty, (System.Linq.Enumerable.ToArray((from x in element.Nodes().OfType<System.Xml.Linq.XText>()
        select x.Value))));
    }
}
