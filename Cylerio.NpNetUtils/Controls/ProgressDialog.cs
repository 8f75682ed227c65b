using System.Drawing;
using System.Windows.Forms;

namespace Cylerio.Controls
{
	/// <summary>
	/// A small window with a progress bar, shown while its owner waits for work to finish.
	/// </summary>
	public class ProgressDialog : Form
	{
		private readonly ProgressBar m_progressBar;

		public ProgressDialog()
		{
			m_progressBar = new ProgressBar { Dock = DockStyle.Fill };
			Controls.Add(m_progressBar);
			ClientSize = new Size(300, 24);
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			ControlBox = false;
		}

		public ProgressBar ProgressBar
		{
			get { return m_progressBar; }
		}
	}
}
