using System.Xml.Linq;

// Reads an XML text into XMLNodes: the returned node holds the document element as its only child list.
public class XMLParser
{
	public XMLNode Parse (string content)
	{
		XDocument doc = XDocument.Parse (content);
		XMLNode root = new XMLNode ();
		root["_text"] = string.Empty;
		addChild (root, doc.Root);
		return root;
	}

	private void addChild (XMLNode parent, XElement element)
	{
		XMLNode node = new XMLNode ();
		string text = string.Empty;
		foreach (XNode n in element.Nodes ()) {
			if (n is XText) {
				text += (n as XText).Value;
			}
		}
		node["_text"] = text.Trim ();
		foreach (XAttribute a in element.Attributes ()) {
			node["@" + a.Name.LocalName] = a.Value;
		}
		foreach (XElement child in element.Elements ()) {
			addChild (node, child);
		}
		string name = element.Name.LocalName;
		XMLNodeList list = parent[name] as XMLNodeList;
		if (list == null) {
			list = new XMLNodeList ();
			parent[name] = list;
		}
		list.Add (node);
	}
}
