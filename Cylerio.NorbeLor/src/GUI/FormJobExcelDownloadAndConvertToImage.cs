/*
 * Edits a job that downloads an Excel workbook from a URL and renders one of its worksheets or
 * charts, limited by a minimum and maximum, as a bitmap preview. It extends FormJobImage by
 * overriding its hooks (SetJob, DownloadResource, UpdateJob, buttonPreview_Click, CreatePreview)
 * and adds a sheet combo box and two range text boxes. After a successful download all workbook
 * access goes through one Excel2ImageConvertor taken from a shared instance; the sheet list, the
 * range hints and the preview all read from it. The thread culture is en-US while the form is open
 * and is restored when it closes.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using Cylerio.TorbeRa;
using Cylerio.NpNetUtils;
using Cylerio.NorbeLor.Jobs;
using Path = System.IO.Path;
using Trace = System.Diagnostics.Trace;
using GroupBox = System.Windows.Forms.GroupBox;
using Label = System.Windows.Forms.Label;
using TextBox = System.Windows.Forms.TextBox;
using ComboBox = System.Windows.Forms.ComboBox;

namespace Cylerio.NorbeLor.GUI
{
	public class FormJobExcelDownloadAndConvertToImage : FormJobImage
	{
		/// <summary>
		/// Culture the thread had before the constructor forced en-US; OnClosed puts it back.
		/// </summary>
		readonly CultureInfo oldCI;
		/// <summary>
		/// Fetched by DownloadResource on the first successful download and reused afterwards;
		/// OnClosed closes its workbook.
		/// </summary>
		Excel2ImageConvertor excel2ImageConvertor;
		System.ComponentModel.IContainer components;
		GroupBox groupBoxExcel;
		TableLayoutPanel tableLayoutPanelOptions;
		TextBox textBoxMaximum;
		Label labelMinimum;
		Label labelMaximum;
		TextBox textBoxMinimum;
		ComboBox comboBoxWorkSheets;

		public FormJobExcelDownloadAndConvertToImage()
		{
			try
			{
				InitializeComponent();

				// Height is the sum of the three base layout panels so the window fits them; the
				// width is fixed at 750, overriding the designer's 794x478.
				ClientSize = new System.Drawing.Size(750, tableLayoutPanelTop.Height + tableLayoutPanelBottom.Height + 
					tableLayoutPanelImageSettings.Height);

				// The thread keeps en-US for the whole life of the form, not only inside single
				// calls, so the previous culture is saved first.
				oldCI = Thread.CurrentThread.CurrentCulture;
				Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormJobExcelDownloadAndConvertToImage::FormJobExcelDownloadAndConvertToImage: Exception " + ex);
			}
		}

		public override void SetJob(JobBase job)
		{
			base.SetJob(job);
			try
			{
				// This local hides the field, so the restore below returns only to the culture
				// current on entry, which is already en-US while the form is open.
				CultureInfo oldCI = Thread.CurrentThread.CurrentCulture;
				Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
				JobExcelDownloadAndConvertToImage jobExcel = currentJob as JobExcelDownloadAndConvertToImage;

				if (jobExcel != null)
				{
					textBoxMinimum.Text = jobExcel.Minimum;
					textBoxMaximum.Text = jobExcel.Maximum;
					// Setting Text rather than SelectedIndex keeps the saved name before any sheet
					// list exists; DownloadResource later checks it against the real sheets.
					comboBoxWorkSheets.Text = jobExcel.SheetName;
				}

				Thread.CurrentThread.CurrentCulture = oldCI;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormJobExcelDownloadAndConvertToImage::SetJob: Exception " + ex);
			}
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			if (excel2ImageConvertor != null)
			{
				// Only the workbook is closed; the shared convertor object stays alive.
				excel2ImageConvertor.CloseWorkbook(true);
			}
			Thread.CurrentThread.CurrentCulture = oldCI;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			toolTip4EditNewsfeed.SetToolTip(tbUrl, "The URL of the Excel file to monitor");
			toolTip4EditNewsfeed.SetToolTip(tbPublishedFile, "The location of the resulting Excel file");
			Text = "Enter Url of Excel file to monitor";
		}

		protected override void DownloadResource()
		{
			base.DownloadResource();
			try
			{
				CultureInfo oldCI = Thread.CurrentThread.CurrentCulture;
				Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
				// The list is cleared before the outcome is known, so a failed download leaves it
				// empty.
				comboBoxWorkSheets.Items.Clear();
				if (downloadSucceeded)
				{
					if (excel2ImageConvertor == null)
					{
						excel2ImageConvertor = Excel2ImageConvertor.Excel2ImageConvertorInstance;
					}
					excel2ImageConvertor.ExcelFileName = filePath;
					if (!excel2ImageConvertor.LoadExcelFile())
					{
						// Marking the form unloaded makes the next preview or drop-down download
						// again.
						isLoaded = false;
						labelStatus.Text = "File could not be loaded.";
					}

					bool listFound = false;
					if (excel2ImageConvertor.Sheets != null)
					{
						// Sheets mixes worksheets and chart sheets, so both casts are tried and
						// each kind adds its name; listFound records whether the name already in
						// the box, such as one restored by SetJob, exists in this workbook.
						foreach (object sheet in excel2ImageConvertor.Sheets)
						{
							Worksheet workSheet = sheet as Worksheet;
							if (workSheet != null)
							{
								comboBoxWorkSheets.Items.Add(workSheet.Name);
								if (workSheet.Name == comboBoxWorkSheets.Text)
								{
									listFound = true;
								}
							}

							Chart chart = sheet as Chart;
							if (chart != null)
							{
								comboBoxWorkSheets.Items.Add(chart.Name);
								if (chart.Name == comboBoxWorkSheets.Text)
								{
									listFound = true;
								}
							}
						}
					}
					// If the old selection is gone, selecting index 0 moves from -1 after the
					// clear, which raises SelectedIndexChanged and refills the range boxes; with
					// no sheets the selection and range are blanked.
					if (!listFound)
					{
						if (comboBoxWorkSheets.Items.Count > 0)
						{
							comboBoxWorkSheets.SelectedIndex = 0;
						}
						else
						{
							comboBoxWorkSheets.Text = null;
							textBoxMinimum.Text = null;
							textBoxMaximum.Text = null;
						}
					}
				}
				else
				{
					comboBoxWorkSheets.Text = null;
					textBoxMinimum.Text = null;
					textBoxMaximum.Text = null;
				}
				Thread.CurrentThread.CurrentCulture = oldCI;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormJobExcelDownloadAndConvertToImage::DownloadResource: Exception " + ex);
			}
		}

		protected override void UpdateJob()
		{
			base.UpdateJob();
			try
			{
				JobExcelDownloadAndConvertToImage jobExcel = currentJob as JobExcelDownloadAndConvertToImage;
				if (jobExcel != null)
				{
					// The raw strings are stored unparsed; only SetRange in the preview path
					// checks them.
					jobExcel.SheetName = comboBoxWorkSheets.Text;
					jobExcel.Minimum = textBoxMinimum.Text;
					jobExcel.Maximum = textBoxMaximum.Text;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormJobExcelDownloadAndConvertToImage::UpdateJob: Exception " + ex);
			}
		}

		/// <summary>
		/// Steps run in order before the base preview: remove any old bitmap, re-download if the
		/// URL text changed or nothing is loaded, select the sheet, then apply the range. Each
		/// failing step sets a status, clears the image and returns, and the finally block hides
		/// the progress dialog in every case.
		/// </summary>
		protected override void buttonPreview_Click(object sender, EventArgs e)
		{
			try
			{
				progressDialog.Text = "Creating a preview...";
				progressDialog.Show(this);
				try
				{
					// The path is the work directory, the original file name and .bmp, e.g.
					// report.xlsx becomes report.xlsx.bmp; deleting first keeps an older image
					// from staying at that path, and a failed delete is only traced.
					imageFileName = Path.Combine(defaultWorkDir, originalFileName) + ".bmp";
					if (File.Exists(imageFileName))
					{
						File.Delete(imageFileName);
					}
				}
				catch (Exception ex)
				{
					Trace.WriteLine("FormJobExcelDownloadAndConvertToImage::buttonPreview_Click: Exception " + ex);
				}
				// A changed URL invalidates the loaded workbook.
				if (url != tbUrl.Text)
				{
					isLoaded = false;
				}
				if (!isLoaded)
				{
					progressDialog.Text = "Loading...";
					DownloadResource();
					if (!isLoaded)
					{
						ResetImage();
						return;
					}
				}
				progressDialog.Text = "Creating a preview...";
				excel2ImageConvertor.ImageFileName = imageFileName;
				excel2ImageConvertor.SetSheet(comboBoxWorkSheets.Text);
				if (String.IsNullOrEmpty(excel2ImageConvertor.CurrentSheetName))
				{
					labelStatus.Text = "Select a chart or sheet first";
					ResetImage();
					return;
				}
				// A false result is reported as too many rows or columns in the typed range.
				if (!excel2ImageConvertor.SetRange(textBoxMinimum.Text, textBoxMaximum.Text))
				{
					labelStatus.Text = "Too many rows and/or columns: Change the minimum and/or maximum";
					ResetImage();
					return;
				}

				base.buttonPreview_Click(sender, e);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormJobExcelDownloadAndConvertToImage::buttonPreview_Click: Exception " + ex);
			}
			finally
			{
				progressDialog.Hide();
			}
		}

		protected override void CreatePreview()
		{
			CultureInfo oldCI = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
			try
			{
				// The base class shows the preview only when rendering reports success; the
				// finally block restores the culture even if CreateImage throws.
				if (excel2ImageConvertor.CreateImage())
				{
					base.CreatePreview();
				}
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = oldCI;
			}
		}

		void comboBoxWorkSheets_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				// SelectedItem is null when nothing is picked from the list; the convertor then
				// keeps its previous sheet and its range is still shown.
				string selectedItem = comboBoxWorkSheets.SelectedItem as string;
				if (selectedItem != null)
				{
					excel2ImageConvertor.SetSheet(selectedItem);
				}
				string strMinimum = excel2ImageConvertor.Minimum;
				// The range of the current sheet is shown twice: as a hint in the label, such as
				// "Minimum (x)" for a value x, and as the editable value, which overwrites
				// whatever was typed or loaded from the job.
				labelMinimum.Text = String.IsNullOrEmpty(strMinimum) ? "Minimum" : String.Format("Minimum ({0})", strMinimum);
				textBoxMinimum.Text = excel2ImageConvertor.Minimum;
				string strMaximum = excel2ImageConvertor.Maximum;
				labelMaximum.Text = String.IsNullOrEmpty(strMaximum) ? "Maximum" : String.Format("Maximum ({0})", strMaximum);
				textBoxMaximum.Text = excel2ImageConvertor.Maximum;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormJobExcelDownloadAndConvertToImage::comboBoxWorkSheets_SelectedIndexChanged: Exception " + ex);
			}
		}

		void comboBoxWorkSheets_DropDown(object sender, EventArgs e)
		{
			try
			{
				// Loads lazily when the user opens the list so the names match the URL now in the
				// text box; the progress dialog stays up only during the download.
				if (url != tbUrl.Text)
				{
					isLoaded = false;
				}
				if (!isLoaded)
				{
					progressDialog.Text = "Loading...";
					progressDialog.Show(this);
					DownloadResource();
					progressDialog.Hide();
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormJobExcelDownloadAndConvertToImage::comboBoxWorkSheets_DropDown: Exception " + ex);
			}
		}
		#region Windows Form Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBoxExcel = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanelOptions = new System.Windows.Forms.TableLayoutPanel();
			this.textBoxMaximum = new System.Windows.Forms.TextBox();
			this.labelMinimum = new System.Windows.Forms.Label();
			this.labelMaximum = new System.Windows.Forms.Label();
			this.comboBoxWorkSheets = new System.Windows.Forms.ComboBox();
			this.textBoxMinimum = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.groupBoxExcel.SuspendLayout();
			this.tableLayoutPanelOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxExcel
			// 
			this.groupBoxExcel.Controls.Add(this.tableLayoutPanelOptions);
			this.groupBoxExcel.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBoxExcel.Location = new System.Drawing.Point(0, 255);
			this.groupBoxExcel.Name = "groupBoxExcel";
			this.groupBoxExcel.Size = new System.Drawing.Size(255, 102);
			this.groupBoxExcel.TabIndex = 11;
			this.groupBoxExcel.TabStop = false;
			this.groupBoxExcel.Text = "Options";
			// 
			// tableLayoutPanelOptions
			// 
			this.tableLayoutPanelOptions.ColumnCount = 4;
			this.tableLayoutPanelOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
			this.tableLayoutPanelOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanelOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
			this.tableLayoutPanelOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanelOptions.Controls.Add(this.textBoxMaximum, 3, 1);
			this.tableLayoutPanelOptions.Controls.Add(this.labelMinimum, 0, 1);
			this.tableLayoutPanelOptions.Controls.Add(this.labelMaximum, 2, 1);
			this.tableLayoutPanelOptions.Controls.Add(this.comboBoxWorkSheets, 0, 0);
			this.tableLayoutPanelOptions.Controls.Add(this.textBoxMinimum, 1, 1);
			this.tableLayoutPanelOptions.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanelOptions.Location = new System.Drawing.Point(3, 16);
			this.tableLayoutPanelOptions.Name = "tableLayoutPanelOptions";
			this.tableLayoutPanelOptions.RowCount = 3;
			this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 40F));
			this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 35F));
			this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tableLayoutPanelOptions.Size = new System.Drawing.Size(249, 83);
			this.tableLayoutPanelOptions.TabIndex = 9;
			// 
			// textBoxMaximum
			// 
			this.textBoxMaximum.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxMaximum.Location = new System.Drawing.Point(200, 36);
			this.textBoxMaximum.Name = "textBoxMaximum";
			this.textBoxMaximum.Size = new System.Drawing.Size(46, 20);
			this.textBoxMaximum.TabIndex = 19;
			// 
			// labelMinimum
			// 
			this.labelMinimum.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelMinimum.Location = new System.Drawing.Point(3, 33);
			this.labelMinimum.Name = "labelMinimum";
			this.labelMinimum.Size = new System.Drawing.Size(68, 29);
			this.labelMinimum.TabIndex = 0;
			this.labelMinimum.Text = "Minimum";
			this.labelMinimum.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelMaximum
			// 
			this.labelMaximum.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelMaximum.Location = new System.Drawing.Point(126, 33);
			this.labelMaximum.Name = "labelMaximum";
			this.labelMaximum.Size = new System.Drawing.Size(68, 29);
			this.labelMaximum.TabIndex = 2;
			this.labelMaximum.Text = "Maximum";
			this.labelMaximum.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// comboBoxWorkSheets
			// 
			this.tableLayoutPanelOptions.SetColumnSpan(this.comboBoxWorkSheets, 4);
			this.comboBoxWorkSheets.Dock = System.Windows.Forms.DockStyle.Fill;
			this.comboBoxWorkSheets.FormattingEnabled = true;
			this.comboBoxWorkSheets.Location = new System.Drawing.Point(3, 3);
			this.comboBoxWorkSheets.Name = "comboBoxWorkSheets";
			this.comboBoxWorkSheets.Size = new System.Drawing.Size(243, 21);
			this.comboBoxWorkSheets.TabIndex = 17;
			this.comboBoxWorkSheets.SelectedIndexChanged += new System.EventHandler(this.comboBoxWorkSheets_SelectedIndexChanged);
			this.comboBoxWorkSheets.DropDown += new System.EventHandler(this.comboBoxWorkSheets_DropDown);
			// 
			// textBoxMinimum
			// 
			this.textBoxMinimum.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxMinimum.Location = new System.Drawing.Point(77, 36);
			this.textBoxMinimum.Name = "textBoxMinimum";
			this.textBoxMinimum.Size = new System.Drawing.Size(43, 20);
			this.textBoxMinimum.TabIndex = 18;
			// 
			// FormJobExcelDownloadAndConvertToImage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(794, 478);
			this.Controls.Add(this.groupBoxExcel);
			this.Name = "FormJobExcelDownloadAndConvertToImage";
			this.Text = "Enter Url of Excel file to monitor";
			this.Controls.SetChildIndex(this.groupBoxExcel, 0);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.groupBoxExcel.ResumeLayout(false);
			this.tableLayoutPanelOptions.ResumeLayout(false);
			this.tableLayoutPanelOptions.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		#endregion
	}
}
