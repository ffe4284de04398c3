using System.Xml;

namespace IECollector
{
	/// <summary>
	/// The Tag of every archive tree node: the archive's helper and the node's element in its
	/// contents file.
	/// </summary>
	public class TagNodeObject
	{
		public XmlHelperClass m_XmlHelperClass;
		public XmlNode m_CurrentNode;
	}
}
