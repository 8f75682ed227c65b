/*
 * Edits a job that downloads XML and applies a template file, adding a template field with a
 * browse button to the shared FormJob layout. SetJob fills the field from the job's own template,
 * else the last template this form wrote, else the value given through DefaultTemplate. UpdateJob
 * writes the field back to the job and remembers it for later jobs. Two fields are validated: the
 * published file must end in .txt, .xml or .chn, and the template file must exist and pass
 * Utils.IsValidTemplateFile.
 */
using System;
using System.Windows.Forms;
using System.IO;

using Cylerio.TorbeRa;
using Cylerio.NorbeLor.Jobs;

namespace Cylerio.NorbeLor.GUI
{
    public partial class FormJobXmlDownloadAndXslTransform : FormJob
    {
        /// <summary>
        /// Write-only, and read only as the last fallback in SetJob, so it must be set before
        /// SetJob is called to have any effect.
        /// </summary>
        public string DefaultTemplate {
            set { m_sDefaultTemplate = value; }
        }
        public FormJobXmlDownloadAndXslTransform() {
            InitializeComponent();

            // sDefaultExtension
            sDefaultExtension = ".chn";
            subDirectory = "Channels";
            includeSubDirectory = true;

            // Width is fixed at 750; the height adds the template group box to the two base panels
            // so every row fits.
            ClientSize = new System.Drawing.Size(750, tableLayoutPanelTop.Height + tableLayoutPanelBottom.Height + groupBoxTemplate.Height);

            buttonLoad.Text = "Test";
        }

        public override void SetJob(JobBase job) {
            base.SetJob(job);
            // The ?? chain only skips null, so a job whose Template is an empty string shows an
            // empty field rather than a fallback.
            JobXmlDownloadAndXslTransform jobXml = currentJob as JobXmlDownloadAndXslTransform;
            if (jobXml != null) {
                // use template if defined, or last successful, otherwise use default
                this.tbTemplateChannel.Text = jobXml.Template ?? m_sLastTemplate ?? m_sDefaultTemplate;
            }
        }

        /// <summary>
        /// UpdateJob
        /// </summary>
        protected override void UpdateJob() {
            base.UpdateJob();

            try {
                // An empty field leaves m_sLastTemplate unchanged, so the job then gets the
                // previous template, or null if none was ever entered.
                if (this.tbTemplateChannel.Text.Length > 0) {
                    m_sLastTemplate = tbTemplateChannel.Text;
                }

                // The template is written only when the current job is a
                // JobXmlDownloadAndConvertToChannel; for any other job only m_sLastTemplate
                // changes.
                JobXmlDownloadAndConvertToChannel jobXml = currentJob as JobXmlDownloadAndConvertToChannel;
                if (jobXml != null) {
                    jobXml.Template = m_sLastTemplate;
                }
            }
            catch (Exception e) {
                // Errors are traced and swallowed, so a failed template update does not reach the
                // caller.
                System.Diagnostics.Trace.WriteLine("FormJobXmlDownloadAndXslTransform::UpdateJob: Exception " + e.Message);
            }
        }

        #region Overrides
        /// <summary>
        /// initialize object now that we are about to be shown.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            toolTip4EditNewsfeed.SetToolTip(this.tbUrl, "The URL of the XML/RSS Newsfeed to monitor");
            toolTip4EditNewsfeed.SetToolTip(this.tbPublishedFile, "The location of the resulting channel");

            // set caption
            this.Text = "Enter Url of Rss/Xml feed to monitor";
        }

        /// <summary>
        /// user wants to be double sure the new file has been entered correctly
        /// </summary>
        protected override void ValidatePublishedFileName(object sender, System.ComponentModel.CancelEventArgs e) {
            // check that the extension is correct
            switch (System.IO.Path.GetExtension(tbPublishedFile.Text)) {
                // The switch is case-sensitive: "report.XML" yields ".XML", falls to the default
                // branch and cancels validation.
                case ".txt":
                case ".xml":
                case ".chn":
                    errorProvider1.Clear();
                    break;
                default:
                    e.Cancel = true;
                    errorProvider1.SetError((Control)sender, "The published file should be a Cylerio channel file, with an appropiate extension (.chn, .xml, .txt)");
                    break;
            }
        }
        #endregion Overrides
        #region Event Handlers
        /// <summary>
        /// locate the template file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBrowse_Click(object sender, EventArgs e) {
            // InitialDirectory is set only from a non-empty path; with an empty field FileName
            // becomes empty as well.
            if (!String.IsNullOrEmpty(tbTemplateChannel.Text)) {
                this.openFileDialog1.InitialDirectory = Path.GetDirectoryName(tbTemplateChannel.Text);
            }
            this.openFileDialog1.FileName = Path.GetFileName(tbTemplateChannel.Text);

            if (this.openFileDialog1.ShowDialog(this) == DialogResult.OK) {
                tbTemplateChannel.Text = this.openFileDialog1.FileName;
            }
        }

        /// <summary>
        /// validate new template file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbTemplateChannel_Validating(object sender, System.ComponentModel.CancelEventArgs e) {
            string sTemplateFile = tbTemplateChannel.Text;
            // An empty field also fails here, because File.Exists returns false for an empty path.
            // Setting e.Cancel keeps focus in the box; the browse button has CausesValidation off,
            // so it can still be clicked.
            if (!File.Exists(sTemplateFile)) {
                e.Cancel = true;
                errorProvider1.SetError((Control)sender, "The template file does not exist");
                return;
            }

            // Reached only for an existing file, so the template check never sees a missing path.
            if (!Utils.IsValidTemplateFile(sTemplateFile)) {
                e.Cancel = true;
                errorProvider1.SetError((Control)sender, "This is not a valid template file");
                return;
            }

            errorProvider1.Clear();
        }
        #endregion Event Handlers

        #region private member variables
        /// <summary>
        /// Kept for the life of the form, so a later SetJob on a job without a template reuses the
        /// last one entered here.
        /// </summary>
        private string m_sLastTemplate;
        private string m_sDefaultTemplate;
        #endregion
    }
}
