/*
 * Dialog that lays its inputs out in a two-column table, with labels on the left and text boxes on
 * the right, prefilled from the constructor's arguments. The caller shows it and, after OK, reads
 * the edits back through the read-only properties. Those properties return the controls' current
 * Text or Checked; nothing is validated or saved here. The configuration file row is read-only and
 * is not offered back.
 */
using System.Windows.Forms;

namespace Cylerio.NpSvcsConfig
{
	/// <summary>
	/// Edits the default template, the publication folder, the control channel, the work folder and
	/// which settings the job dialogs display; the configuration file is shown.
	/// </summary>
	public class FormOptions : Form
	{
		private readonly TextBox textBoxDefaultTemplate;
		private readonly TextBox textBoxPublicationDir;
		private readonly TextBox textBoxFileControlChannel;
		private readonly TextBox textBoxWorkDir;
		private readonly CheckBox checkBoxDisplayAuthenticationSettings;
		private readonly CheckBox checkBoxDisplayProxySettings;

		public FormOptions(string sDefaultTemplate, string sPublicationDir, string sFileControlChannel, string sWorkDir, string sConfigFile,
			bool bDisplayAuthenticationSettings, bool bDisplayProxySettings)
		{
			TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(6) };
			// The auto-size first column fits the widest label and the second column takes all
			// remaining width, so the text boxes stretch across the row.
			table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			textBoxDefaultTemplate = AddRow(table, "Default template", sDefaultTemplate);
			textBoxPublicationDir = AddRow(table, "Publication folder", sPublicationDir);
			textBoxFileControlChannel = AddRow(table, "Control channel", sFileControlChannel);
			textBoxWorkDir = AddRow(table, "Work folder", sWorkDir);
			// The returned box is not kept in a field, so no property reads this row back.
			AddRow(table, "Configuration file", sConfigFile).ReadOnly = true;
			checkBoxDisplayAuthenticationSettings = new CheckBox { Text = "Display authentication settings", Checked = bDisplayAuthenticationSettings, AutoSize = true };
			checkBoxDisplayProxySettings = new CheckBox { Text = "Display proxy settings", Checked = bDisplayProxySettings, AutoSize = true };
			table.Controls.Add(checkBoxDisplayAuthenticationSettings);
			// Spanning both columns puts each check box on a row of its own instead of in the
			// label column.
			table.SetColumnSpan(checkBoxDisplayAuthenticationSettings, 2);
			table.Controls.Add(checkBoxDisplayProxySettings);
			table.SetColumnSpan(checkBoxDisplayProxySettings, 2);

			Button buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK };
			Button buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			// With RightToLeft flow the first control added sits at the right edge, so Cancel ends
			// up to the right of OK.
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			buttons.Controls.Add(buttonCancel);
			buttons.Controls.Add(buttonOk);
			// The filling table is added before the bottom button strip, so WinForms docks the
			// strip first and the table takes only the space above it.
			Controls.Add(table);
			Controls.Add(buttons);
			AcceptButton = buttonOk;
			CancelButton = buttonCancel;
			Text = "Options";
			ClientSize = new System.Drawing.Size(560, 240);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = false;
			MinimizeBox = false;
		}

		/// <summary>
		/// Adds a label and a text box as the next two cells, which the two-column table places
		/// together on one new row; the box is returned so the caller can keep or adjust it.
		/// </summary>
		private static TextBox AddRow(TableLayoutPanel table, string sLabel, string sValue)
		{
			TextBox textBox = new TextBox { Text = sValue, Dock = DockStyle.Fill };
			table.Controls.Add(new Label { Text = sLabel, AutoSize = true, Anchor = AnchorStyles.Left });
			table.Controls.Add(textBox);
			return textBox;
		}

		public string DefaultTemplate
		{
			get { return textBoxDefaultTemplate.Text; }
		}

		public string PublicationDir
		{
			get { return textBoxPublicationDir.Text; }
		}

		public string FileControlChannel
		{
			get { return textBoxFileControlChannel.Text; }
		}

		public string WorkDir
		{
			get { return textBoxWorkDir.Text; }
		}

		public bool DisplayAuthenticationSettings
		{
			get { return checkBoxDisplayAuthenticationSettings.Checked; }
		}

		public bool DisplayProxySettings
		{
			get { return checkBoxDisplayProxySettings.Checked; }
		}
	}
}
