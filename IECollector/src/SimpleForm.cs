/*
 * Subclasses add rows with AddRow or AddText and call AddButtons last: the two-column table fills
 * left to right, so each label lands in the first column and its control in the second, and the
 * form grows or shrinks to fit.
 */
using System.Windows.Forms;

namespace IECollector
{
	/// <summary>
	/// The plain dialog that the bar's forms are built on: rows of a label and a control, then
	/// OK and, where asked, Cancel.
	/// </summary>
	class SimpleForm : Form
	{
		private TableLayoutPanel m_Table = new TableLayoutPanel();

		public SimpleForm(string title)
		{
			Text = title;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MaximizeBox = false;
			MinimizeBox = false;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			m_Table.ColumnCount = 2;
			m_Table.AutoSize = true;
			m_Table.Dock = DockStyle.Fill;
			m_Table.Padding = new Padding(8);
			Controls.Add(m_Table);
		}

		protected T AddRow<T>(string label, T control) where T : Control
		{
			// Every control gets the same 300-pixel width so rows line up.
			control.Width = 300;
			m_Table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
			m_Table.Controls.Add(control);
			return control;
		}

		protected Label AddText(string label, string text)
		{
			// A maximum height of 0 means no limit, so long text wraps within 300 pixels onto more
			// lines.
			return AddRow(label, new Label { Text = text, AutoSize = true, MaximumSize = new System.Drawing.Size(300, 0) });
		}

		protected void AddButtons(bool withCancel)
		{
			FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			buttons.Controls.Add(ok);
			AcceptButton = ok;
			if (withCancel)
			{
				Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
				buttons.Controls.Add(cancel);
				CancelButton = cancel;
			}
			// An empty label takes the first column so the buttons fall under the controls.
			m_Table.Controls.Add(new Label());
			m_Table.Controls.Add(buttons);
		}
	}
}
