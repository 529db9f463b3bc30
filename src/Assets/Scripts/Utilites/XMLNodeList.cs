using System.Collections;

// The elements of one name under a node, in document order.
public class XMLNodeList : ArrayList
{
}
