/*
 * Edits a job that loads a web page and saves it as an image, and renders a test preview of that
 * page. SetJob copies the job's browser width, height, wait time and scale flag into the controls,
 * and UpdateJob writes them back, so a new setting must be added to both. buttonPreview_Click
 * reads the same controls, plus the authentication and proxy inputs, into fields that
 * CreatePreview hands to NpHtml2Image. Wait time is shown in seconds but stored and passed on in
 * milliseconds.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Cylerio.NpNetUtils;
using Cylerio.TorbeRa;
using Cylerio.NorbeLor.Jobs;
using Cylerio.NpNetUtils.HtmlToImage;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Drawing.Design;

namespace Cylerio.NorbeLor.GUI
{
    public class FormJobHtmlDownloadAndConvertToImage : FormJobImage
    {
        private GroupBox groupBoxBrowserSize;
        private Label labelBrowserHeight;
        private Label labelBrowserWidth;
        private TableLayoutPanel tableLayoutPanelSettings;
        private TableLayoutPanel tableLayoutPanelBrowserSize;
        private CheckBox checkBoxScaleImage;
        private GroupBox groupBoxWaitTime;
        private TableLayoutPanel tableLayoutPanelWaitTime;
        private Label labelWaitTime;
        private NumericUpDown numericUpDownWaitTime;
        private Cylerio.Controls.NumericTextBox maskedTextBoxBrowserWidth;
        private Cylerio.Controls.NumericTextBox maskedTextBoxBrowserHeight;
        /// <summary>
        /// Thumbnail size for the preview: -1 unless the scale box is checked, when it equals the
        /// browser size.
        /// </summary>
        private int thumbwidth;
        private int thumbheight;
        private int browserWidth;
        private int browserHeight;
        private int waitTime;
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.groupBoxBrowserSize = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanelBrowserSize = new System.Windows.Forms.TableLayoutPanel();
            this.maskedTextBoxBrowserHeight = new Cylerio.Controls.NumericTextBox();
            this.maskedTextBoxBrowserWidth = new Cylerio.Controls.NumericTextBox();
            this.checkBoxScaleImage = new System.Windows.Forms.CheckBox();
            this.labelBrowserWidth = new System.Windows.Forms.Label();
            this.labelBrowserHeight = new System.Windows.Forms.Label();
            this.tableLayoutPanelSettings = new System.Windows.Forms.TableLayoutPanel();
            this.groupBoxWaitTime = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanelWaitTime = new System.Windows.Forms.TableLayoutPanel();
            this.labelWaitTime = new System.Windows.Forms.Label();
            this.numericUpDownWaitTime = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.groupBoxBrowserSize.SuspendLayout();
            this.tableLayoutPanelBrowserSize.SuspendLayout();
            this.tableLayoutPanelSettings.SuspendLayout();
            this.groupBoxWaitTime.SuspendLayout();
            this.tableLayoutPanelWaitTime.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWaitTime)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxBrowserSize
            // 
            this.groupBoxBrowserSize.Controls.Add(this.tableLayoutPanelBrowserSize);
            this.groupBoxBrowserSize.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxBrowserSize.Location = new System.Drawing.Point(3, 3);
            this.groupBoxBrowserSize.Name = "groupBoxBrowserSize";
            this.groupBoxBrowserSize.Size = new System.Drawing.Size(221, 99);
            this.groupBoxBrowserSize.TabIndex = 9;
            this.groupBoxBrowserSize.TabStop = false;
            this.groupBoxBrowserSize.Text = "Browser Size";
            // 
            // tableLayoutPanelBrowserSize
            // 
            this.tableLayoutPanelBrowserSize.ColumnCount = 2;
            this.tableLayoutPanelBrowserSize.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelBrowserSize.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelBrowserSize.Controls.Add(this.maskedTextBoxBrowserHeight, 1, 2);
            this.tableLayoutPanelBrowserSize.Controls.Add(this.maskedTextBoxBrowserWidth, 1, 1);
            this.tableLayoutPanelBrowserSize.Controls.Add(this.checkBoxScaleImage, 0, 0);
            this.tableLayoutPanelBrowserSize.Controls.Add(this.labelBrowserWidth, 0, 1);
            this.tableLayoutPanelBrowserSize.Controls.Add(this.labelBrowserHeight, 0, 2);
            this.tableLayoutPanelBrowserSize.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelBrowserSize.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanelBrowserSize.Name = "tableLayoutPanelBrowserSize";
            this.tableLayoutPanelBrowserSize.RowCount = 3;
            this.tableLayoutPanelBrowserSize.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanelBrowserSize.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.tableLayoutPanelBrowserSize.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.tableLayoutPanelBrowserSize.Size = new System.Drawing.Size(215, 80);
            this.tableLayoutPanelBrowserSize.TabIndex = 8;
            // 
            // maskedTextBoxBrowserHeight
            // 
            this.maskedTextBoxBrowserHeight.AllowDecimalSeparator = false;
            this.maskedTextBoxBrowserHeight.AllowGroupSeparator = false;
            this.maskedTextBoxBrowserHeight.AllowNegativeSign = false;
            this.maskedTextBoxBrowserHeight.AllowSpace = false;
            this.maskedTextBoxBrowserHeight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.maskedTextBoxBrowserHeight.IntValue = 0;
            this.maskedTextBoxBrowserHeight.Location = new System.Drawing.Point(110, 59);
            this.maskedTextBoxBrowserHeight.MaxLength = 4;
            this.maskedTextBoxBrowserHeight.Name = "maskedTextBoxBrowserHeight";
            this.maskedTextBoxBrowserHeight.Size = new System.Drawing.Size(102, 20);
            this.maskedTextBoxBrowserHeight.TabIndex = 13;
            this.maskedTextBoxBrowserHeight.Text = "0";
            // 
            // maskedTextBoxBrowserWidth
            // 
            this.maskedTextBoxBrowserWidth.AllowDecimalSeparator = false;
            this.maskedTextBoxBrowserWidth.AllowGroupSeparator = false;
            this.maskedTextBoxBrowserWidth.AllowNegativeSign = false;
            this.maskedTextBoxBrowserWidth.AllowSpace = false;
            this.maskedTextBoxBrowserWidth.Dock = System.Windows.Forms.DockStyle.Fill;
            this.maskedTextBoxBrowserWidth.IntValue = 0;
            this.maskedTextBoxBrowserWidth.Location = new System.Drawing.Point(110, 35);
            this.maskedTextBoxBrowserWidth.MaxLength = 4;
            this.maskedTextBoxBrowserWidth.Name = "maskedTextBoxBrowserWidth";
            this.maskedTextBoxBrowserWidth.Size = new System.Drawing.Size(102, 20);
            this.maskedTextBoxBrowserWidth.TabIndex = 12;
            this.maskedTextBoxBrowserWidth.Text = "0";
            // 
            // checkBoxScaleImage
            // 
            this.checkBoxScaleImage.AutoSize = true;
            this.tableLayoutPanelBrowserSize.SetColumnSpan(this.checkBoxScaleImage, 2);
            this.checkBoxScaleImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBoxScaleImage.Location = new System.Drawing.Point(3, 3);
            this.checkBoxScaleImage.Name = "checkBoxScaleImage";
            this.checkBoxScaleImage.Size = new System.Drawing.Size(209, 26);
            this.checkBoxScaleImage.TabIndex = 8;
            this.checkBoxScaleImage.Text = "Resize Image To Browser Size";
            this.checkBoxScaleImage.UseVisualStyleBackColor = true;
            // 
            // labelBrowserWidth
            // 
            this.labelBrowserWidth.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelBrowserWidth.Location = new System.Drawing.Point(3, 32);
            this.labelBrowserWidth.Name = "labelBrowserWidth";
            this.labelBrowserWidth.Size = new System.Drawing.Size(101, 24);
            this.labelBrowserWidth.TabIndex = 2;
            this.labelBrowserWidth.Text = "Width";
            this.labelBrowserWidth.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelBrowserHeight
            // 
            this.labelBrowserHeight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelBrowserHeight.Location = new System.Drawing.Point(3, 56);
            this.labelBrowserHeight.Name = "labelBrowserHeight";
            this.labelBrowserHeight.Size = new System.Drawing.Size(101, 24);
            this.labelBrowserHeight.TabIndex = 3;
            this.labelBrowserHeight.Text = "Height";
            this.labelBrowserHeight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tableLayoutPanelSettings
            // 
            this.tableLayoutPanelSettings.ColumnCount = 2;
            this.tableLayoutPanelSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanelSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanelSettings.Controls.Add(this.groupBoxWaitTime, 1, 0);
            this.tableLayoutPanelSettings.Controls.Add(this.groupBoxBrowserSize, 0, 0);
            this.tableLayoutPanelSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelSettings.Location = new System.Drawing.Point(0, 255);
            this.tableLayoutPanelSettings.Name = "tableLayoutPanelSettings";
            this.tableLayoutPanelSettings.RowCount = 1;
            this.tableLayoutPanelSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelSettings.Size = new System.Drawing.Size(455, 193);
            this.tableLayoutPanelSettings.TabIndex = 10;
            // 
            // groupBoxWaitTime
            // 
            this.groupBoxWaitTime.Controls.Add(this.tableLayoutPanelWaitTime);
            this.groupBoxWaitTime.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxWaitTime.Location = new System.Drawing.Point(230, 3);
            this.groupBoxWaitTime.Name = "groupBoxWaitTime";
            this.groupBoxWaitTime.Size = new System.Drawing.Size(222, 99);
            this.groupBoxWaitTime.TabIndex = 10;
            this.groupBoxWaitTime.TabStop = false;
            this.groupBoxWaitTime.Text = "Wait Time";
            // 
            // tableLayoutPanelWaitTime
            // 
            this.tableLayoutPanelWaitTime.ColumnCount = 2;
            this.tableLayoutPanelWaitTime.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelWaitTime.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelWaitTime.Controls.Add(this.labelWaitTime, 0, 0);
            this.tableLayoutPanelWaitTime.Controls.Add(this.numericUpDownWaitTime, 1, 0);
            this.tableLayoutPanelWaitTime.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelWaitTime.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanelWaitTime.Name = "tableLayoutPanelWaitTime";
            this.tableLayoutPanelWaitTime.RowCount = 3;
            this.tableLayoutPanelWaitTime.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanelWaitTime.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.tableLayoutPanelWaitTime.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.tableLayoutPanelWaitTime.Size = new System.Drawing.Size(216, 80);
            this.tableLayoutPanelWaitTime.TabIndex = 8;
            // 
            // labelWaitTime
            // 
            this.labelWaitTime.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelWaitTime.Location = new System.Drawing.Point(3, 0);
            this.labelWaitTime.Name = "labelWaitTime";
            this.labelWaitTime.Size = new System.Drawing.Size(102, 32);
            this.labelWaitTime.TabIndex = 2;
            this.labelWaitTime.Text = "Time (sec.)";
            this.labelWaitTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // numericUpDownWaitTime
            // 
            this.numericUpDownWaitTime.Dock = System.Windows.Forms.DockStyle.Fill;
            this.numericUpDownWaitTime.Location = new System.Drawing.Point(111, 3);
            this.numericUpDownWaitTime.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.numericUpDownWaitTime.Name = "numericUpDownWaitTime";
            this.numericUpDownWaitTime.Size = new System.Drawing.Size(102, 20);
            this.numericUpDownWaitTime.TabIndex = 7;
            // 
            // FormJobHtmlDownloadAndConvertToImage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(994, 478);
            this.Controls.Add(this.tableLayoutPanelSettings);
            this.Name = "FormJobHtmlDownloadAndConvertToImage";
            this.Text = "Enter Url of Webpage to monitor";
            this.Controls.SetChildIndex(this.tableLayoutPanelSettings, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.groupBoxBrowserSize.ResumeLayout(false);
            this.tableLayoutPanelBrowserSize.ResumeLayout(false);
            this.tableLayoutPanelBrowserSize.PerformLayout();
            this.tableLayoutPanelSettings.ResumeLayout(false);
            this.groupBoxWaitTime.ResumeLayout(false);
            this.tableLayoutPanelWaitTime.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWaitTime)).EndInit();
            this.ResumeLayout(false);

        }

        public FormJobHtmlDownloadAndConvertToImage()
        {
            InitializeComponent();
            subDirectory = "HTMLPages";
            // Height is the sum of the top, bottom and settings panel heights, which makes room
            // for the settings panel added by InitializeComponent.
            ClientSize = new Size(950, tableLayoutPanelTop.Height + tableLayoutPanelBottom.Height + tableLayoutPanelSettings.Height);
            buttonLoad.Text = "Test";
            
            DisplayAuthenticationSettings = false;
            DisplayProxySettings = false;
        }

        public override void SetJob(JobBase job)
        {
            base.SetJob(job);
            // Only a JobHtmlDownloadAndConvertToImage fills these controls; other jobs leave the
            // designer values of 0, 0, zero seconds and unchecked.
            JobHtmlDownloadAndConvertToImage jobHtml2Image = currentJob as JobHtmlDownloadAndConvertToImage;
            if (jobHtml2Image != null)
            {
                maskedTextBoxBrowserWidth.Text = jobHtml2Image.BrowserWidth.ToString();
                maskedTextBoxBrowserHeight.Text = jobHtml2Image.BrowserHeight.ToString();
                // The job keeps milliseconds and the control shows seconds, so 5000 is shown as 5.
                numericUpDownWaitTime.Value = jobHtml2Image.WaitTime / 1000;
                checkBoxScaleImage.Checked = jobHtml2Image.ScaleImage;
            }
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            toolTip4EditNewsfeed.SetToolTip(tbUrl, "The URL of the Webpage to monitor");
            Text = "Enter Url of Webpage to monitor";
        }
        protected override void UpdateJob()
        {
            base.UpdateJob();
            JobHtmlDownloadAndConvertToImage jobHtml2Image = currentJob as JobHtmlDownloadAndConvertToImage;
            if (jobHtml2Image != null)
            {
                // Both sizes go through EvaluateConstraints with bounds 1 and 8000, the same
                // bounds the preview uses; the text boxes take at most four digits.
                int nWidth = maskedTextBoxBrowserWidth.IntValue;
                EvaluateConstraints(ref nWidth, 1, 8000);

                int nHeight = maskedTextBoxBrowserHeight.IntValue;
                EvaluateConstraints(ref nHeight, 1, 8000);

                jobHtml2Image.BrowserWidth = nWidth;
                jobHtml2Image.BrowserHeight = nHeight;
                // Seconds from the control, 0 to 60, are stored as milliseconds, so 15 becomes
                // 15000.
                jobHtml2Image.WaitTime = Convert.ToInt32(numericUpDownWaitTime.Value) * 1000;
                jobHtml2Image.ScaleImage = checkBoxScaleImage.Checked;
            }
        }
        protected override void buttonPreview_Click(object sender, EventArgs e)
        {
            try
            {
                labelStatus.Text = "Creating a preview...";
                progressDialog.Text = "Creating a preview...";
                // The dialog stays up for the whole preview and is hidden in finally, even when an
                // exception is only traced.
                progressDialog.Show(this);

                // CreatePreview reads these fields, so they must all be set before
                // base.buttonPreview_Click runs.
                url = tbUrl.Text;
                waitTime = Convert.ToInt32(numericUpDownWaitTime.Value) * 1000;

                browserWidth = maskedTextBoxBrowserWidth.IntValue;
                EvaluateConstraints(ref browserWidth, 1, 8000);

                browserHeight = maskedTextBoxBrowserHeight.IntValue;
                EvaluateConstraints(ref browserHeight, 1, 8000);

                // With scaling checked, the thumbnail matches the browser size, e.g. 1024 by 768;
                // otherwise both stay -1.
                thumbwidth = -1;
                thumbheight = -1;
                if (checkBoxScaleImage.Checked)
                {
                    thumbwidth = browserWidth;
                    thumbheight = browserHeight;
                }

                // New settings objects are built for each preview, so values from an earlier click
                // are not carried over.
                authenticationSettings = new AuthenticationSettings();
                if (checkBoxEnableAuthentication.Checked)
                {
                    authenticationSettings.Password = textBoxPassword.Text;
                    authenticationSettings.UserName = textBoxUserName.Text;
                }

                proxySettings = new ProxySettings();
                if (checkBoxProxy.Checked)
                {
                    int iPort;
                    // A port that does not parse leaves iPort at 0.
                    int.TryParse(textBoxPort.Text, out iPort);
                    proxySettings.ProxyPort = iPort;
                    proxySettings.ProxyAddress = textBoxAddress.Text;
                    if (checkBoxProxyEnableAuthentication.Checked)
                    {
                        proxySettings.AuthenticationSettings.UserName = textBoxProxyUserName.Text;
                        proxySettings.AuthenticationSettings.Password = textBoxProxyPassword.Text;
                    }
                }


                // The preview image is written to the work directory under originalFileName with
                // .jpg appended.
                this.imageFileName = Path.Combine(defaultWorkDir, originalFileName) + ".jpg";

                base.buttonPreview_Click(sender, e);
            }
            catch (Exception exc)
            {
                Trace.WriteLine("FormJobHtmlDownloadAndConvertToImage::buttonPreview_Click: " + exc.Message);
            }
            finally
            {
                progressDialog.Hide();
            }
        }

        protected override void CreatePreview()
        {
            // Uses only the fields filled by buttonPreview_Click; the proxy goes in as
            // FullAddress, not as a separate address and port.
            NpHtml2Image html2Image = new NpHtml2Image(url, imageFileName, browserWidth, browserHeight,
                thumbwidth, thumbheight, waitTime, 
                authenticationSettings.UserName, authenticationSettings.Password,
                proxySettings.FullAddress, proxySettings.AuthenticationSettings.UserName, proxySettings.AuthenticationSettings.Password
                );
            html2Image.CreateImage();
            base.CreatePreview();
            // result takes NpHtml2Image's error message after base.CreatePreview has run.
            result = html2Image.ErrorMessage;
        }
    }
}
