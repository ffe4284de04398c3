/*
 * Each checkbox starts from the saved per-user setting, and only a close with OK writes the three
 * states back, so Cancel leaves the settings untouched.
 */
using System.Windows.Forms;

namespace IECollector
{
	/// <summary>
	/// Asks what a repair does; the three choices are saved on OK.
	/// </summary>
	class ArchiveRepairForm : SimpleForm
	{
		private ProgramSettings m_ProgSet = new ProgramSettings();
		private CheckBox m_Delete, m_Pages, m_Folders;

		public ArchiveRepairForm() : base("Repair Archive")
		{
			m_Delete = AddRow("", new CheckBox { Text = "Delete unavailable nodes", Checked = m_ProgSet.Repair_DeleteUnavailableNodes });
			m_Pages = AddRow("", new CheckBox { Text = "Detect new pages", Checked = m_ProgSet.Repair_DetectNewPages });
			m_Folders = AddRow("", new CheckBox { Text = "Detect new folders", Checked = m_ProgSet.Repair_DetectNewFolders });
			AddButtons(true);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				m_ProgSet.Repair_DeleteUnavailableNodes = m_Delete.Checked;
				m_ProgSet.Repair_DetectNewPages = m_Pages.Checked;
				m_ProgSet.Repair_DetectNewFolders = m_Folders.Checked;
				// Save persists the values for the user, so the next repair dialog opens with the
				// choices just made.
				m_ProgSet.Save();
			}
			base.OnFormClosed(e);
		}
	}
}
