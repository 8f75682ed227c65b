/*
 * Builds a fixed dialog listing each value of the given registry key whose name starts with
 * Version_, one row per value, with that prefix cut off as the part name; a null key leaves the
 * list empty.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Cylerio.NpSvcsConfig
{
	/// <summary>
	/// Shows the Version_* values that the programs write under the key it is handed.
	/// </summary>
	public class FormAbout : Form
	{
		public FormAbout(RegistryKey keySettings)
		{
			ListView listVersions = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
			listVersions.Columns.Add("Part", 120);
			listVersions.Columns.Add("Version", 260);
			if (keySettings != null)
			{
				foreach (string sName in keySettings.GetValueNames())
				{
					// A value named Version_Server shows as the part Server; Convert.ToString
					// renders number and string values alike.
					if (sName.StartsWith("Version_"))
						listVersions.Items.Add(new ListViewItem(new[] { sName.Substring("Version_".Length), Convert.ToString(keySettings.GetValue(sName)) }));
				}
			}
			Button buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			Controls.Add(listVersions);
			Controls.Add(buttonOk);
			AcceptButton = buttonOk;
			Text = "About Cylerio Server";
			ClientSize = new System.Drawing.Size(400, 200);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = false;
			MinimizeBox = false;
		}
	}
}
