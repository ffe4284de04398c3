using System.Windows.Forms;

namespace IECollector
{
	/// <summary>
	/// Asks for the HTML Help Workshop folder before an export; saved on OK.
	/// </summary>
	class BeginExportCHMForm2 : SimpleForm
	{
		private ProgramSettings m_ProgSet = new ProgramSettings();
		private TextBox m_PathBox;

		public BeginExportCHMForm2() : base("Export to CHM")
		{
			m_PathBox = AddRow("HTML Help Workshop folder:", new TextBox { Text = m_ProgSet.PathExportCHM });
			AddButtons(true);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				m_ProgSet.PathExportCHM = m_PathBox.Text;
				m_ProgSet.Save();
			}
			base.OnFormClosed(e);
		}
	}
}
