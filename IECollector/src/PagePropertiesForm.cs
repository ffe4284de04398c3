namespace IECollector
{
	/// <summary>
	/// Shows a saved page's title, web location and file.
	/// </summary>
	class PagePropertiesForm : SimpleForm
	{
		public object m_TagNodeObject;

		public PagePropertiesForm() : base("Page Properties")
		{
		}

		protected override void OnLoad(System.EventArgs e)
		{
			AddText("Title:", XmlHelperClass.GetNameFromTagNode(m_TagNodeObject));
			AddText("Web location:", XmlHelperClass.GetWebLocation(m_TagNodeObject));
			AddText("File:", XmlHelperClass.GetAbsoluteNodeFilePath(m_TagNodeObject));
			AddButtons(false);
			base.OnLoad(e);
		}
	}
}
