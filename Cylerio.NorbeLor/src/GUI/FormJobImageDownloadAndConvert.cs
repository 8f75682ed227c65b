using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Diagnostics;

using Cylerio.TorbeRa;
using Cylerio.NorbeLor;
using Cylerio.NorbeLor.Jobs;
using Cylerio.NpNetUtils;
using Cylerio.Controls;

namespace Cylerio.NorbeLor.GUI
{
	public class FormJobImageDownloadAndConvert : FormJobImage
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.SuspendLayout();
			// 
			// FormJobImageDownloadAndConvert
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(694, 478);
			this.Name = "FormJobImageDownloadAndConvert";
			this.Text = "FormJobImageDownloadAndConvert";
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		public FormJobImageDownloadAndConvert()
		{
			InitializeComponent();
			this.ClientSize = new System.Drawing.Size(750,
				this.tableLayoutPanelTop.Height + this.tableLayoutPanelBottom.Height + this.tableLayoutPanelImageSettings.Height);
			this.tableLayoutPanelImageSettings.Dock = DockStyle.Fill;

		}
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			toolTip4EditNewsfeed.SetToolTip(tbUrl, "The URL of the Image to monitor");
			toolTip4EditNewsfeed.SetToolTip(tbPublishedFile, "The location of the resulting Image");
			Text = "Enter Url of Image to monitor";

        }

		protected override void DownloadResource()
		{
			base.DownloadResource();
			imageFileName = filePath;
		}

		/// <summary>
		/// Handles the event of the preview button. 
		/// A thread is started to create the preview image with the given settings.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event arguments.</param>
		protected override void buttonPreview_Click(object sender, EventArgs e)
		{
			try
			{
				progressDialog.Text = "Creating a preview...";
				progressDialog.Show(this);
				if (!isLoaded)
				{
					progressDialog.Text = "Loading...";
					DownloadResource();
				}

				progressDialog.Text = "Creating a preview...";
				base.buttonPreview_Click(sender, e);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormJobImageDownloadAndConvert::buttonPreview_Click: Exception " + ex.Message);
				labelStatus.Text = "Could not create preview: " + ex.Message;
			}
			finally
			{
				progressDialog.Hide();
			}
		}
	}
}
