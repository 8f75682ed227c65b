/*
 * Edits one JobBase through a settings dialog. SetJob copies the job's fields into the controls,
 * and the OK handler parses the polling interval and writes every control back through UpdateJob.
 * While the output path is still auto-suggested, each edit of the address recomputes both the path
 * and the job name from it. The test button copies the current settings into fields, queues
 * Download on the thread pool and pumps UI messages until that worker sets threadFinished, then
 * shows success or the returned message. Each test download is named after a per-dialog GUID in
 * the work directory, and files with that base name are deleted when the form closes.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Threading;

using Cylerio.Controls;
using Cylerio.NpNetUtils;
using Cylerio.TorbeRa;

namespace Cylerio.NorbeLor.GUI
{
    public partial class FormJob : System.Windows.Forms.Form
    {
        #region Data Fields

        /// <summary>
        /// Lower bound checked by tbPollingInterval_Validating; the error text there spells out the
        /// same 10 seconds.
        /// </summary>
        private const double minimumTimespan = 10.0; // Timespan should be at least 10 seconds.
        protected string defaultPublicationDir; // Output directory
        protected string defaultWorkDir; // cache Directory
        /// <summary>
        /// True only while the published path came from SuggestNameOutputChannel. SetJob sets it
        /// when the job has no output file, and the first validation of the published file box
        /// clears it, after which address edits no longer overwrite the path and name.
        /// </summary>
        private bool m_bPublishedFileIsAutoSuggested;
        protected JobBase currentJob;
        protected TimeSpan m_tsPollingInterval;
        /// <summary>
        /// Fixed for the life of the dialog so every test download reuses one base name and
        /// OnClosed can find them all whatever their extension.
        /// </summary>
        protected readonly string originalFileName;
        /// <summary>
        /// Written by the worker thread in Download and read by OnClosed; it stays null until a
        /// test has run.
        /// </summary>
        protected string filePath;
        protected bool isLoaded;

        /// <summary>
        /// result and downloadSucceeded are reset and filled by Download on the pool thread and
        /// read by DownloadResource after the wait loop ends.
        /// </summary>
        protected string result;
        protected bool downloadSucceeded;
        /// <summary>
        /// Set to false on the UI thread before queuing, and set to true in Download's finally
        /// block; the wait loop polls it.
        /// </summary>
        private bool threadFinished;
        /// <summary>
        /// url, proxySettings and authenticationSettings hold a copy of the control values taken on
        /// the UI thread so the worker never reads controls.
        /// </summary>
        protected string url;
        protected ProxySettings proxySettings;
        protected AuthenticationSettings authenticationSettings;
        protected readonly ProgressDialog progressDialog;
        // for derived classes
        protected string sDefaultExtension = "";
        protected string subDirectory = "";
        /// <summary>
        /// When true, SuggestNameOutputChannel adds an extra folder named after the derived file
        /// name.
        /// </summary>
        protected bool includeSubDirectory = false;

        #endregion

        #region Constructor

        public FormJob()
        {
            m_bPublishedFileIsAutoSuggested = false;
            originalFileName = Guid.NewGuid().ToString();

            InitializeComponent();
            // The progress dialog is created once and only shown or hidden per test; marquee style
            // shows activity without a percentage, since the download reports no progress.
            progressDialog = new ProgressDialog();
            progressDialog.ProgressBar.MarqueeAnimationSpeed = 50;
            progressDialog.ProgressBar.Style = ProgressBarStyle.Marquee;
        }

        #endregion

        #region Properties

        public string DefaultPublicationDir
        {
            set { defaultPublicationDir = value; }
        }

        public string DefaultWorkDir
        {
            set { defaultWorkDir = value; }
        }

        /// <summary>
        /// Hiding happens only when the value changes, so setting false twice shrinks the form
        /// once. It takes 75 pixels off the form and the top table and collapses row 2, the proxy
        /// group's row, to 1 pixel.
        /// </summary>
        public bool DisplayProxySettings
        {
            set
            {
                if (displayProxySettings != value)
                {
                    displayProxySettings = value;
                    groupBoxProxySettings.Visible = displayProxySettings;
                    if (!displayProxySettings)
                    {
                        Height -= 75;
                        tableLayoutPanelTop.Height -= 75;
                        tableLayoutPanelTop.RowStyles[2].Height = 1;
                    }
                }
            }
        }
        /// <summary>
        /// Both default to true, matching the designer, where both groups are visible; the first
        /// assignment of false therefore triggers the shrink.
        /// </summary>
        private bool displayAuthenticationSettings = true;
        private bool displayProxySettings = true;

        /// <summary>
        /// Same pattern as DisplayProxySettings, removing 50 pixels and collapsing row 1, the
        /// authentication group's row.
        /// </summary>
        public bool DisplayAuthenticationSettings
        {
            set
            {
                if (displayAuthenticationSettings != value)
                {
                    displayAuthenticationSettings = value;
                    groupBoxAuthentication.Visible = displayAuthenticationSettings;
                    if (!displayAuthenticationSettings)
                    {
                        Height -= 50;// 2(x25)
                        tableLayoutPanelTop.Height -= 50;
                        tableLayoutPanelTop.RowStyles[1].Height = 1;
                    }
                }
            }
        }

        public JobBase CurrentJob
        {
            get { return currentJob; }
        }

        #endregion

        #region Functions

        /// <summary>
        /// With a null job only EvaluatePolling runs and the controls keep their designer values. A
        /// PollTime of TimeSpan.MaxValue is shown as "Never", which TimeSpan.TryParse rejects in
        /// OnBtnOkClick, so saving then stores JobBase.c_tsDefaultPollTime.
        /// </summary>
        public virtual void SetJob(JobBase job)
        {
            currentJob = job;
            if (job != null)
            {
                textBoxName.Text = job.Name;
                // Setting this text raises tbUrl_TextChanged, but the suggestion flag is set only
                // afterwards, so the handler does not overwrite anything during loading.
                tbUrl.Text = job.Url ?? "http://";
                tbPollingInterval.Text = (job.PollTime == TimeSpan.MaxValue) ? "Never" : job.PollTime.ToString();
                cbDisablePolling.Checked = !job.Enabled;
                // With no output file, the path and job name are both derived from the address,
                // and the flag is raised last so later address edits keep them in step.
                if (string.IsNullOrEmpty(job.OutputFileName))
                {
					bool bValidUri;
					string fileName;
			        tbPublishedFile.Text = SuggestNameOutputChannel(job.Url, out bValidUri, out fileName);
                    textBoxName.Text = fileName;
                    m_bPublishedFileIsAutoSuggested = true;
                }
                else
                {
                    tbPublishedFile.Text = job.OutputFileName;
                }

                // Assigning the check boxes raises their CheckedChanged handlers, which enable or
                // disable the matching credential and proxy fields.
                checkBoxEnableAuthentication.Checked = job.AuthenticationSettings.Enabled;
                textBoxUserName.Text = job.AuthenticationSettings.UserName;
                textBoxPassword.Text = job.AuthenticationSettings.Password;

                checkBoxProxy.Checked = job.ProxySettings.ProxyEnabled;
                textBoxAddress.Text = job.ProxySettings.ProxyAddress;
                textBoxPort.Text = job.ProxySettings.ProxyPort.ToString();
                textBoxProxyUserName.Text = currentJob.ProxySettings.AuthenticationSettings.UserName;
                textBoxProxyPassword.Text = currentJob.ProxySettings.AuthenticationSettings.Password;
                checkBoxProxyEnableAuthentication.Checked = currentJob.ProxySettings.AuthenticationSettings.Enabled;
            }
            EvaluatePolling();
        }

        /// <summary>
        /// Example: if the derived file name is cam, sDefaultExtension is ".jpg",
        /// defaultPublicationDir is C:\Pub and subDirectory is img, the result is
        /// C:\Pub\img\cam.jpg, or C:\Pub\img\cam\cam.jpg when includeSubDirectory is true.
        /// Path.Combine throws on a null directory, so DefaultPublicationDir must be set before
        /// SetJob.
        /// </summary>
        protected string SuggestNameOutputChannel(string sUrl, out bool bValidUri, out string fileName)
        {
            fileName = CUtils.UrlToFileName(sUrl, out bValidUri);
            string sFilePathFileName = Path.ChangeExtension(fileName, sDefaultExtension);
            string dir = Path.Combine(defaultPublicationDir, subDirectory);            

            if (includeSubDirectory)
            {
                return Path.Combine(Path.Combine(dir, fileName), sFilePathFileName);
            }

            return Path.Combine(dir, sFilePathFileName);
        }

        /// <summary>
        /// The base close runs first. Any exception, such as a missing work directory, is traced
        /// and swallowed so closing always completes.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            try
            {
                // no test was run, so there is no test download to delete
                if (filePath == null)
                    return;
                string mask = Path.GetFileNameWithoutExtension(filePath);
                string[] files = Directory.GetFiles(defaultWorkDir, mask + ".*");
                if ((files != null) && (files.Length > 0))
                {
                    foreach (string file in files)
                    {
                        if (File.Exists(file))
                        {
                            File.Delete(file);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Trace.WriteLine("FormJob::OnClosed: Exception " + exception);
            }
        }

        /// <summary>
        /// Cancelling keeps focus in the box until the extension passes
        /// CUtils.ExtensionIndicatesBitmap. btnCancel has CausesValidation false, so Cancel still
        /// closes the dialog.
        /// </summary>
        protected virtual void ValidatePublishedFileName(object sender, CancelEventArgs e)
        {
            if (!CUtils.ExtensionIndicatesBitmap(Path.GetExtension(tbPublishedFile.Text)))
            {
                e.Cancel = true;
                errorProvider1.SetError((Control)sender, "The published file should be an image file, with an appropiate extension (.bmp, .jpg)");
            }
            else
            {
                errorProvider1.Clear();
            }
        }

        /// <summary>
        /// Expects m_tsPollingInterval to be parsed already, as OnBtnOkClick does first. A port
        /// that is not a number is stored as 0 because int.TryParse leaves it at zero.
        /// </summary>
        protected virtual void UpdateJob()
        {
            currentJob.PollTime = m_tsPollingInterval;
            currentJob.Url = tbUrl.Text;
            currentJob.OutputFileName = tbPublishedFile.Text;
            currentJob.Enabled = !cbDisablePolling.Checked;

            currentJob.AuthenticationSettings.Enabled = checkBoxEnableAuthentication.Checked;
            currentJob.AuthenticationSettings.Password = textBoxPassword.Text;
            currentJob.AuthenticationSettings.UserName = textBoxUserName.Text;

            currentJob.ProxySettings.ProxyEnabled = checkBoxProxy.Checked;
            currentJob.ProxySettings.ProxyAddress = textBoxAddress.Text;
            int iPort;
            int.TryParse(textBoxPort.Text, out iPort);
            currentJob.ProxySettings.ProxyPort = iPort;
            currentJob.ProxySettings.AuthenticationSettings.UserName = textBoxProxyUserName.Text;
            currentJob.ProxySettings.AuthenticationSettings.Password = textBoxProxyPassword.Text;
            currentJob.ProxySettings.AuthenticationSettings.Enabled = checkBoxProxyEnableAuthentication.Checked;
            currentJob.Name = textBoxName.Text;
        }

        /// <summary>
        /// The reset of threadFinished must come before DownloadResourceInThread queues the worker;
        /// otherwise the value true left from an earlier test would end the wait loop at once.
        /// </summary>
        protected virtual void DownloadResource()
        {
            try
            {
                threadFinished = false;
                labelStatus.Text = "Loading...";

                DownloadResourceInThread();

                if (downloadSucceeded)
                {
                    isLoaded = true;
                    labelStatus.Text = "Successfully Loaded";
                }
                else
                {
                    isLoaded = false;
                    // result holds the message from FileRequestUtil.UniversalGet, or stays empty
                    // when an exception occurred first, since Download clears it at the start.
                    labelStatus.Text = result;
                }
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine("FormJob::DownloadResource: Exception: " + ex);
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// An interval that does not parse falls back to JobBase.c_tsDefaultPollTime. The dialog
        /// itself closes through btnOK's DialogResult of OK.
        /// </summary>
        private void OnBtnOkClick()
        {
            if (currentJob != null)
            {
                if (!TimeSpan.TryParse(tbPollingInterval.Text, out m_tsPollingInterval))
                {
                    m_tsPollingInterval = JobBase.c_tsDefaultPollTime;
                }
                UpdateJob();
            }
        }


        private void EvaluatePolling()
        {
            bool enable = !cbDisablePolling.Checked;
            tbPollingInterval.Enabled = enable;
        }


        #endregion

        #region Event Handlers

        /// <summary>
        /// Any validation of this box, even with unchanged text, ends auto-suggestion for good.
        /// </summary>
        private void tbPublishedFile_Validating(object sender, CancelEventArgs e)
        {
            m_bPublishedFileIsAutoSuggested = false;
            ValidatePublishedFileName(sender, e);
        }

        private void cbDisablePolling_CheckedChanged(object sender, EventArgs e)
        {
            EvaluatePolling();
        }

        /// <summary>
        /// This runs on every keystroke. It writes a new path and name only while auto-suggestion
        /// is on and the derived address is reported valid. Exceptions from half-typed addresses
        /// are traced and ignored.
        /// </summary>
        private void tbUrl_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (m_bPublishedFileIsAutoSuggested)
                {
					bool bValidUri;
					string fileName;
					string suggestedName = SuggestNameOutputChannel(tbUrl.Text, out bValidUri, out fileName);
                    if (bValidUri)
                    {
                        tbPublishedFile.Text = suggestedName;
                        textBoxName.Text = fileName;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("FormJob::tbUrl_TextChanged: Exception: " + ex);
            }
        }

        /// <summary>
        /// Example: "00:00:09" parses but is under 10 seconds and is rejected; "0:10" is ten
        /// minutes and passes; a bare "30" parses as 30 days. Text that does not parse lands in the
        /// catch block and shows the format hint.
        /// </summary>
        private void tbPollingInterval_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                TimeSpan tsTest = TimeSpan.Parse(tbPollingInterval.Text);
                if (tsTest < TimeSpan.FromSeconds(minimumTimespan))
                {
                    e.Cancel = true;
                    errorProvider1.SetError((Control)sender, "Please use a Polling Interval \u2265 10 seconds");
                }
                else
                {
                    errorProvider1.Clear();
                }
            }
            catch (Exception)
            {
                e.Cancel = true;
                errorProvider1.SetError((Control)sender, "Enter a time in hh:mm:ss (or d.hh:mm:ss)");
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            OnBtnOkClick();
        }

        /// <summary>
        /// The progress dialog is owned by this form, and DownloadResource returns only after the
        /// worker finishes, because its wait loop keeps pumping messages.
        /// </summary>
        private void buttonLoad_Click(object sender, EventArgs e)
        {
            progressDialog.Text = "Loading...";
            progressDialog.Show(this);
            DownloadResource();
            progressDialog.Hide();
        }

        /// <summary>
        /// The mask check box is tied to the same state as the credential boxes.
        /// </summary>
        private void checkBoxEnableAuthentication_CheckedChanged(object sender, EventArgs e)
        {
            textBoxUserName.Enabled = textBoxPassword.Enabled = checkBoxEnableMask.Enabled = checkBoxEnableAuthentication.Checked;
        }

        private void checkBoxEnableMask_CheckedChanged(object sender, EventArgs e)
        {
            textBoxPassword.UseSystemPasswordChar = checkBoxEnableMask.Checked;
        }

        private void checkBoxProxyEnableMask_CheckedChanged(object sender, EventArgs e)
        {
            textBoxProxyPassword.UseSystemPasswordChar = checkBoxProxyEnableMask.Checked;
        }

        /// <summary>
        /// The proxy-authentication fields need both check boxes ticked, so they are recomputed
        /// after the proxy fields change.
        /// </summary>
        private void checkBoxProxy_CheckedChanged(object sender, EventArgs e)
        {
            textBoxAddress.Enabled = textBoxPort.Enabled = checkBoxProxyEnableAuthentication.Enabled = checkBoxProxy.Checked;
            EnableProxyAuthenticationUI();
        }

        private void checkBoxProxyEnableAuthentication_CheckedChanged(object sender, EventArgs e)
        {
            EnableProxyAuthenticationUI();
        }
       

        #endregion

        #region Download

        /// <summary>
        /// Control values are copied here on the UI thread because Windows Forms controls must not
        /// be touched from the pool thread. The loop calls Application.DoEvents so the form keeps
        /// painting, and it sleeps 10 ms between checks of threadFinished.
        /// </summary>
        private void DownloadResourceInThread()
        {
            url = tbUrl.Text;
            authenticationSettings = new AuthenticationSettings()
            {
                Enabled = checkBoxEnableAuthentication.Checked,
                UserName = textBoxUserName.Text,
                Password = textBoxPassword.Text
            };

            proxySettings = new ProxySettings()
            {
                ProxyEnabled = checkBoxProxy.Checked,
                ProxyAddress = textBoxAddress.Text
            };

            int port;
            int.TryParse(textBoxPort.Text, out port);
            proxySettings.ProxyPort = port;

            proxySettings.AuthenticationSettings.Enabled = checkBoxProxyEnableAuthentication.Checked;
            proxySettings.AuthenticationSettings.UserName = textBoxProxyUserName.Text;
            proxySettings.AuthenticationSettings.Password = textBoxProxyPassword.Text;

            ThreadPool.QueueUserWorkItem(Download);

            // no second test and no OK while this one runs
            Enabled = false;
            while (!threadFinished)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Enabled = true;
        }

        private void Download(object state)
        {
            result = "";
            downloadSucceeded = false;
            try
            {
                Uri uri = new Uri(url);
                string extension = Path.GetExtension(uri.AbsolutePath);
                filePath = Path.Combine(defaultWorkDir, originalFileName + extension);

                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }

                DateTime lastMod = new DateTime();
                string eTag = null;
                string userName = null;
                string password = null;
                string proxyName = null;
                string proxyUserName = null;
                string proxyPassword = null;

                if (authenticationSettings.Enabled)
                {
                    userName = authenticationSettings.UserName;
                    password = authenticationSettings.Password;
                }

                if (proxySettings.ProxyEnabled)
                {
                    proxyName = proxySettings.FullAddress;
                    if (proxySettings.AuthenticationSettings.Enabled)
                    {
                        proxyUserName = proxySettings.AuthenticationSettings.UserName;
                        proxyPassword = proxySettings.AuthenticationSettings.Password;
                    }
                }

                FileRequestUtil.UniversalGet(url,
                                filePath,
                                ref lastMod,
                                ref eTag,
                                out result,
                                false,
                                userName,
                                password,
                                proxyName,
                                proxyUserName,
                                proxyPassword,
                                false
                                );

                if (File.Exists(filePath))
                {
                    downloadSucceeded = true;
                }
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine("FormJob::Download: Exception " + ex);
            }
            finally
            {
                threadFinished = true;
            }
        }

        #endregion

        #region UI Changes

        /// <summary>
        /// Credential fields are editable only when the proxy and proxy authentication are both
        /// checked.
        /// </summary>
        private void EnableProxyAuthenticationUI()
        {
            bool enable = checkBoxProxy.Checked && checkBoxProxyEnableAuthentication.Checked;
            textBoxProxyPassword.Enabled = enable;
            textBoxProxyUserName.Enabled = enable;
            checkBoxProxyEnableMask.Enabled = enable;
        }

        #endregion
    }
}
