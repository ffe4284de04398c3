using System;
using System.Windows.Forms;

namespace IECollector
{
	/// <summary>
	/// Asks the name of a new archive. m_ArchiveName stays null on Cancel or an empty name.
	/// </summary>
	class FormAskNewNameArchive : SimpleForm
	{
		public string m_ArchiveName;
		private TextBox m_NameBox;

		public FormAskNewNameArchive() : base("New Archive")
		{
			m_NameBox = AddRow("Archive name:", new TextBox());
			AddButtons(true);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (DialogResult == DialogResult.OK && m_NameBox.Text.Trim().Length > 0)
			{
				m_ArchiveName = m_NameBox.Text.Trim();
			}
			base.OnFormClosed(e);
		}
	}
}
