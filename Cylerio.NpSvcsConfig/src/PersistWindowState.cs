/*
 * Keeps a form's normal-state bounds up to date as it moves and resizes, and writes them with its
 * window state to a current-user registry key on close. On the next load it reads them back.
 * RegistryPath must be set before the form loads or closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Cylerio.NpSvcsConfig
{
	/// <summary>
	/// Restores a form's position, size and state from the registry key RegistryPath (under the current
	/// user) when it loads, and saves them there when it closes.
	/// </summary>
	public class PersistWindowState
	{
		private Form m_parent;
		private Rectangle m_rectNormal;

		public string RegistryPath { get; set; }

		public Form Parent
		{
			get { return m_parent; }
			set
			{
				m_parent = value;
				m_parent.Load += OnLoad;
				m_parent.Resize += OnResizeOrMove;
				m_parent.Move += OnResizeOrMove;
				m_parent.FormClosed += OnFormClosed;
			}
		}

		private void OnLoad(object sender, EventArgs e)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryPath))
			{
				// No key or no Width value means nothing was saved yet, so the form keeps its own
				// start position.
				if (key == null || key.GetValue("Width") == null)
					return;
				// Without Manual, the form's StartPosition would override the restored bounds.
				m_parent.StartPosition = FormStartPosition.Manual;
				m_parent.Bounds = new Rectangle((int)key.GetValue("Left"), (int)key.GetValue("Top"), (int)key.GetValue("Width"), (int)key.GetValue("Height"));
				if ((int)key.GetValue("WindowState", 0) == (int)FormWindowState.Maximized)
					m_parent.WindowState = FormWindowState.Maximized;
			}
		}

		private void OnResizeOrMove(object sender, EventArgs e)
		{
			// Only normal-state bounds are kept, so a window closed while maximized still saves
			// the size to restore to.
			if (m_parent.WindowState == FormWindowState.Normal)
				m_rectNormal = m_parent.Bounds;
		}

		private void OnFormClosed(object sender, FormClosedEventArgs e)
		{
			OnResizeOrMove(sender, e);
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryPath))
			{
				key.SetValue("Left", m_rectNormal.Left);
				key.SetValue("Top", m_rectNormal.Top);
				key.SetValue("Width", m_rectNormal.Width);
				key.SetValue("Height", m_rectNormal.Height);
				// A minimized window is saved as Normal, so it never reopens minimized.
				key.SetValue("WindowState", m_parent.WindowState == FormWindowState.Minimized ? (int)FormWindowState.Normal : (int)m_parent.WindowState);
			}
		}
	}
}
