/*
 * Drives the configuration program's forms without user input. One test fills a job dialog's
 * private controls through reflection and invokes its OK handler. The other shows and closes two
 * forms to round-trip PersistWindowState through a fresh registry key.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Cylerio.NorbeLor.GUI;
using Cylerio.NorbeLor.Jobs;
using Cylerio.NpSvcsConfig;
using Microsoft.Win32;
using Xunit;

namespace Cylerio.Tests
{
	/// <summary>
	/// The configuration program's forms (run under Xvfb).
	/// </summary>
	public class ConfigProgramTests
	{
		/// <summary>
		/// Searches the object's type and then each base type in turn, since GetField with
		/// NonPublic does not return private fields declared on base classes; it throws when no
		/// type has the field.
		/// </summary>
		private static T Field<T>(object form, string sName)
		{
			for (Type t = form.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo field = t.GetField(sName, BindingFlags.Instance | BindingFlags.NonPublic);
				if (field != null)
					return (T)field.GetValue(form);
			}
			throw new MissingFieldException(sName);
		}

		[Fact]
		public void ImageDialog_SuggestsTheOutputFromTheUrl_AndOkWritesTheSettingsToTheJob()
		{
			using (FormJobImageDownloadAndConvert dialog = new FormJobImageDownloadAndConvert())
			{
				dialog.DefaultPublicationDir = Path.GetTempPath();
				dialog.SetJob(new JobImageDownloadAndConvert());
				Field<TextBox>(dialog, "tbUrl").Text = "http://127.0.0.1:8080/cams/front%20door.png";
				Field<CheckBox>(dialog, "cbCutImage").Checked = true;
				Field<TextBox>(dialog, "maskedTextBoxX").Text = "10";
				Field<TextBox>(dialog, "maskedTextBoxY").Text = "20";
				Field<TextBox>(dialog, "maskedTextBoxWidth").Text = "50";
				Field<TextBox>(dialog, "maskedTextBoxHeight").Text = "40";

				// btnOK_Click is declared on the base FormJob, so it is looked up there and called
				// with a null sender.
				typeof(FormJob).GetMethod("btnOK_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { null, EventArgs.Empty });

				JobImageDownloadAndConvert job = (JobImageDownloadAndConvert)dialog.CurrentJob;
				Assert.Equal("http://127.0.0.1:8080/cams/front%20door.png", job.Url);
				// The file name and job name come from the URL's last segment with %20 unescaped
				// to a space, and the output extension is .jpg.
				Assert.Equal("front door.jpg", Path.GetFileName(job.OutputFileName));
				Assert.Equal("front door", job.Name);
				Assert.True(job.CutImage);
				Assert.Equal(new Rectangle(10, 20, 50, 40), job.ImageRectangle);
			}
		}

		[Fact]
		public void PersistWindowState_PutsTheWindowWhereItWasClosed()
		{
			// A fresh GUID key keeps runs apart, and the finally block removes it even when an
			// assertion fails.
			string sPath = @"Software\Cylerio\NpSvcsTests\" + Guid.NewGuid().ToString("N");
			try
			{
				using (Form form = new Form { StartPosition = FormStartPosition.Manual, Bounds = new Rectangle(10, 10, 300, 200) })
				{
					new PersistWindowState { Parent = form, RegistryPath = sPath };
					form.Show();
					// Moving the shown window in Normal state raises Move and Resize, so these
					// bounds are the ones saved on Close.
					form.Bounds = new Rectangle(120, 80, 420, 260);
					form.Close();
				}

				using (Form form = new Form { StartPosition = FormStartPosition.Manual, Bounds = new Rectangle(10, 10, 300, 200) })
				{
					new PersistWindowState { Parent = form, RegistryPath = sPath };
					form.Show();
					Assert.Equal(new Rectangle(120, 80, 420, 260), form.Bounds);
					form.Close();
				}
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(sPath, false);
			}
		}
	}
}
