namespace IECollector
{
	/// <summary>
	/// Receives each child that XmlHelperClass.InitChildTreeNodes reads from the contents file.
	/// </summary>
	public interface IInitHelper
	{
		void SetNewChildNode(object TagNodeObject, string name, string node_type);
	}
}
