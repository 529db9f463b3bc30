using System.Collections;

// An element: "@attr" keys hold attribute strings, "_text" its text, and each child name an XMLNodeList.
public class XMLNode : Hashtable
{
	// path "a>0>b>0>@attr": names and list indexes separated by '>'
	public XMLNodeList GetNodeList (string path)
	{
		return GetObject (path) as XMLNodeList;
	}

	public string GetValue (string path)
	{
		return GetObject (path) as string;
	}

	private object GetObject (string path)
	{
		object current = this;
		foreach (string bit in path.Split('>')) {
			if (current is XMLNode) {
				current = (current as XMLNode)[bit];
			} else if (current is XMLNodeList) {
				XMLNodeList list = current as XMLNodeList;
				int index = int.Parse (bit);
				current = index < list.Count ? list[index] : null;
			} else {
				return null;
			}
		}
		return current;
	}
}
