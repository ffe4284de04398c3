/*
 * The caller sets m_TagNodeObject before showing the form, because OnLoad, not the constructor,
 * reads the archive's details from it and adds the rows with a lone OK button.
 */
namespace IECollector
{
	/// <summary>
	/// Shows an archive's name, folder and creation time.
	/// </summary>
	class ArchivePropertiesForm : SimpleForm
	{
		public object m_TagNodeObject;

		public ArchivePropertiesForm() : base("Archive Properties")
		{
		}

		protected override void OnLoad(System.EventArgs e)
		{
			string path, created;
			XmlHelperClass.GetArchiveParams(m_TagNodeObject, out path, out created);
			AddText("Name:", XmlHelperClass.GetNameFromTagNode(m_TagNodeObject));
			AddText("Folder:", path);
			AddText("Created:", created);
			AddButtons(false);
			base.OnLoad(e);
		}
	}
}
