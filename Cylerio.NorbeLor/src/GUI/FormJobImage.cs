/*
 * Adds image-cutting settings and a preview panel to the job form. SetJob copies the job's cut
 * flag and rectangle into the four numeric boxes, and UpdateJob clamps those values and writes
 * them back. The preview button copies the box values into scaleImage and imageBounds, then runs
 * DoCreatePreview on an STA worker thread. While it waits, it pumps messages until threadFinished
 * is set. CreatePreview loads the file named by imageFileName, which derived forms set, for
 * example after a download. OnClosed disposes the preview image and deletes that file.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Diagnostics;

using Cylerio.TorbeRa;
using Cylerio.NorbeLor;
using Cylerio.NpNetUtils;
using Cylerio.NorbeLor.Jobs;
using Cylerio.Controls;

namespace Cylerio.NorbeLor.GUI
{
	public class FormJobImage : FormJob
	{
		protected System.Windows.Forms.TableLayoutPanel tableLayoutPanelImageSettings;
		private System.Windows.Forms.GroupBox grpCuttingRectangle;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanelCuttingRectangle;
		private Cylerio.Controls.NumericTextBox maskedTextBoxY;
		private Cylerio.Controls.NumericTextBox maskedTextBoxWidth;
		private Cylerio.Controls.NumericTextBox maskedTextBoxHeight;
		private Cylerio.Controls.NumericTextBox maskedTextBoxX;
		private System.Windows.Forms.CheckBox cbCutImage;
		private System.Windows.Forms.Label labelHeight;
		private System.Windows.Forms.Label labelX;
		private System.Windows.Forms.Label labelWidth;
		private System.Windows.Forms.Label labelY;
		private System.Windows.Forms.GroupBox groupBoxPreview;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanelPreview;
		private System.Windows.Forms.Button buttonPreview;
		private System.Windows.Forms.Label labelPreviewHeight;
		private System.Windows.Forms.Label labelPreviewWidth;
		/// <summary>
		/// Snapshot of the cut checkbox taken when the preview starts; CreatePreview cuts the image
		/// only when it is true.
		/// </summary>
		private bool scaleImage;
		/// <summary>
		/// Cut rectangle copied from the boxes on the UI thread before the worker starts;
		/// CreatePreview reads only this copy, not the controls.
		/// </summary>
		private Rectangle imageBounds;
		/// <summary>
		/// Preview image shared between the worker thread and the UI thread; each new preview or
		/// closing the form disposes it.
		/// </summary>
		private System.Drawing.Image image;
		protected string imageFileName;
		/// <summary>
		/// Cleared before the worker starts and set in its finally block; the preview click handler
		/// polls it to know when to continue.
		/// </summary>
		protected bool threadFinished;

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
			this.tableLayoutPanelImageSettings = new System.Windows.Forms.TableLayoutPanel();
			this.groupBoxPreview = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanelPreview = new System.Windows.Forms.TableLayoutPanel();
			this.labelPreviewHeight = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.buttonPreview = new System.Windows.Forms.Button();
			this.labelPreviewWidth = new System.Windows.Forms.Label();
			this.grpCuttingRectangle = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanelCuttingRectangle = new System.Windows.Forms.TableLayoutPanel();
			this.maskedTextBoxY = new Cylerio.Controls.NumericTextBox();
			this.maskedTextBoxWidth = new Cylerio.Controls.NumericTextBox();
			this.maskedTextBoxHeight = new Cylerio.Controls.NumericTextBox();
			this.maskedTextBoxX = new Cylerio.Controls.NumericTextBox();
			this.cbCutImage = new System.Windows.Forms.CheckBox();
			this.labelHeight = new System.Windows.Forms.Label();
			this.labelWidth = new System.Windows.Forms.Label();
			this.labelY = new System.Windows.Forms.Label();
			this.labelX = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.tableLayoutPanelImageSettings.SuspendLayout();
			this.groupBoxPreview.SuspendLayout();
			this.tableLayoutPanelPreview.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.grpCuttingRectangle.SuspendLayout();
			this.tableLayoutPanelCuttingRectangle.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanelImageSettings
			// 
			this.tableLayoutPanelImageSettings.ColumnCount = 2;
			this.tableLayoutPanelImageSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 250F));
			this.tableLayoutPanelImageSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelImageSettings.Controls.Add(this.groupBoxPreview, 1, 0);
			this.tableLayoutPanelImageSettings.Controls.Add(this.grpCuttingRectangle, 0, 0);
			this.tableLayoutPanelImageSettings.Dock = System.Windows.Forms.DockStyle.Right;
			this.tableLayoutPanelImageSettings.Location = new System.Drawing.Point(455, 255);
			this.tableLayoutPanelImageSettings.Name = "tableLayoutPanelImageSettings";
			this.tableLayoutPanelImageSettings.RowCount = 1;
			this.tableLayoutPanelImageSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelImageSettings.Size = new System.Drawing.Size(539, 193);
			this.tableLayoutPanelImageSettings.TabIndex = 10;
			// 
			// groupBoxPreview
			// 
			this.groupBoxPreview.Controls.Add(this.tableLayoutPanelPreview);
			this.groupBoxPreview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBoxPreview.Location = new System.Drawing.Point(253, 3);
			this.groupBoxPreview.Name = "groupBoxPreview";
			this.groupBoxPreview.Size = new System.Drawing.Size(283, 187);
			this.groupBoxPreview.TabIndex = 10;
			this.groupBoxPreview.TabStop = false;
			this.groupBoxPreview.Text = "Preview";
			// 
			// tableLayoutPanelPreview
			// 
			this.tableLayoutPanelPreview.ColumnCount = 3;
			this.tableLayoutPanelPreview.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tableLayoutPanelPreview.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tableLayoutPanelPreview.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tableLayoutPanelPreview.Controls.Add(this.labelPreviewHeight, 2, 1);
			this.tableLayoutPanelPreview.Controls.Add(this.pictureBox1, 0, 0);
			this.tableLayoutPanelPreview.Controls.Add(this.buttonPreview, 0, 1);
			this.tableLayoutPanelPreview.Controls.Add(this.labelPreviewWidth, 1, 1);
			this.tableLayoutPanelPreview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanelPreview.Location = new System.Drawing.Point(3, 16);
			this.tableLayoutPanelPreview.Name = "tableLayoutPanelPreview";
			this.tableLayoutPanelPreview.RowCount = 2;
			this.tableLayoutPanelPreview.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelPreview.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.tableLayoutPanelPreview.Size = new System.Drawing.Size(277, 168);
			this.tableLayoutPanelPreview.TabIndex = 1;
			// 
			// labelPreviewHeight
			// 
			this.labelPreviewHeight.AutoSize = true;
			this.labelPreviewHeight.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelPreviewHeight.Location = new System.Drawing.Point(187, 138);
			this.labelPreviewHeight.Name = "labelPreviewHeight";
			this.labelPreviewHeight.Size = new System.Drawing.Size(87, 30);
			this.labelPreviewHeight.TabIndex = 3;
			this.labelPreviewHeight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pictureBox1
			// 
			this.tableLayoutPanelPreview.SetColumnSpan(this.pictureBox1, 3);
			this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBox1.Location = new System.Drawing.Point(3, 3);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(271, 132);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// 
			// buttonPreview
			// 
			this.buttonPreview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.buttonPreview.Location = new System.Drawing.Point(3, 141);
			this.buttonPreview.Name = "buttonPreview";
			this.buttonPreview.Size = new System.Drawing.Size(86, 24);
			this.buttonPreview.TabIndex = 1;
			this.buttonPreview.Text = "Preview";
			this.buttonPreview.UseVisualStyleBackColor = true;
			this.buttonPreview.Click += new System.EventHandler(this.buttonPreview_Click);
			// 
			// labelPreviewWidth
			// 
			this.labelPreviewWidth.AutoSize = true;
			this.labelPreviewWidth.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelPreviewWidth.Location = new System.Drawing.Point(95, 138);
			this.labelPreviewWidth.Name = "labelPreviewWidth";
			this.labelPreviewWidth.Size = new System.Drawing.Size(86, 30);
			this.labelPreviewWidth.TabIndex = 2;
			this.labelPreviewWidth.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// grpCuttingRectangle
			// 
			this.grpCuttingRectangle.Controls.Add(this.tableLayoutPanelCuttingRectangle);
			this.grpCuttingRectangle.Dock = System.Windows.Forms.DockStyle.Top;
			this.grpCuttingRectangle.Location = new System.Drawing.Point(3, 3);
			this.grpCuttingRectangle.Name = "grpCuttingRectangle";
			this.grpCuttingRectangle.Size = new System.Drawing.Size(244, 99);
			this.grpCuttingRectangle.TabIndex = 9;
			this.grpCuttingRectangle.TabStop = false;
			this.grpCuttingRectangle.Text = "Cutting Rectangle";
			// 
			// tableLayoutPanelCuttingRectangle
			// 
			this.tableLayoutPanelCuttingRectangle.ColumnCount = 4;
			this.tableLayoutPanelCuttingRectangle.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tableLayoutPanelCuttingRectangle.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tableLayoutPanelCuttingRectangle.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tableLayoutPanelCuttingRectangle.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tableLayoutPanelCuttingRectangle.Controls.Add(this.maskedTextBoxY, 1, 2);
			this.tableLayoutPanelCuttingRectangle.Controls.Add(this.maskedTextBoxWidth, 3, 1);
			this.tableLayoutPanelCuttingRectangle.Controls.Add(this.maskedTextBoxHeight, 3, 2);
			this.tableLayoutPanelCuttingRectangle.Controls.Add(this.maskedTextBoxX, 1, 1);
			this.tableLayoutPanelCuttingRectangle.Controls.Add(this.cbCutImage, 0, 0);
			this.tableLayoutPanelCuttingRectangle.Controls.Add(this.labelHeight, 2, 2);
			this.tableLayoutPanelCuttingRectangle.Controls.Add(this.labelWidth, 2, 1);
			this.tableLayoutPanelCuttingRectangle.Controls.Add(this.labelY, 0, 2);
			this.tableLayoutPanelCuttingRectangle.Controls.Add(this.labelX, 0, 1);
			this.tableLayoutPanelCuttingRectangle.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanelCuttingRectangle.Location = new System.Drawing.Point(3, 16);
			this.tableLayoutPanelCuttingRectangle.Name = "tableLayoutPanelCuttingRectangle";
			this.tableLayoutPanelCuttingRectangle.RowCount = 3;
			this.tableLayoutPanelCuttingRectangle.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 40F));
			this.tableLayoutPanelCuttingRectangle.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
			this.tableLayoutPanelCuttingRectangle.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
			this.tableLayoutPanelCuttingRectangle.Size = new System.Drawing.Size(238, 80);
			this.tableLayoutPanelCuttingRectangle.TabIndex = 9;
			// 
			// maskedTextBoxY
			// 
			this.maskedTextBoxY.AllowDecimalSeparator = false;
			this.maskedTextBoxY.AllowGroupSeparator = false;
			this.maskedTextBoxY.AllowNegativeSign = false;
			this.maskedTextBoxY.AllowSpace = false;
			this.maskedTextBoxY.Dock = System.Windows.Forms.DockStyle.Fill;
			this.maskedTextBoxY.IntValue = 0;
			this.maskedTextBoxY.Location = new System.Drawing.Point(62, 59);
			this.maskedTextBoxY.MaxLength = 4;
			this.maskedTextBoxY.Name = "maskedTextBoxY";
			this.maskedTextBoxY.Size = new System.Drawing.Size(53, 20);
			this.maskedTextBoxY.TabIndex = 16;
			this.maskedTextBoxY.Text = "0";
			// 
			// maskedTextBoxWidth
			// 
			this.maskedTextBoxWidth.AllowDecimalSeparator = false;
			this.maskedTextBoxWidth.AllowGroupSeparator = false;
			this.maskedTextBoxWidth.AllowNegativeSign = false;
			this.maskedTextBoxWidth.AllowSpace = false;
			this.maskedTextBoxWidth.Dock = System.Windows.Forms.DockStyle.Fill;
			this.maskedTextBoxWidth.IntValue = 0;
			this.maskedTextBoxWidth.Location = new System.Drawing.Point(180, 35);
			this.maskedTextBoxWidth.MaxLength = 4;
			this.maskedTextBoxWidth.Name = "maskedTextBoxWidth";
			this.maskedTextBoxWidth.Size = new System.Drawing.Size(55, 20);
			this.maskedTextBoxWidth.TabIndex = 15;
			this.maskedTextBoxWidth.Text = "0";
			// 
			// maskedTextBoxHeight
			// 
			this.maskedTextBoxHeight.AllowDecimalSeparator = false;
			this.maskedTextBoxHeight.AllowGroupSeparator = false;
			this.maskedTextBoxHeight.AllowNegativeSign = false;
			this.maskedTextBoxHeight.AllowSpace = false;
			this.maskedTextBoxHeight.Dock = System.Windows.Forms.DockStyle.Fill;
			this.maskedTextBoxHeight.IntValue = 0;
			this.maskedTextBoxHeight.Location = new System.Drawing.Point(180, 59);
			this.maskedTextBoxHeight.MaxLength = 4;
			this.maskedTextBoxHeight.Name = "maskedTextBoxHeight";
			this.maskedTextBoxHeight.Size = new System.Drawing.Size(55, 20);
			this.maskedTextBoxHeight.TabIndex = 14;
			this.maskedTextBoxHeight.Text = "0";
			// 
			// maskedTextBoxX
			// 
			this.maskedTextBoxX.AllowDecimalSeparator = false;
			this.maskedTextBoxX.AllowGroupSeparator = false;
			this.maskedTextBoxX.AllowNegativeSign = false;
			this.maskedTextBoxX.AllowSpace = false;
			this.maskedTextBoxX.Dock = System.Windows.Forms.DockStyle.Fill;
			this.maskedTextBoxX.IntValue = 0;
			this.maskedTextBoxX.Location = new System.Drawing.Point(62, 35);
			this.maskedTextBoxX.MaxLength = 4;
			this.maskedTextBoxX.Name = "maskedTextBoxX";
			this.maskedTextBoxX.Size = new System.Drawing.Size(53, 20);
			this.maskedTextBoxX.TabIndex = 13;
			this.maskedTextBoxX.Text = "0";
			// 
			// cbCutImage
			// 
			this.cbCutImage.AutoSize = true;
			this.tableLayoutPanelCuttingRectangle.SetColumnSpan(this.cbCutImage, 4);
			this.cbCutImage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbCutImage.Location = new System.Drawing.Point(3, 3);
			this.cbCutImage.Name = "cbCutImage";
			this.cbCutImage.Size = new System.Drawing.Size(232, 26);
			this.cbCutImage.TabIndex = 7;
			this.cbCutImage.Text = "Cut the image";
			this.cbCutImage.UseVisualStyleBackColor = true;
			this.cbCutImage.CheckedChanged += new System.EventHandler(this.HandleCutImageCheckButton_CheckedChanged);
			// 
			// labelHeight
			// 
			this.labelHeight.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelHeight.Location = new System.Drawing.Point(121, 56);
			this.labelHeight.Name = "labelHeight";
			this.labelHeight.Size = new System.Drawing.Size(53, 24);
			this.labelHeight.TabIndex = 3;
			this.labelHeight.Text = "Height";
			this.labelHeight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelWidth
			// 
			this.labelWidth.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelWidth.Location = new System.Drawing.Point(121, 32);
			this.labelWidth.Name = "labelWidth";
			this.labelWidth.Size = new System.Drawing.Size(53, 24);
			this.labelWidth.TabIndex = 2;
			this.labelWidth.Text = "Width";
			this.labelWidth.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelY
			// 
			this.labelY.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelY.Location = new System.Drawing.Point(3, 56);
			this.labelY.Name = "labelY";
			this.labelY.Size = new System.Drawing.Size(53, 24);
			this.labelY.TabIndex = 1;
			this.labelY.Text = "Y";
			this.labelY.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelX
			// 
			this.labelX.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelX.Location = new System.Drawing.Point(3, 32);
			this.labelX.Name = "labelX";
			this.labelX.Size = new System.Drawing.Size(53, 24);
			this.labelX.TabIndex = 0;
			this.labelX.Text = "X";
			this.labelX.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// FormJobImage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(994, 478);
			this.Controls.Add(this.tableLayoutPanelImageSettings);
			this.Name = "FormJobImage";
			this.Text = "TestForm";
			this.Controls.SetChildIndex(this.tableLayoutPanelImageSettings, 0);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.tableLayoutPanelImageSettings.ResumeLayout(false);
			this.groupBoxPreview.ResumeLayout(false);
			this.tableLayoutPanelPreview.ResumeLayout(false);
			this.tableLayoutPanelPreview.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.grpCuttingRectangle.ResumeLayout(false);
			this.tableLayoutPanelCuttingRectangle.ResumeLayout(false);
			this.tableLayoutPanelCuttingRectangle.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		public FormJobImage()
		{
			try
			{
				InitializeComponent();

				// Image defaults for the base form's extension and subfolder fields.
				sDefaultExtension = ".jpg";
				subDirectory = "Images";

				imageBounds = System.Drawing.Rectangle.Empty;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormJobImage::FormJobImage: Exception " + ex);
			}
		}

		public override void SetJob(JobBase job)
		{
			// The base call runs first so currentJob refers to the new job before it is cast.
			base.SetJob(job);

			try
			{
				JobImage targetJob = currentJob as JobImage;

				if (targetJob != null)
				{
					cbCutImage.Checked = targetJob.CutImage;
					maskedTextBoxX.IntValue = targetJob.ImageRectangle.X;
					maskedTextBoxY.IntValue = targetJob.ImageRectangle.Y;
					maskedTextBoxWidth.IntValue = targetJob.ImageRectangle.Width;
					maskedTextBoxHeight.IntValue = targetJob.ImageRectangle.Height;
				}
				// Runs even when the job is not a JobImage, so the box states always follow the
				// checkbox.
				EvaluateCutImage();
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormJobImage::SetJob: Exception " + ex);
			}
		}
		#region EventHandlers

		/// <summary>
		/// Sets the active fields and values for cutting the image.
		/// </summary>
		private void EvaluateCutImage()
		{

			// The four rectangle boxes are editable only while cutting is checked; their values
			// are kept either way and still saved by UpdateJob.
			bool bEnabled = cbCutImage.Checked;
			maskedTextBoxX.Enabled = bEnabled;
			maskedTextBoxY.Enabled = bEnabled;
			maskedTextBoxWidth.Enabled = bEnabled;
			maskedTextBoxHeight.Enabled = bEnabled;
		}

		/// <summary>
		/// Handle the state change of the check button for cutting the image.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event arguments.</param>
		private void HandleCutImageCheckButton_CheckedChanged(object sender, System.EventArgs e)
		{
			// If the state change, evaluate the active fields and values.
			EvaluateCutImage();
		}
		#endregion

		/// <summary>
		/// Method handles the preview of the image in a thread.
		/// </summary>
		private void DoCreatePreview()
		{
			// ResetImage has already cleared the picture box before this thread starts, so
			// disposing the old image here does not leave the control holding a disposed image.
			if (image != null)
				image.Dispose();
			image = null;
			try
			{
				this.CreatePreview();
			}
			catch (Exception ex)
			{
				image = null;
				// The message reaches the UI thread through this field, and the click handler
				// shows it in the status label.
				result = ex.Message;
				Trace.WriteLine("FormJobImage::CreatePreview:Exception " + ex.Message);
			}
			finally
			{
				// In finally, so the waiting loop in the click handler ends even when loading or
				// cutting throws.
				threadFinished = true;
			}
		}

		/// <summary>
		/// Raises the Closed event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			try
			{
				pictureBox1.Image = null;
				if (image != null)
				{
					image.Dispose();
					image = null;
				}
				// File.Exists returns false for a null path, so a form that never received a file
				// name closes without error.
				if (File.Exists(imageFileName))
					File.Delete(imageFileName);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormJobImage::OnClosed: Exception " + ex.Message);
			}
		}

		/// <summary>
		/// Compares given value to given boundaries.
		/// </summary>
		/// <param name="value">The value to check</param>
		/// <param name="minimum">minimum value</param>
		/// <param name="maximum">maximum value</param>
		protected static void EvaluateConstraints(ref int value, int minimum, int maximum)
		{
			// Clamps in place: with 0..8000, a value of 9000 becomes 8000 and -3 becomes 0. If
			// minimum exceeds maximum, the result is maximum.
			if (value < minimum)
				value = minimum;
			if (value > maximum)
				value = maximum;
		}

		/// <summary>
		/// Resets the preview image and the dimension labels.
		/// </summary>
		protected void ResetImage()
		{
			pictureBox1.Image = null;
			labelPreviewWidth.Text = "";
			labelPreviewHeight.Text = "";
		}

		/// <summary>
		/// Handles the event of the preview button. 
		/// A thread is started to create the preview image with the given settings.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event arguments.</param>
		protected virtual void buttonPreview_Click(object sender, EventArgs e)
		{
			try
			{
				// Cleared so that a message from an earlier failed preview is not shown again.
				result = null;

				this.ResetImage();

				// Set the conditions
				scaleImage = cbCutImage.Checked;
				imageBounds.X = maskedTextBoxX.IntValue;
				imageBounds.Y = maskedTextBoxY.IntValue;
				imageBounds.Width = maskedTextBoxWidth.IntValue;
				imageBounds.Height = maskedTextBoxHeight.IntValue;

				// start creating the preview image
				threadFinished = false;
				Thread doCreatePreviewInThread = new Thread(
					new ThreadStart(DoCreatePreview));
				// The worker is given a single-threaded apartment, as some COM-based image code
				// requires.
				doCreatePreviewInThread.SetApartmentState(ApartmentState.STA);
				doCreatePreviewInThread.Start();

				// while there's no preview image created
				Enabled = false;
				while (!threadFinished)
				{
					// delay
					Thread.Sleep(10);
					// force it to process the queue
					Application.DoEvents();
				}
				Enabled = true;
				if (image == null)
					labelStatus.Text = "Could not create preview: " + result;
				else
				{
					// Zoom is used when the image is larger than the box in either direction. For
					// example, a 400x100 image in a 271x132 box is zoomed because its width is too
					// big; a 200x100 image is centered instead.
					if (image.Size.Height > pictureBox1.Size.Height ||
						image.Size.Width > pictureBox1.Size.Width)
						pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
					else
						pictureBox1.SizeMode = PictureBoxSizeMode.CenterImage;

					pictureBox1.Image = image;
					labelPreviewWidth.Text = "Width: " + image.Width;
					labelPreviewHeight.Text = "Height: " + image.Height;
					labelStatus.Text = "Preview created.";
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormJobImage::buttonPreview_Click: Exception " + ex);
			}
		}
		/// <summary>
		/// Method to create the preview image.
		/// This methods loads the image and tries to apply the settings for cutting etc.
		/// </summary>
		protected virtual void CreatePreview()
		{
			image = ImageUtils.LoadImageFromFile(imageFileName, out result);
			if (image != null)
			{
				foreach (Guid guid in image.FrameDimensionsList)
				{
					// Steps through every frame in each dimension, then returns to frame 0 so that
					// later code sees the first frame.
					int framecount = image.GetFrameCount(new FrameDimension(guid));
					for (int index = 0; index < framecount; ++index)
					{
						image.SelectActiveFrame(
							new System.Drawing.Imaging.FrameDimension(guid), index);
					}
					// the preview and the cut show the first frame
					image.SelectActiveFrame(new System.Drawing.Imaging.FrameDimension(guid), 0);
				}

				// The cut result replaces the loaded image as the preview.
				if (scaleImage == true)
					image = ImageUtils.CutImage(image, imageBounds);
			}

		}

		/// <summary>
		/// Updates the current job.
		/// </summary>
		protected override void UpdateJob()
		{

			base.UpdateJob();

			try
			{
				// base.UpdateJob runs first; the image fields are written only when the job is a
				// JobImage.
				JobImage targetJob = currentJob as JobImage;

					if (targetJob != null)
					{
						targetJob.CutImage = cbCutImage.Checked;

						// limit width
						int width = maskedTextBoxWidth.IntValue;
						// The boxes accept up to four digits, so 9999 becomes 8000 and 0 becomes
						// 1. The rectangle is not checked against the real image size.
						EvaluateConstraints(ref width, 1, 8000);

						// limit height
						int height = maskedTextBoxHeight.IntValue;
						EvaluateConstraints(ref height, 1, 8000);

						// limit X
						int clipX = maskedTextBoxX.IntValue;
						EvaluateConstraints(ref clipX, 0, 8000);

						// limit Y
						int clipY = maskedTextBoxY.IntValue;
						EvaluateConstraints(ref clipY, 0, 8000);

						// Create rectangle with legit dimensions and set it to the JobImage
						Rectangle imageRect = new Rectangle(clipX, clipY, width, height);
						targetJob.ImageRectangle = imageRect;

					}



			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormJobImage::UpdateJob: Exception " + ex);
			}
		}

	}
}
