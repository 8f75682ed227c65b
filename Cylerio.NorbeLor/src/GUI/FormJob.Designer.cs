namespace Cylerio.NorbeLor.GUI
{
    partial class FormJob
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.TextBox tbPublishedFile;
        protected System.Windows.Forms.ToolTip toolTip4EditNewsfeed;
        private System.Windows.Forms.TextBox tbPollingInterval;
        protected System.Windows.Forms.TextBox tbUrl;
        private System.Windows.Forms.Button btnCancel;
        protected System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.Label lblPublishedFile;
        private System.Windows.Forms.Label labelPolling;
        private System.Windows.Forms.Label lblUrl;
        private System.Windows.Forms.CheckBox cbDisablePolling;
        protected System.Windows.Forms.TableLayoutPanel tableLayoutPanelTop;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelGlobal;
        protected System.Windows.Forms.TableLayoutPanel tableLayoutPanelBottom;
        private System.Windows.Forms.GroupBox groupBoxGobalSettings;
        private System.Windows.Forms.GroupBox groupBoxAuthentication;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelAuthentication;
        protected System.Windows.Forms.CheckBox checkBoxEnableAuthentication;
        protected System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.Label labelPassword;
        protected System.Windows.Forms.TextBox textBoxUserName;
        private System.Windows.Forms.Label labelUserName;
        protected System.Windows.Forms.Button buttonLoad;
        protected System.Windows.Forms.CheckBox checkBoxEnableMask;
        protected System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.GroupBox groupBoxProxySettings;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelProxy;
        protected System.Windows.Forms.TextBox textBoxPort;
        private System.Windows.Forms.Label labelPort;
        protected System.Windows.Forms.TextBox textBoxAddress;
        private System.Windows.Forms.Label labelAddress;
        protected System.Windows.Forms.CheckBox checkBoxProxy;
        private System.Windows.Forms.Label labelProxyPassword;
        protected System.Windows.Forms.TextBox textBoxProxyPassword;
        protected System.Windows.Forms.CheckBox checkBoxProxyEnableMask;
        protected System.Windows.Forms.TextBox textBoxProxyUserName;
        private System.Windows.Forms.Label labelProxyUserName;
        protected System.Windows.Forms.CheckBox checkBoxProxyEnableAuthentication;
        protected System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label labelName;

        #region Windows Form Designer generated code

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

        /// <summary>
        /// This method is required for Windows Form Designer support
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormJob));
			this.btnOK = new System.Windows.Forms.Button();
			this.tbPublishedFile = new System.Windows.Forms.TextBox();
			this.toolTip4EditNewsfeed = new System.Windows.Forms.ToolTip(this.components);
			this.tbPollingInterval = new System.Windows.Forms.TextBox();
			this.tbUrl = new System.Windows.Forms.TextBox();
			this.textBoxUserName = new System.Windows.Forms.TextBox();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.textBoxPort = new System.Windows.Forms.TextBox();
			this.textBoxAddress = new System.Windows.Forms.TextBox();
			this.textBoxProxyUserName = new System.Windows.Forms.TextBox();
			this.textBoxProxyPassword = new System.Windows.Forms.TextBox();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.lblPublishedFile = new System.Windows.Forms.Label();
			this.labelPolling = new System.Windows.Forms.Label();
			this.lblUrl = new System.Windows.Forms.Label();
			this.cbDisablePolling = new System.Windows.Forms.CheckBox();
			this.tableLayoutPanelGlobal = new System.Windows.Forms.TableLayoutPanel();
			this.buttonLoad = new System.Windows.Forms.Button();
			this.labelName = new System.Windows.Forms.Label();
			this.tableLayoutPanelTop = new System.Windows.Forms.TableLayoutPanel();
			this.groupBoxProxySettings = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanelProxy = new System.Windows.Forms.TableLayoutPanel();
			this.labelProxyPassword = new System.Windows.Forms.Label();
			this.checkBoxProxyEnableMask = new System.Windows.Forms.CheckBox();
			this.labelProxyUserName = new System.Windows.Forms.Label();
			this.checkBoxProxyEnableAuthentication = new System.Windows.Forms.CheckBox();
			this.labelPort = new System.Windows.Forms.Label();
			this.labelAddress = new System.Windows.Forms.Label();
			this.checkBoxProxy = new System.Windows.Forms.CheckBox();
			this.groupBoxAuthentication = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanelAuthentication = new System.Windows.Forms.TableLayoutPanel();
			this.checkBoxEnableMask = new System.Windows.Forms.CheckBox();
			this.labelPassword = new System.Windows.Forms.Label();
			this.labelUserName = new System.Windows.Forms.Label();
			this.checkBoxEnableAuthentication = new System.Windows.Forms.CheckBox();
			this.groupBoxGobalSettings = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanelBottom = new System.Windows.Forms.TableLayoutPanel();
			this.labelStatus = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.tableLayoutPanelGlobal.SuspendLayout();
			this.tableLayoutPanelTop.SuspendLayout();
			this.groupBoxProxySettings.SuspendLayout();
			this.tableLayoutPanelProxy.SuspendLayout();
			this.groupBoxAuthentication.SuspendLayout();
			this.tableLayoutPanelAuthentication.SuspendLayout();
			this.groupBoxGobalSettings.SuspendLayout();
			this.tableLayoutPanelBottom.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Dock = System.Windows.Forms.DockStyle.Fill;
			this.btnOK.Location = new System.Drawing.Point(593, 3);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(74, 24);
			this.btnOK.TabIndex = 8;
			this.btnOK.Text = "Ok";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// tbPublishedFile
			// 
			this.tableLayoutPanelGlobal.SetColumnSpan(this.tbPublishedFile, 2);
			this.tbPublishedFile.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tbPublishedFile.Location = new System.Drawing.Point(143, 81);
			this.tbPublishedFile.Name = "tbPublishedFile";
			this.tbPublishedFile.Size = new System.Drawing.Size(512, 20);
			this.tbPublishedFile.TabIndex = 7;
			this.toolTip4EditNewsfeed.SetToolTip(this.tbPublishedFile, "The location of the cached file");
			this.tbPublishedFile.Validating += new System.ComponentModel.CancelEventHandler(this.tbPublishedFile_Validating);
			// 
			// tbPollingInterval
			// 
			this.tbPollingInterval.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tbPollingInterval.Location = new System.Drawing.Point(143, 55);
			this.tbPollingInterval.MaxLength = 10;
			this.tbPollingInterval.Name = "tbPollingInterval";
			this.tbPollingInterval.Size = new System.Drawing.Size(74, 20);
			this.tbPollingInterval.TabIndex = 3;
			this.toolTip4EditNewsfeed.SetToolTip(this.tbPollingInterval, "How long between two update intervals?");
			this.tbPollingInterval.Validating += new System.ComponentModel.CancelEventHandler(this.tbPollingInterval_Validating);
			// 
			// tbUrl
			// 
			this.tableLayoutPanelGlobal.SetColumnSpan(this.tbUrl, 2);
			this.tbUrl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tbUrl.Location = new System.Drawing.Point(143, 29);
			this.tbUrl.Name = "tbUrl";
			this.tbUrl.Size = new System.Drawing.Size(512, 20);
			this.tbUrl.TabIndex = 1;
			this.toolTip4EditNewsfeed.SetToolTip(this.tbUrl, "The URL of the Image file to monitor");
			this.tbUrl.TextChanged += new System.EventHandler(this.tbUrl_TextChanged);
			// 
			// textBoxUserName
			// 
			this.textBoxUserName.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxUserName.Enabled = false;
			this.textBoxUserName.Location = new System.Drawing.Point(223, 3);
			this.textBoxUserName.Name = "textBoxUserName";
			this.textBoxUserName.Size = new System.Drawing.Size(163, 20);
			this.textBoxUserName.TabIndex = 12;
			this.toolTip4EditNewsfeed.SetToolTip(this.textBoxUserName, "The User Name");
			// 
			// textBoxPassword
			// 
			this.textBoxPassword.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxPassword.Enabled = false;
			this.textBoxPassword.Location = new System.Drawing.Point(472, 3);
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.Size = new System.Drawing.Size(163, 20);
			this.textBoxPassword.TabIndex = 14;
			this.toolTip4EditNewsfeed.SetToolTip(this.textBoxPassword, "The Password");
			this.textBoxPassword.UseSystemPasswordChar = true;
			// 
			// textBoxPort
			// 
			this.textBoxPort.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxPort.Enabled = false;
			this.textBoxPort.Location = new System.Drawing.Point(472, 3);
			this.textBoxPort.Name = "textBoxPort";
			this.textBoxPort.Size = new System.Drawing.Size(163, 20);
			this.textBoxPort.TabIndex = 14;
			this.toolTip4EditNewsfeed.SetToolTip(this.textBoxPort, "The Port");
			// 
			// textBoxAddress
			// 
			this.textBoxAddress.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxAddress.Enabled = false;
			this.textBoxAddress.Location = new System.Drawing.Point(223, 3);
			this.textBoxAddress.Name = "textBoxAddress";
			this.textBoxAddress.Size = new System.Drawing.Size(163, 20);
			this.textBoxAddress.TabIndex = 12;
			this.toolTip4EditNewsfeed.SetToolTip(this.textBoxAddress, "The Proxy Address");
			// 
			// textBoxProxyUserName
			// 
			this.textBoxProxyUserName.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxProxyUserName.Enabled = false;
			this.textBoxProxyUserName.Location = new System.Drawing.Point(223, 28);
			this.textBoxProxyUserName.Name = "textBoxProxyUserName";
			this.textBoxProxyUserName.Size = new System.Drawing.Size(163, 20);
			this.textBoxProxyUserName.TabIndex = 17;
			this.toolTip4EditNewsfeed.SetToolTip(this.textBoxProxyUserName, "The User Name");
			// 
			// textBoxProxyPassword
			// 
			this.textBoxProxyPassword.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxProxyPassword.Enabled = false;
			this.textBoxProxyPassword.Location = new System.Drawing.Point(472, 28);
			this.textBoxProxyPassword.Name = "textBoxProxyPassword";
			this.textBoxProxyPassword.Size = new System.Drawing.Size(163, 20);
			this.textBoxProxyPassword.TabIndex = 19;
			this.toolTip4EditNewsfeed.SetToolTip(this.textBoxProxyPassword, "The Password");
			this.textBoxProxyPassword.UseSystemPasswordChar = true;
			// 
			// textBoxName
			// 
			this.tableLayoutPanelGlobal.SetColumnSpan(this.textBoxName, 2);
			this.textBoxName.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxName.Location = new System.Drawing.Point(143, 3);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(512, 20);
			this.textBoxName.TabIndex = 10;
			this.toolTip4EditNewsfeed.SetToolTip(this.textBoxName, "The name of the job");
			// 
			// btnCancel
			// 
			this.btnCancel.CausesValidation = false;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.btnCancel.Location = new System.Drawing.Point(673, 3);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(74, 24);
			this.btnCancel.TabIndex = 9;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// lblPublishedFile
			// 
			this.lblPublishedFile.AutoSize = true;
			this.lblPublishedFile.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblPublishedFile.Location = new System.Drawing.Point(3, 78);
			this.lblPublishedFile.Name = "lblPublishedFile";
			this.lblPublishedFile.Size = new System.Drawing.Size(134, 27);
			this.lblPublishedFile.TabIndex = 6;
			this.lblPublishedFile.Text = "&Published File";
			this.lblPublishedFile.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelPolling
			// 
			this.labelPolling.AutoSize = true;
			this.labelPolling.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelPolling.Location = new System.Drawing.Point(3, 52);
			this.labelPolling.Name = "labelPolling";
			this.labelPolling.Size = new System.Drawing.Size(134, 26);
			this.labelPolling.TabIndex = 2;
			this.labelPolling.Text = "Polling &Interval (hh:mm:ss)";
			this.labelPolling.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblUrl
			// 
			this.lblUrl.AutoSize = true;
			this.lblUrl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblUrl.Location = new System.Drawing.Point(3, 26);
			this.lblUrl.Name = "lblUrl";
			this.lblUrl.Size = new System.Drawing.Size(134, 26);
			this.lblUrl.TabIndex = 0;
			this.lblUrl.Text = "&Url";
			this.lblUrl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbDisablePolling
			// 
			this.cbDisablePolling.AutoSize = true;
			this.cbDisablePolling.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbDisablePolling.Location = new System.Drawing.Point(223, 55);
			this.cbDisablePolling.Name = "cbDisablePolling";
			this.cbDisablePolling.Size = new System.Drawing.Size(432, 20);
			this.cbDisablePolling.TabIndex = 5;
			this.cbDisablePolling.Text = "&Disable Polling";
			this.cbDisablePolling.UseVisualStyleBackColor = true;
			this.cbDisablePolling.CheckedChanged += new System.EventHandler(this.cbDisablePolling_CheckedChanged);
			// 
			// tableLayoutPanelGlobal
			// 
			this.tableLayoutPanelGlobal.ColumnCount = 4;
			this.tableLayoutPanelGlobal.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 140F));
			this.tableLayoutPanelGlobal.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
			this.tableLayoutPanelGlobal.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelGlobal.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
			this.tableLayoutPanelGlobal.Controls.Add(this.textBoxName, 1, 0);
			this.tableLayoutPanelGlobal.Controls.Add(this.lblUrl, 0, 1);
			this.tableLayoutPanelGlobal.Controls.Add(this.cbDisablePolling, 2, 2);
			this.tableLayoutPanelGlobal.Controls.Add(this.tbPublishedFile, 1, 3);
			this.tableLayoutPanelGlobal.Controls.Add(this.lblPublishedFile, 0, 3);
			this.tableLayoutPanelGlobal.Controls.Add(this.tbUrl, 1, 1);
			this.tableLayoutPanelGlobal.Controls.Add(this.labelPolling, 0, 2);
			this.tableLayoutPanelGlobal.Controls.Add(this.tbPollingInterval, 1, 2);
			this.tableLayoutPanelGlobal.Controls.Add(this.buttonLoad, 3, 1);
			this.tableLayoutPanelGlobal.Controls.Add(this.labelName, 0, 0);
			this.tableLayoutPanelGlobal.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanelGlobal.Location = new System.Drawing.Point(3, 16);
			this.tableLayoutPanelGlobal.Name = "tableLayoutPanelGlobal";
			this.tableLayoutPanelGlobal.RowCount = 4;
			this.tableLayoutPanelGlobal.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tableLayoutPanelGlobal.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tableLayoutPanelGlobal.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tableLayoutPanelGlobal.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tableLayoutPanelGlobal.Size = new System.Drawing.Size(738, 105);
			this.tableLayoutPanelGlobal.TabIndex = 10;
			// 
			// buttonLoad
			// 
			this.buttonLoad.Dock = System.Windows.Forms.DockStyle.Fill;
			this.buttonLoad.Location = new System.Drawing.Point(661, 28);
			this.buttonLoad.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.buttonLoad.Name = "buttonLoad";
			this.buttonLoad.Size = new System.Drawing.Size(74, 22);
			this.buttonLoad.TabIndex = 8;
			this.buttonLoad.Text = "Test";
			this.buttonLoad.UseVisualStyleBackColor = true;
			this.buttonLoad.Click += new System.EventHandler(this.buttonLoad_Click);
			// 
			// labelName
			// 
			this.labelName.AutoSize = true;
			this.labelName.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelName.Location = new System.Drawing.Point(3, 0);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(134, 26);
			this.labelName.TabIndex = 9;
			this.labelName.Text = "Name";
			this.labelName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tableLayoutPanelTop
			// 
			this.tableLayoutPanelTop.ColumnCount = 1;
			this.tableLayoutPanelTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelTop.Controls.Add(this.groupBoxProxySettings, 0, 2);
			this.tableLayoutPanelTop.Controls.Add(this.groupBoxAuthentication, 0, 1);
			this.tableLayoutPanelTop.Controls.Add(this.groupBoxGobalSettings, 0, 0);
			this.tableLayoutPanelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.tableLayoutPanelTop.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanelTop.Name = "tableLayoutPanelTop";
			this.tableLayoutPanelTop.RowCount = 3;
			this.tableLayoutPanelTop.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 130F));
			this.tableLayoutPanelTop.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
			this.tableLayoutPanelTop.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelTop.Size = new System.Drawing.Size(750, 255);
			this.tableLayoutPanelTop.TabIndex = 11;
			// 
			// groupBoxProxySettings
			// 
			this.groupBoxProxySettings.Controls.Add(this.tableLayoutPanelProxy);
			this.groupBoxProxySettings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBoxProxySettings.Location = new System.Drawing.Point(3, 183);
			this.groupBoxProxySettings.Name = "groupBoxProxySettings";
			this.groupBoxProxySettings.Size = new System.Drawing.Size(744, 69);
			this.groupBoxProxySettings.TabIndex = 14;
			this.groupBoxProxySettings.TabStop = false;
			this.groupBoxProxySettings.Text = "Proxy Settings";
			// 
			// tableLayoutPanelProxy
			// 
			this.tableLayoutPanelProxy.ColumnCount = 6;
			this.tableLayoutPanelProxy.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 140F));
			this.tableLayoutPanelProxy.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
			this.tableLayoutPanelProxy.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanelProxy.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
			this.tableLayoutPanelProxy.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanelProxy.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.tableLayoutPanelProxy.Controls.Add(this.labelProxyPassword, 3, 1);
			this.tableLayoutPanelProxy.Controls.Add(this.textBoxProxyPassword, 4, 1);
			this.tableLayoutPanelProxy.Controls.Add(this.checkBoxProxyEnableMask, 5, 1);
			this.tableLayoutPanelProxy.Controls.Add(this.textBoxProxyUserName, 2, 1);
			this.tableLayoutPanelProxy.Controls.Add(this.labelProxyUserName, 1, 1);
			this.tableLayoutPanelProxy.Controls.Add(this.checkBoxProxyEnableAuthentication, 0, 1);
			this.tableLayoutPanelProxy.Controls.Add(this.textBoxPort, 4, 0);
			this.tableLayoutPanelProxy.Controls.Add(this.labelPort, 3, 0);
			this.tableLayoutPanelProxy.Controls.Add(this.textBoxAddress, 2, 0);
			this.tableLayoutPanelProxy.Controls.Add(this.labelAddress, 1, 0);
			this.tableLayoutPanelProxy.Controls.Add(this.checkBoxProxy, 0, 0);
			this.tableLayoutPanelProxy.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanelProxy.Location = new System.Drawing.Point(3, 16);
			this.tableLayoutPanelProxy.Name = "tableLayoutPanelProxy";
			this.tableLayoutPanelProxy.RowCount = 2;
			this.tableLayoutPanelProxy.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanelProxy.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanelProxy.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanelProxy.Size = new System.Drawing.Size(738, 50);
			this.tableLayoutPanelProxy.TabIndex = 10;
			// 
			// labelProxyPassword
			// 
			this.labelProxyPassword.AutoSize = true;
			this.labelProxyPassword.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelProxyPassword.Location = new System.Drawing.Point(392, 25);
			this.labelProxyPassword.Name = "labelProxyPassword";
			this.labelProxyPassword.Size = new System.Drawing.Size(74, 25);
			this.labelProxyPassword.TabIndex = 20;
			this.labelProxyPassword.Text = "Password";
			this.labelProxyPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// checkBoxProxyEnableMask
			// 
			this.checkBoxProxyEnableMask.AutoSize = true;
			this.checkBoxProxyEnableMask.Checked = true;
			this.checkBoxProxyEnableMask.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxProxyEnableMask.Dock = System.Windows.Forms.DockStyle.Fill;
			this.checkBoxProxyEnableMask.Enabled = false;
			this.checkBoxProxyEnableMask.Location = new System.Drawing.Point(641, 28);
			this.checkBoxProxyEnableMask.Name = "checkBoxProxyEnableMask";
			this.checkBoxProxyEnableMask.Size = new System.Drawing.Size(94, 19);
			this.checkBoxProxyEnableMask.TabIndex = 18;
			this.checkBoxProxyEnableMask.Text = "&Enable Mask";
			this.checkBoxProxyEnableMask.UseVisualStyleBackColor = true;
			this.checkBoxProxyEnableMask.CheckedChanged += new System.EventHandler(this.checkBoxProxyEnableMask_CheckedChanged);
			// 
			// labelProxyUserName
			// 
			this.labelProxyUserName.AutoSize = true;
			this.labelProxyUserName.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelProxyUserName.Location = new System.Drawing.Point(143, 25);
			this.labelProxyUserName.Name = "labelProxyUserName";
			this.labelProxyUserName.Size = new System.Drawing.Size(74, 25);
			this.labelProxyUserName.TabIndex = 16;
			this.labelProxyUserName.Text = "User Name";
			this.labelProxyUserName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// checkBoxProxyEnableAuthentication
			// 
			this.checkBoxProxyEnableAuthentication.AutoSize = true;
			this.checkBoxProxyEnableAuthentication.Dock = System.Windows.Forms.DockStyle.Fill;
			this.checkBoxProxyEnableAuthentication.Enabled = false;
			this.checkBoxProxyEnableAuthentication.Location = new System.Drawing.Point(3, 28);
			this.checkBoxProxyEnableAuthentication.Name = "checkBoxProxyEnableAuthentication";
			this.checkBoxProxyEnableAuthentication.Size = new System.Drawing.Size(134, 19);
			this.checkBoxProxyEnableAuthentication.TabIndex = 15;
			this.checkBoxProxyEnableAuthentication.Text = "&Enable Authentication";
			this.checkBoxProxyEnableAuthentication.UseVisualStyleBackColor = true;
			this.checkBoxProxyEnableAuthentication.CheckedChanged += new System.EventHandler(this.checkBoxProxyEnableAuthentication_CheckedChanged);
			// 
			// labelPort
			// 
			this.labelPort.AutoSize = true;
			this.labelPort.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelPort.Location = new System.Drawing.Point(392, 0);
			this.labelPort.Name = "labelPort";
			this.labelPort.Size = new System.Drawing.Size(74, 25);
			this.labelPort.TabIndex = 13;
			this.labelPort.Text = "Port";
			this.labelPort.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelAddress
			// 
			this.labelAddress.AutoSize = true;
			this.labelAddress.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelAddress.Location = new System.Drawing.Point(143, 0);
			this.labelAddress.Name = "labelAddress";
			this.labelAddress.Size = new System.Drawing.Size(74, 25);
			this.labelAddress.TabIndex = 11;
			this.labelAddress.Text = "Address";
			this.labelAddress.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// checkBoxProxy
			// 
			this.checkBoxProxy.AutoSize = true;
			this.checkBoxProxy.Dock = System.Windows.Forms.DockStyle.Fill;
			this.checkBoxProxy.Location = new System.Drawing.Point(3, 3);
			this.checkBoxProxy.Name = "checkBoxProxy";
			this.checkBoxProxy.Size = new System.Drawing.Size(134, 19);
			this.checkBoxProxy.TabIndex = 9;
			this.checkBoxProxy.Text = "&Use Proxy";
			this.checkBoxProxy.UseVisualStyleBackColor = true;
			this.checkBoxProxy.CheckedChanged += new System.EventHandler(this.checkBoxProxy_CheckedChanged);
			// 
			// groupBoxAuthentication
			// 
			this.groupBoxAuthentication.Controls.Add(this.tableLayoutPanelAuthentication);
			this.groupBoxAuthentication.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBoxAuthentication.Location = new System.Drawing.Point(3, 133);
			this.groupBoxAuthentication.Name = "groupBoxAuthentication";
			this.groupBoxAuthentication.Size = new System.Drawing.Size(744, 44);
			this.groupBoxAuthentication.TabIndex = 13;
			this.groupBoxAuthentication.TabStop = false;
			this.groupBoxAuthentication.Text = "Authentication Settings";
			// 
			// tableLayoutPanelAuthentication
			// 
			this.tableLayoutPanelAuthentication.ColumnCount = 6;
			this.tableLayoutPanelAuthentication.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 140F));
			this.tableLayoutPanelAuthentication.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
			this.tableLayoutPanelAuthentication.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanelAuthentication.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
			this.tableLayoutPanelAuthentication.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanelAuthentication.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.tableLayoutPanelAuthentication.Controls.Add(this.checkBoxEnableMask, 5, 0);
			this.tableLayoutPanelAuthentication.Controls.Add(this.textBoxPassword, 4, 0);
			this.tableLayoutPanelAuthentication.Controls.Add(this.labelPassword, 3, 0);
			this.tableLayoutPanelAuthentication.Controls.Add(this.textBoxUserName, 2, 0);
			this.tableLayoutPanelAuthentication.Controls.Add(this.labelUserName, 1, 0);
			this.tableLayoutPanelAuthentication.Controls.Add(this.checkBoxEnableAuthentication, 0, 0);
			this.tableLayoutPanelAuthentication.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanelAuthentication.Location = new System.Drawing.Point(3, 16);
			this.tableLayoutPanelAuthentication.Name = "tableLayoutPanelAuthentication";
			this.tableLayoutPanelAuthentication.RowCount = 1;
			this.tableLayoutPanelAuthentication.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelAuthentication.Size = new System.Drawing.Size(738, 25);
			this.tableLayoutPanelAuthentication.TabIndex = 10;
			// 
			// checkBoxEnableMask
			// 
			this.checkBoxEnableMask.AutoSize = true;
			this.checkBoxEnableMask.Checked = true;
			this.checkBoxEnableMask.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxEnableMask.Dock = System.Windows.Forms.DockStyle.Fill;
			this.checkBoxEnableMask.Enabled = false;
			this.checkBoxEnableMask.Location = new System.Drawing.Point(641, 3);
			this.checkBoxEnableMask.Name = "checkBoxEnableMask";
			this.checkBoxEnableMask.Size = new System.Drawing.Size(94, 19);
			this.checkBoxEnableMask.TabIndex = 15;
			this.checkBoxEnableMask.Text = "&Enable Mask";
			this.checkBoxEnableMask.UseVisualStyleBackColor = true;
			this.checkBoxEnableMask.CheckedChanged += new System.EventHandler(this.checkBoxEnableMask_CheckedChanged);
			// 
			// labelPassword
			// 
			this.labelPassword.AutoSize = true;
			this.labelPassword.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelPassword.Location = new System.Drawing.Point(392, 0);
			this.labelPassword.Name = "labelPassword";
			this.labelPassword.Size = new System.Drawing.Size(74, 25);
			this.labelPassword.TabIndex = 13;
			this.labelPassword.Text = "Password";
			this.labelPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelUserName
			// 
			this.labelUserName.AutoSize = true;
			this.labelUserName.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelUserName.Location = new System.Drawing.Point(143, 0);
			this.labelUserName.Name = "labelUserName";
			this.labelUserName.Size = new System.Drawing.Size(74, 25);
			this.labelUserName.TabIndex = 11;
			this.labelUserName.Text = "User Name";
			this.labelUserName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// checkBoxEnableAuthentication
			// 
			this.checkBoxEnableAuthentication.AutoSize = true;
			this.checkBoxEnableAuthentication.Dock = System.Windows.Forms.DockStyle.Fill;
			this.checkBoxEnableAuthentication.Location = new System.Drawing.Point(3, 3);
			this.checkBoxEnableAuthentication.Name = "checkBoxEnableAuthentication";
			this.checkBoxEnableAuthentication.Size = new System.Drawing.Size(134, 19);
			this.checkBoxEnableAuthentication.TabIndex = 9;
			this.checkBoxEnableAuthentication.Text = "&Enable Authentication";
			this.checkBoxEnableAuthentication.UseVisualStyleBackColor = true;
			this.checkBoxEnableAuthentication.CheckedChanged += new System.EventHandler(this.checkBoxEnableAuthentication_CheckedChanged);
			// 
			// groupBoxGobalSettings
			// 
			this.groupBoxGobalSettings.Controls.Add(this.tableLayoutPanelGlobal);
			this.groupBoxGobalSettings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBoxGobalSettings.Location = new System.Drawing.Point(3, 3);
			this.groupBoxGobalSettings.Name = "groupBoxGobalSettings";
			this.groupBoxGobalSettings.Size = new System.Drawing.Size(744, 124);
			this.groupBoxGobalSettings.TabIndex = 12;
			this.groupBoxGobalSettings.TabStop = false;
			this.groupBoxGobalSettings.Text = "Global Settings";
			// 
			// tableLayoutPanelBottom
			// 
			this.tableLayoutPanelBottom.ColumnCount = 3;
			this.tableLayoutPanelBottom.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelBottom.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
			this.tableLayoutPanelBottom.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
			this.tableLayoutPanelBottom.Controls.Add(this.btnOK, 1, 0);
			this.tableLayoutPanelBottom.Controls.Add(this.btnCancel, 2, 0);
			this.tableLayoutPanelBottom.Controls.Add(this.labelStatus, 0, 0);
			this.tableLayoutPanelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.tableLayoutPanelBottom.Location = new System.Drawing.Point(0, 255);
			this.tableLayoutPanelBottom.Name = "tableLayoutPanelBottom";
			this.tableLayoutPanelBottom.RowCount = 1;
			this.tableLayoutPanelBottom.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelBottom.Size = new System.Drawing.Size(750, 30);
			this.tableLayoutPanelBottom.TabIndex = 11;
			// 
			// labelStatus
			// 
			this.labelStatus.AutoSize = true;
			this.labelStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelStatus.Location = new System.Drawing.Point(3, 0);
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new System.Drawing.Size(584, 30);
			this.labelStatus.TabIndex = 10;
			this.labelStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// FormJob
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(750, 285);
			this.ControlBox = false;
			this.Controls.Add(this.tableLayoutPanelTop);
			this.Controls.Add(this.tableLayoutPanelBottom);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormJob";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Settings";
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.tableLayoutPanelGlobal.ResumeLayout(false);
			this.tableLayoutPanelGlobal.PerformLayout();
			this.tableLayoutPanelTop.ResumeLayout(false);
			this.groupBoxProxySettings.ResumeLayout(false);
			this.tableLayoutPanelProxy.ResumeLayout(false);
			this.tableLayoutPanelProxy.PerformLayout();
			this.groupBoxAuthentication.ResumeLayout(false);
			this.tableLayoutPanelAuthentication.ResumeLayout(false);
			this.tableLayoutPanelAuthentication.PerformLayout();
			this.groupBoxGobalSettings.ResumeLayout(false);
			this.tableLayoutPanelBottom.ResumeLayout(false);
			this.tableLayoutPanelBottom.PerformLayout();
			this.ResumeLayout(false);
        }

        #endregion
    }
}
