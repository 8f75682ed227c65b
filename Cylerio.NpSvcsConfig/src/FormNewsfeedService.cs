/*
 * Loads settings from two machine-wide registry keys and the jobs from an XML configuration file
 * into m_jobs, shows one list row per job, and writes the file back after every add, edit or
 * delete. Jobs come from the New menus or from drag and drop, where the dropped URL, file or HTML
 * is matched to a job type and then shaped in a per-type dialog from CreateJobDialog. A
 * pool-thread timer watches the cache map file's write time and, when it changes, reads replicator
 * state and refreshes the status columns on the UI thread. A UI-thread timer polls the service
 * each second to set the Start and Stop buttons.
 */
#define TRACE
using System;
using System.Xml;
using System.IO;
using System.Xml.Xsl;
using System.Diagnostics;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Cylerio.TorbeRa;
using System.Net;
using System.Reflection;
using Microsoft.Win32;
using System.ServiceProcess;
using System.Configuration;
using Cylerio.TorbeRa.Interfaces;
using System.Collections.Generic;
using Cylerio.NorbeLor;
using Cylerio.NorbeLor.Jobs;
using Cylerio.NorbeLor.GUI;
using System.ComponentModel;
using Cylerio.NpNetUtils;
using System.Text.RegularExpressions;
using System.Timers;
using System.Threading;

namespace Cylerio.NpSvcsConfig
{
	/// <summary>
	/// A utility for configuring a Cylerio press release Service also know as the Newsfeed service.
	/// The service downloads Xml Rss/Atom feeds, html pages, images, Excel sheets and channels, converts them
	/// and updates them periodically so they can be displayed by the Cylerio Player.
	/// One can set the poll time, where to place the data and optionally nominate a different template.
	/// The jobs are stored in a configuration file that is shared with the service.
	/// </summary>
	public class FormNewsfeedService : Form
	{
		#region Registry path names
		/// <summary>
		/// Subkey under the classes root whose default string value is read at startup; spreadsheet
		/// support is switched on only when that value contains one of three listed substrings, and
		/// a missing key leaves it off.
		/// </summary>
		private const string stXL_SUBKEY = "Excel.Application\\CurVer";
		private const string WorkDirTag = "WorkDir";
		private const string PublicationDirTag = "PublicationDir";
		private const string DefaultTemplateTag = "DefaultTemplate";
		private const string ControlChannelTag = "ControlChannel";
		private const string ConfigFileTag = "ConfigFile";
		private const string FileWithJobsTag = "FileWithJobs";
		private const string CacheMapTag = "CacheMap";
		private const string DisplayAuthenticationSettingsTag = "DisplayAuthenticationSettings";
		private const string DisplayProxySettingsTag = "DisplayProxySettings";
		/// <summary>
		/// The first key is shared with the service code (config file path, cache map path, work
		/// directory, notification text); the second holds this tool's own settings and is also
		/// handed to PersistWindowState.
		/// </summary>
		private const string subPathRegistryNpSvcs = @"Software\Cylerio\NpSvcs";
        private const string subPathRegistryNpSvcsConfig = @"Software\Cylerio\NpSvcsConfig";

        #endregion

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnStartService;
		private System.Windows.Forms.Button btnStopService;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader hdrXmlFeed;
		private System.Windows.Forms.ColumnHeader hdrPollingInterval;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Timer ServiceStatusTimer;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
		private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem displayManualToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
		private System.Windows.Forms.Button btnShowIt;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
		private System.Windows.Forms.ColumnHeader hdrLastUpdated;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
		private System.Windows.Forms.ColumnHeader hdrResult;
		private System.Windows.Forms.ColumnHeader hdrLastChecked;
		private System.Windows.Forms.ColumnHeader hdrName;

		/// <summary>
		/// Path of the cache map file: its last write time drives list refreshes, its folder
		/// becomes the work directory, and ReadState loads replicator state from it. Saving Options
		/// replaces it with WorkDir\CacheMap.xml.
		/// </summary>
		private string m_cacheMapFile;
		/// <summary>
		/// In-memory jobs; every add, edit and delete changes this list first and then writes it
		/// out with JobGeneric.WriteConfigFile. Each list row points back to its job through
		/// ListViewItem.Tag.
		/// </summary>
		private readonly List<JobBase> m_jobs;
		private readonly ServiceController m_sc;
		private readonly PersistWindowState m_WindowState;
		private string m_sConfigFile;
		private string m_sDefaultTemplate;
		private string m_sFileControlChannel;
		private string m_sPublicationDir;
		/// <summary>
		/// Stops HandleUpdateTimerTickEvent from overlapping itself, since Elapsed runs on pool
		/// threads and one tick may still be waiting in ReadState when the next fires.
		/// </summary>
		private bool isUpdating;
		/// <summary>
		/// Cleared when querying the service throws; once false, the status timer turns itself off
		/// and ExecuteCommandOnService sends nothing.
		/// </summary>
		private bool m_bServiceInstalled = true;
		/// <summary>
		/// Starts at Paused so the first Running or Stopped reading counts as a change and sets the
		/// buttons; a service that really is paused leaves the designer's button states in place.
		/// </summary>
		private ServiceControllerStatus m_lastStatus = ServiceControllerStatus.Paused;
		private string workDirectory;
		private readonly bool isExcelInstalled;

		/// <summary>
		/// Result of the startup registry check; it gates the spreadsheet New item, the Edit entry
		/// for spreadsheet jobs, gray drawing of such rows, their job dialog and disposal of the
		/// converter on close.
		/// </summary>
		public bool IsExcelInstalled
		{
			get { return isExcelInstalled ; }
		}
		/// <summary>
		/// Set when the constructor meets an UnauthorizedAccessException; OnLoad then closes the
		/// form before it is shown.
		/// </summary>
		private readonly bool closeForm;

		/// <summary>
		/// Shared between CreateJobDialog on the UI thread and SetJob on a pool thread: false while
		/// a spreadsheet job dialog is being prepared, set back to true when SetJob ends, whether
		/// it succeeded or not.
		/// </summary>
		private static bool threadFinished = true;
		/// <summary>
		/// Write time of the cache map that the list last reflects; a tick rereads state only when
		/// the file's time differs from this.
		/// </summary>
		DateTime previousTime;
		readonly System.Timers.Timer cacheMapTimer;
		private bool displayAuthenticationSettings;
		private bool displayProxySettings;

		private readonly RegistryKey keySettingsNpSvcs;
		private readonly RegistryKey keySettingsNpSvcsConfig;
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormNewsfeedService));
            this.btnStartService = new System.Windows.Forms.Button();
            this.btnStopService = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.listView1 = new System.Windows.Forms.ListView();
            this.hdrXmlFeed = new System.Windows.Forms.ColumnHeader();
            this.hdrLastChecked = new System.Windows.Forms.ColumnHeader();
            this.hdrLastUpdated = new System.Windows.Forms.ColumnHeader();
            this.hdrPollingInterval = new System.Windows.Forms.ColumnHeader();
            this.hdrResult = new System.Windows.Forms.ColumnHeader();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.ServiceStatusTimer = new System.Windows.Forms.Timer(this.components);
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.displayManualToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnShowIt = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.hdrName = new System.Windows.Forms.ColumnHeader();
            this.statusStrip1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnStartService
            // 
            this.btnStartService.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStartService.Location = new System.Drawing.Point(558, 122);
            this.btnStartService.Name = "btnStartService";
            this.btnStartService.Size = new System.Drawing.Size(92, 23);
            this.btnStartService.TabIndex = 3;
            this.btnStartService.Text = "Start";
            this.toolTip1.SetToolTip(this.btnStartService, "Start the Cylerio background service (NpSvcs.exe)");
            this.btnStartService.UseVisualStyleBackColor = true;
            this.btnStartService.Click += new System.EventHandler(this.btnStartService_Click);
            // 
            // btnStopService
            // 
            this.btnStopService.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStopService.Enabled = false;
            this.btnStopService.Location = new System.Drawing.Point(558, 151);
            this.btnStopService.Name = "btnStopService";
            this.btnStopService.Size = new System.Drawing.Size(92, 23);
            this.btnStopService.TabIndex = 4;
            this.btnStopService.Text = "Stop";
            this.toolTip1.SetToolTip(this.btnStopService, "Stop the Cylerio background service");
            this.btnStopService.UseVisualStyleBackColor = true;
            this.btnStopService.Click += new System.EventHandler(this.btnStopService_Click);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 151);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(273, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "Select item and click right mouse button for more options";
            // 
            // listView1
            // 
            this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.hdrName,
            this.hdrXmlFeed,
            this.hdrLastChecked,
            this.hdrLastUpdated,
            this.hdrPollingInterval,
            this.hdrResult});
            this.listView1.FullRowSelect = true;
            this.listView1.GridLines = true;
            this.listView1.Location = new System.Drawing.Point(12, 27);
            this.listView1.Name = "listView1";
            this.listView1.ShowItemToolTips = true;
            this.listView1.Size = new System.Drawing.Size(638, 89);
            this.listView1.SmallImageList = this.imageList1;
            this.listView1.TabIndex = 1;
            this.toolTip1.SetToolTip(this.listView1, "Right click on an empty field to add a new feed");
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.DoubleClick += new System.EventHandler(this.listView1_DoubleClick);
            this.listView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseDown);
            this.listView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView1_KeyDown);
            // 
            // hdrXmlFeed
            // 
            this.hdrXmlFeed.Text = "Url";
            this.hdrXmlFeed.Width = 474;
            // 
            // hdrLastChecked
            // 
            this.hdrLastChecked.Text = "Last Checked";
            this.hdrLastChecked.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.hdrLastChecked.Width = 125;
            // 
            // hdrLastUpdated
            // 
            this.hdrLastUpdated.Text = "Last Updated";
            this.hdrLastUpdated.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.hdrLastUpdated.Width = 125;
            // 
            // hdrPollingInterval
            // 
            this.hdrPollingInterval.Text = "Polling Interval";
            this.hdrPollingInterval.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.hdrPollingInterval.Width = 84;
            // 
            // hdrResult
            // 
            this.hdrResult.Text = "Result";
            this.hdrResult.Width = 312;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "rss.bmp");
            this.imageList1.Images.SetKeyName(1, "xml.gif");
            this.imageList1.Images.SetKeyName(2, "ie.bmp");
            this.imageList1.Images.SetKeyName(3, "image.bmp");
            this.imageList1.Images.SetKeyName(4, "channel.bmp");
            this.imageList1.Images.SetKeyName(5, "excel.bmp");
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel2,
            this.toolStripStatusLabel1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 177);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(662, 22);
            this.statusStrip1.TabIndex = 8;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel2
            // 
            this.toolStripStatusLabel2.AutoSize = false;
            this.toolStripStatusLabel2.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)));
            this.toolStripStatusLabel2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            this.toolStripStatusLabel2.Size = new System.Drawing.Size(200, 17);
            this.toolStripStatusLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(447, 17);
            this.toolStripStatusLabel1.Spring = true;
            this.toolStripStatusLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ServiceStatusTimer
            // 
            this.ServiceStatusTimer.Interval = 1000;
            this.ServiceStatusTimer.Tick += new System.EventHandler(this.HandleServiceStatusTimerTickEvent);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.optionsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(662, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.toolStripSeparator2,
            this.openToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.toolStripSeparator1,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(121, 6);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.openToolStripMenuItem.Text = "&Open";
            this.openToolStripMenuItem.ToolTipText = "Open another configuration file for the Newsfeed Server";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.saveAsToolStripMenuItem.Text = "Save &As";
            this.saveAsToolStripMenuItem.ToolTipText = "Save the configuration file elsewhere";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(121, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.ToolTipText = "Exit this configuration utility (the Service may continue to run)";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new System.Drawing.Size(56, 20);
            this.optionsToolStripMenuItem.Text = "&Options";
            this.optionsToolStripMenuItem.Click += new System.EventHandler(this.optionsToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.displayManualToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(40, 20);
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // displayManualToolStripMenuItem
            // 
            this.displayManualToolStripMenuItem.Name = "displayManualToolStripMenuItem";
            this.displayManualToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.displayManualToolStripMenuItem.Text = "Display &Manual";
            this.displayManualToolStripMenuItem.Click += new System.EventHandler(this.displayManualToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.aboutToolStripMenuItem.Text = "&About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // btnShowIt
            // 
            this.btnShowIt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnShowIt.Location = new System.Drawing.Point(477, 122);
            this.btnShowIt.Name = "btnShowIt";
            this.btnShowIt.Size = new System.Drawing.Size(75, 23);
            this.btnShowIt.TabIndex = 2;
            this.btnShowIt.Text = "Show All";
            this.btnShowIt.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolTip1.SetToolTip(this.btnShowIt, "Show newsfeeds in Cylerio Player");
            this.btnShowIt.UseVisualStyleBackColor = true;
            this.btnShowIt.Visible = false;
            this.btnShowIt.Click += new System.EventHandler(this.btnShowIt_Click);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 132);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(330, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "Drag and Drop Newsfeeds (Rss/Xml), Webpages pages and Images";
            // 
            // hdrName
            // 
            this.hdrName.Text = "Name";
            this.hdrName.Width = 200;
            // 
            // FormNewsfeedService
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(662, 199);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnShowIt);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btnStopService);
            this.Controls.Add(this.btnStartService);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "FormNewsfeedService";
            this.Text = "Cylerio Server – Interactive Media & Replication Server  ";
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.FormNewsfeedService_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.FormNewsfeedService_DragEnter);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormNewsfeedService_FormClosing);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		#region Constructor


		/// <summary>
		/// Loads everything in a fixed order: registry values with defaults written back, the
		/// config file path, the service controller, the work directory, the jobs, the New menu and
		/// list, and last the timers, so the first refresh finds the list already filled. Any other
		/// exception stops the sequence where it is and is only traced.
		/// </summary>
		public FormNewsfeedService()
		{
			try
			{
				InitializeComponent();
                RegistryKey key = Registry.ClassesRoot.OpenSubKey(stXL_SUBKEY, false);
                if (key != null)
                {
                    string value = (string)key.GetValue("");
                    // This is a plain substring test on the version text, so any value containing
                    // one of the three strings counts.
                    if (value.Contains("12") || value.Contains("14") || value.Contains("15")) isExcelInstalled = true;
                    key.Close();
                }
				// TraceSwitch takes its level from the switch named log in the application
				// configuration; the header is written at that level.
				TraceSwitch traceSwitch = new TraceSwitch("log", "");
				CLog.TraceHeader(traceSwitch);

				Assembly asm = Assembly.GetExecutingAssembly();
				// CreateSubKey opens or creates the keys with write access under the local machine
				// hive; without administrator rights this throws UnauthorizedAccessException,
				// which the first catch turns into the close-on-load path.
				keySettingsNpSvcsConfig = Registry.LocalMachine.CreateSubKey(subPathRegistryNpSvcsConfig);
				keySettingsNpSvcs = Registry.LocalMachine.CreateSubKey(subPathRegistryNpSvcs);

				if (keySettingsNpSvcsConfig != null)
				{
					// Each setting follows the same rule: read it, and when missing or empty
					// compute a default beside the executable and store it back, so later runs and
					// the Options dialog start from the same value.
					m_sPublicationDir = (string)keySettingsNpSvcsConfig.GetValue(PublicationDirTag);
					if (string.IsNullOrEmpty(m_sPublicationDir))
					{
						m_sPublicationDir = Path.Combine(Path.GetDirectoryName(asm.Location), "Published");
						keySettingsNpSvcsConfig.SetValue(PublicationDirTag, m_sPublicationDir);
					}

					m_sDefaultTemplate = (string)keySettingsNpSvcsConfig.GetValue(DefaultTemplateTag);
					if (string.IsNullOrEmpty(m_sDefaultTemplate))
					{
                        m_sDefaultTemplate = Path.Combine(Path.GetDirectoryName(asm.Location), @"Templates\RssTemplate_01\RssTemplate_01.xslt");
						keySettingsNpSvcsConfig.SetValue(DefaultTemplateTag, m_sDefaultTemplate);
					}

					m_sFileControlChannel = (string)keySettingsNpSvcsConfig.GetValue(ControlChannelTag);
					if (string.IsNullOrEmpty(m_sFileControlChannel))
					{
						// This default depends on the publication folder settled just above, e.g.
						// a folder C:\App\Published gives C:\App\Published\index.chn.
						m_sFileControlChannel = Path.Combine(m_sPublicationDir, "index.chn");
						keySettingsNpSvcsConfig.SetValue(ControlChannelTag, m_sFileControlChannel);
					}

					// TryParse leaves a flag false when the value is missing or not boolean text;
					// Options stores the flags with SetValue, which writes them as the text True
					// or False that TryParse reads back.
					Boolean.TryParse((string)keySettingsNpSvcsConfig.GetValue(DisplayAuthenticationSettingsTag), out displayAuthenticationSettings);
					Boolean.TryParse((string)keySettingsNpSvcsConfig.GetValue(DisplayProxySettingsTag), out displayProxySettings);
				}

				if(keySettingsNpSvcs != null)
				{
					// Both paths come from the key shared with the service; if that key could not
					// be opened they stay null.
					m_sConfigFile = (string)keySettingsNpSvcs.GetValue(ConfigFileTag);
					m_cacheMapFile = (string)keySettingsNpSvcs.GetValue(CacheMapTag);
				}

				if (string.IsNullOrEmpty(m_sConfigFile))
				{
					// Read from the old configuration file
					AppSettingsReader appReader = new AppSettingsReader();
					// AppSettingsReader throws when the FileWithJobs entry is absent from the
					// application configuration.
					m_sConfigFile = (string)appReader.GetValue(FileWithJobsTag, typeof(string));
				}

				m_WindowState = new PersistWindowState { Parent = this, RegistryPath = subPathRegistryNpSvcsConfig };

				m_sc = new ServiceController("NpSvcs");
				string mediaPublishingServerExeLocation = asm.Location;
				// A relative config path is resolved against this executable's folder, e.g.
				// jobs.xml becomes jobs.xml inside the folder of the running assembly.
				if (!Path.IsPathRooted(m_sConfigFile))
				{
					string rooted = Path.GetDirectoryName(mediaPublishingServerExeLocation);
					m_sConfigFile = Path.Combine(rooted, m_sConfigFile);
				}
                workDirectory = Path.GetDirectoryName(m_cacheMapFile);
                // CreateDirectory does nothing when the folder already exists.
                Directory.CreateDirectory(workDirectory);
				m_jobs = new List<JobBase>();
				try
				{
					JobGeneric.ReadConfigFile(m_jobs, m_sConfigFile);
				}
				catch (Exception ex)
				{
					// the jobs read up to the fault are shown
					MessageBox.Show("The configuration file " + m_sConfigFile + " could not be read: " + ex.Message, "Error");
				}
				// Built after the spreadsheet check so the spreadsheet item appears only when
				// support was found.
				ConfigureMenuItemFileNew(newToolStripMenuItem);
				FillListViewItems();

				// The control channel is only created here when absent; later writes pass the same
				// path to WriteConfigFile.
				if(!File.Exists(m_sFileControlChannel))
				{
					JobGeneric.WriteControlChannel(m_jobs, m_sFileControlChannel);
				}

                // System.Timers.Timer raises Elapsed on pool threads, which is why UpdateListView
                // has to marshal to the UI thread.
                cacheMapTimer = new System.Timers.Timer {Interval = 1000};
                cacheMapTimer.Elapsed += HandleUpdateTimerTickEvent;
				cacheMapTimer.Enabled = true;
				ServiceStatusTimer.Enabled = true;
			}
			catch (UnauthorizedAccessException ex)
			{
				closeForm = true;
				Trace.WriteLine("FormNewsfeedService::FormNewsfeedService:Exception " + ex);
				MessageBox.Show("You don't have the rights to run this application. Please run as administrator.", "Error");
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::FormNewsfeedService:Exception " + ex);
			}
		}
		#endregion
		#region Overrides
		protected override void OnClosed(EventArgs e)
		{
			try
			{
				base.OnClosed(e);
				// The shared converter instance is disposed only when spreadsheet support was
				// detected at startup; any error here is traced and ignored.
				if (IsExcelInstalled) Excel2ImageConvertor.Excel2ImageConvertorInstance.Dispose();
				if (cacheMapTimer != null) cacheMapTimer.Dispose();
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::OnClosed: " + ex);
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			try
			{
				if (closeForm)
				{
					// Closing during load ends the form before it is first shown when the
					// constructor lacked rights.
					Close();
				}
				base.OnLoad(e);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::OnLoad: Exception " + ex.Message);
			}
		}
		#endregion
		/// <summary>
		/// Sends a custom control code to the service, such as PositionOfConfigFileHasChanged after another
		/// config file is opened. Nothing is sent once the service is known to be missing, and a
		/// failure is only traced.
		/// </summary>
		private void ExecuteCommandOnService(CustomCommand enCommand)
		{
			if (m_sc != null && m_bServiceInstalled)
			{
				try
				{
					m_sc.ExecuteCommand((int)enCommand);
				}
				catch (Exception ex)
				{
					Trace.WriteLine("FormNewsfeedService::ExecuteCommandOnService: Exception: " + ex);
				}
			}
		}

		/// <summary>
		/// Called once a second. Reading the status of a service that does not exist throws; the
		/// catch then shows that no service is installed, disables both buttons and clears
		/// m_bServiceInstalled, which ends polling at the next tick. Buttons change only on a
		/// status transition, so a button a click has just disabled is not re-enabled by an
		/// unchanged status.
		/// </summary>
		private void HandleServiceStatus()
		{		
			try
			{
				// Refresh status
				m_sc.Refresh();
				m_bServiceInstalled = true;
				// Update notification if button is disabled eg: Updated: 30-Sep-07 15:20.41, 31 min ago
				if(!btnStartService.Enabled)
				{	// Notification message only enabled if Service is Running
					string status = (string) keySettingsNpSvcs.GetValue("Notification");
					WriteStatusLabel(status);
				}
				// Only change button state when status changes
				if (m_lastStatus != m_sc.Status)
				{
					m_lastStatus = m_sc.Status;
					toolStripStatusLabel2.Text = "Service state: " + m_sc.Status;
					switch (m_sc.Status)
					{
						case ServiceControllerStatus.Running:
							btnStartService.Enabled = false;
							btnStopService.Enabled = true;
							break;
						case ServiceControllerStatus.StartPending:
							btnStartService.Enabled = false;
							break;
						case ServiceControllerStatus.Stopped:
							// Replaces the last notification, since no further checks happen until
							// the service runs again.
							WriteStatusLabel("Next update check: when started");
							btnStartService.Enabled = true;
							btnStopService.Enabled = false;
							break;
						case ServiceControllerStatus.StopPending:
							btnStopService.Enabled = false;
							break;
						// Pause-related states leave both buttons as they were.
						case ServiceControllerStatus.ContinuePending:
							break;
						case ServiceControllerStatus.PausePending:
							break;
						case ServiceControllerStatus.Paused:
							break;
					}
				}
			}
			catch (Exception)
			{
				if (toolStripStatusLabel2 != null && m_sc != null) toolStripStatusLabel2.Text = "Service state: no NpSvcs installed";
				if (btnStartService != null) btnStartService.Enabled = false;
				if (btnStopService != null) btnStopService.Enabled = false;
				m_bServiceInstalled = false;
			}
		}

		private void HandleServiceStatusTimerTickEvent(object sender, EventArgs e)
		{
			if (m_bServiceInstalled)
			{
				HandleServiceStatus();
			}
			else
			{
				// we didn't get access to query
				// whether the service is installed or not
				// so, let's stop asking
				ServiceStatusTimer.Enabled = false;
			}
		}

		/// <summary>
		/// Reads one job's result text and last update and check times from the replicator state
		/// and formats both times with CUtils.MyToString. If the lookup throws, the result column
		/// gets the exception message and both times become empty strings.
		/// </summary>
		private static void GetLastUpdated(IReplicator replicator, Guid id, out string sResult, out string lastUpdateTime, out string lastCheckedTime)
		{
			try
			{
				replicator.GetLastUpdateTime(id, out sResult, out var lu, out var lc);
				lastUpdateTime = CUtils.MyToString(lu);
				lastCheckedTime = CUtils.MyToString(lc);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::GetLastUpdated: Exception " + CLog.DescribeException(ex));
				sResult = ex.Message;
				lastUpdateTime = "";
				lastCheckedTime = "";
			}
		}

		#region Delegates
		/// <summary>
		/// Matches UpdateListView so a call from a pool thread can be re-sent to the UI thread
		/// through Invoke.
		/// </summary>
		private delegate void UpdateListViewDelegate(IReplicator replicator);
		#endregion

		/// <summary>
		/// Loads the current replicator state, asks it for the cached file belonging to the given
		/// job Id and deletes that file if present. It runs on a pool thread from EditJob, and
		/// ReadState may hold it there while the state file cannot be read.
		/// </summary>
		private void ForceRebuildByDeletingCachedItems(Guid id)
		{
			try
			{
				Replicator replicatorState = new Replicator();
				ReadState(replicatorState);
				string fileName = replicatorState.GetCachedFileName(id);
				if (File.Exists(fileName))
				{
					File.Delete(fileName);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::ForceRebuildByDeletingCachedItems: Exception " + ex);
			}
		}

		/// <summary>
		/// Assigns only when the text differs, which avoids resetting the same text on every status
		/// poll.
		/// </summary>
		private void WriteStatusLabel(string s)
		{
			try
			{
				if (toolStripStatusLabel1.Text != s)
				{
					toolStripStatusLabel1.Text = s;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::WriteStatusLabel: Exception " + ex.Message);
			}
		}

		/// <summary>
		/// Edits the first selected row. Only when the dialog returns a job is the old row replaced
		/// by a new row at the end of the list and the old job swapped for the new one in m_jobs.
		/// The old job is removed before AddJobToList so its own output path does not count as a
		/// clash. Deleting the cached file and rewriting the config then run on a pool thread,
		/// which is handed the old job.
		/// </summary>
		private void EditSelectedItem()
		{
			try
			{
				ListView.SelectedListViewItemCollection selectedListViewItemCollection = listView1.SelectedItems;
				if (selectedListViewItemCollection.Count == 0) return;
				ListViewItem listViewItemCurrent = selectedListViewItemCollection[0];
				if (listViewItemCurrent.Tag is JobBase jobCurrent)
				{
					JobBase job = CreateJobDialog(jobCurrent);
					if (job != null)
					{
						ListViewItem listViewItem = CreateListViewItem(job);
						// Delete previous version in the ListView
						listView1.Items.Remove(listViewItemCurrent);
						// Add new version in the ListView
						listView1.Items.Add(listViewItem);
						listView1.Refresh();
						m_jobs.Remove(jobCurrent);
						// add the new version in the data list
						AddJobToList(job);
						ThreadPool.QueueUserWorkItem(EditJob, jobCurrent);
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::EditSelectedItem: Exception " + ex.Message);
			}
		}

		/// <summary>
		/// Pool-thread half of an edit: deletes the cached output for the old job's Id, then writes
		/// m_jobs, which already holds the new version, to the config file with the control channel
		/// path.
		/// </summary>
		private void EditJob(object state)
		{
			try
			{
				if (state is JobBase job)
				{
					ForceRebuildByDeletingCachedItems(job.Id);
				}
				// Write Network file config file
				JobGeneric.WriteConfigFile(m_jobs, m_sConfigFile, m_sFileControlChannel);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::EditJob: Exception " + ex.Message);
			}
		}

		/// <summary>
		/// Copies the selected indices first, then asks once per selected row, so with three rows
		/// selected the user answers three questions and only rows answered Yes leave both the list
		/// and m_jobs. The config file is rewritten afterwards even when every answer was No.
		/// </summary>
		private void DeleteSelectedItems()
		{
			try
			{
				int[] indices = new int[listView1.SelectedIndices.Count];
				listView1.SelectedIndices.CopyTo(indices, 0);

				// With nothing selected there are no questions and no write.
				if (indices.Length < 1) return;

				List<ListViewItem> listViewItemsCandidatesForDeletion = new List<ListViewItem>();
				foreach (int index in indices)
				{
					ListViewItem listViewItem = listView1.Items[index];
					var result = MessageBox.Show(this, "Are you sure you want to delete " + listViewItem.Text + "?",
						"Warning", MessageBoxButtons.YesNo);
					if (result == DialogResult.Yes) listViewItemsCandidatesForDeletion.Add(listViewItem);
				}

				JobBase jobCandidateForDeletion;
				foreach (ListViewItem listViewCandidateForDeletion in listViewItemsCandidatesForDeletion)
				{
					jobCandidateForDeletion = listViewCandidateForDeletion.Tag as JobBase;
					if (jobCandidateForDeletion != null) m_jobs.Remove(jobCandidateForDeletion);
					listView1.Items.Remove(listViewCandidateForDeletion);
				}
				listView1.Refresh();
				JobGeneric.WriteConfigFile(m_jobs, m_sConfigFile, m_sFileControlChannel);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::DeleteSelectedItems: Exception " + ex.Message);
			}
		}

		/// <summary>
		/// Chooses the job type from the lower-cased extension alone: .rss, .rdf and .xml give a
		/// feed job with the default template; page extensions give an HTML-to-image job sized to
		/// the primary screen; .xls and .xlsx give a spreadsheet job; CUtils decides which
		/// extensions are bitmaps; anything else, including no extension, becomes an HTML job.
		/// Example: C:\data\News.RSS gives a feed job.
		/// </summary>
		private JobBase AnalyzeFromFileName(string sUrl)
		{
			string extension = Path.GetExtension(sUrl).ToLower();
			switch (extension)
			{
				case ".rss":
				case ".rdf":
				case ".xml":
					return new JobXmlDownloadAndConvertToChannel(sUrl, m_sDefaultTemplate, null);
				case ".php":
				case ".aspx":
				case ".htm":
				case ".html":
					return new JobHtmlDownloadAndConvertToImage(sUrl, null, false, Screen.PrimaryScreen.Bounds);
				case ".xlsx":
				case ".xls":
					return new JobExcelDownloadAndConvertToImage(sUrl, null, false, Screen.PrimaryScreen.Bounds);
				default:
					if (CUtils.ExtensionIndicatesBitmap(extension))
						return new JobImageDownloadAndConvert(sUrl, null, false, new Rectangle());
					return new JobHtmlDownloadAndConvertToImage(sUrl, null, false, Screen.PrimaryScreen.Bounds);
			}
		}

		/// <summary>
		/// Requests the URL and decides from the response Content-Type. Any image type gives an
		/// image job; otherwise the subtype must equal rss, rdf, atom, xml or html exactly.
		/// Example: text/html; charset=utf-8 has MediaType text/html, parts text and html, so an
		/// HTML job. Any other subtype, or any failure while requesting, returns null and nothing
		/// is added.
		/// </summary>
		private JobBase AnalyzeFromMimeType(string sUrl)
		{
			try
			{
				WebRequest wr = WebRequest.Create(sUrl);
				HttpWebResponse response = (HttpWebResponse)wr.GetResponse();
				string sContentType = response.ContentType;
				// Only the header is needed, so the response is closed before its body is read.
				response.Close();
				System.Net.Mime.ContentType ct = new System.Net.Mime.ContentType(sContentType);
				string mimeType = ct.MediaType.ToLowerInvariant();
				string[] typeParts = mimeType.Split('/');
				switch (typeParts[0])
				{
					case "image":
						return new JobImageDownloadAndConvert(sUrl, null, false, new Rectangle());
				}
				switch (typeParts[1])
				{
					case "rss":
					case "rdf":
					case "atom":
					case "xml":
						return new JobXmlDownloadAndConvertToChannel(sUrl, m_sDefaultTemplate, null);
					case "html":
						return new JobHtmlDownloadAndConvertToImage(sUrl, null, false, Screen.PrimaryScreen.Bounds);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::AnalyzeFromMimeType: " + ex);
			}
			return null;
		}

		/// <summary>
		/// Absolute URIs that are not files are probed over the network; file URIs and text that is
		/// not an absolute URI, such as a relative path, are judged by extension. A null job from
		/// either path is dropped without a message.
		/// </summary>
		private void SuggestNewItem(string sUrl)
		{
			JobBase job;
			if (Uri.TryCreate(sUrl, UriKind.Absolute, out var uri))
			{
				job = !uri.IsFile ? AnalyzeFromMimeType(sUrl) : AnalyzeFromFileName(sUrl);
			}
			else
			{
				job = AnalyzeFromFileName(sUrl);
			}

			if (job != null)
			{
				AddJob(job);
			}
		}

		/// <summary>
		/// Shows the job dialog prefilled from the suggested job; only when it returns a job is a
		/// row added, the output path made unique and the config file written. Cancel leaves the
		/// list, m_jobs and the file unchanged.
		/// </summary>
		private void AddJob(JobBase job)
		{
			if (job == null) return;

			JobBase jobShaped = CreateJobDialog(job);
			if (jobShaped != null)
			{
				ListViewItem listViewItem = CreateListViewItem(jobShaped);
				listView1.Items.Add(listViewItem);
				listView1.Refresh();
				AddJobToList(jobShaped);
				JobGeneric.WriteConfigFile(m_jobs, m_sConfigFile, m_sFileControlChannel);
			}
		}

		private void FormNewsfeedService_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Puts a minimized or maximized window back to normal size as the form closes.
			WindowState = FormWindowState.Normal;
		}

		private static string parseBaseURL(string html)
		{
			Regex regex = new Regex("https?://.*?/", RegexOptions.IgnoreCase);
			return regex.Match(html).Groups[0].Value;
		}

		/// <summary>
		/// Returns group 1, the quoted src value of the first img tag. Example: an img tag with
		/// alt=x and src='/pics/a.png' yields /pics/a.png; with no match it returns an empty
		/// string.
		/// </summary>
		private static string parseImageSrc(string html)
		{
			return Regex.Match(html, "<img.*?src=[\"'](.*?)[\"'].*>", RegexOptions.Singleline | RegexOptions.IgnoreCase).Groups[1].Value;
		}

		/// <summary>
		/// The HTML clipboard format starts with header lines giving StartFragment and EndFragment
		/// offsets, and this cuts the text between them. Example: StartFragment:140 and
		/// EndFragment:190 give Substring(140, 50). int.Parse throws when either header is missing,
		/// and the drop handler catches that.
		/// </summary>
		private static string getHtmlFragment(string clipboardHtml)
		{
			int startFragmentStart = int.Parse(Regex.Match(clipboardHtml, @"^StartFragment:(\d+)", RegexOptions.Multiline).Groups[1].Value);
			int endFragmentStart = int.Parse(Regex.Match(clipboardHtml, @"^EndFragment:(\d+)", RegexOptions.Multiline).Groups[1].Value);
			return clipboardHtml.Substring(startFragmentStart, endFragmentStart - startFragmentStart);
		}

		/// <summary>
		/// Checks the dropped formats in a fixed order, URL, HTML, file list, then plain text, and
		/// uses only the first one present, since one drag can carry several formats at once.
		/// </summary>
		private void FormNewsfeedService_DragDrop(object sender, DragEventArgs e)
		{
			try
			{
				IDataObject idataobject = e.Data;
				if (idataobject.GetDataPresent("UniformResourceLocator"))
				{
					string url = e.Data.GetData(DataFormats.Text).ToString();
					SuggestNewItem(url);
				}
				else if (idataobject.GetDataPresent("HTML Format"))
				{
					string html = (string)e.Data.GetData("HTML Format");
					string htmlFragment = getHtmlFragment(html);
					string parsedImageSource = parseImageSrc(htmlFragment);
					string parsedBaseUrl = parseBaseURL(html);
					string url;
					if (parsedImageSource.ToUpper().IndexOf("HTTP://") == 0 || parsedImageSource.ToUpper().IndexOf("HTTPS://") == 0)
					{
						url = parsedImageSource;
					}
					else
					{
						url = parsedBaseUrl + parsedImageSource.Substring(1);
					}
					SuggestNewItem(url);
				}
				else if (idataobject.GetDataPresent(DataFormats.FileDrop))
				{
					string[] fileNames = (string[])e.Data.GetData(DataFormats.FileDrop);
					if (fileNames == null) return;
					foreach (string fileName in fileNames)
					{
						// Files from the cache folder named in the test are mapped back to their
						// source URL by the wrapper, and a null result skips the file. Other names
						// are used only when the file exists.
						if (fileName.Contains(@"Temporary Internet Files"))
						{
							string url = Cylerio.NpUtilsWrapper.NpUtilsWrapper.GetUrlFromIECacheEntry(fileName);
							if (url != null)
							{
								SuggestNewItem(url);
							}
						}
						else if (File.Exists(fileName))
						{
							SuggestNewItem(fileName);
						}
					}
				}
				else if (idataobject.GetDataPresent(DataFormats.Text))
				{
					string s = idataobject.GetData(DataFormats.Text).ToString();
					SuggestNewItem(s);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService:FormNewsfeedService_DragDrop: Exception: " + ex);
			}
		}


		/// <summary>
		/// Accepts the same four formats the drop handler understands and picks the first effect
		/// the source allows in the order Link, Copy, Move; anything else gets None, so the drop is
		/// refused.
		/// </summary>
		private void FormNewsfeedService_DragEnter(object sender, DragEventArgs e)
		{
			try
			{
				if (e.Data.GetDataPresent(DataFormats.Text) || e.Data.GetDataPresent(DataFormats.FileDrop) || e.Data.GetDataPresent("HTML Format") || e.Data.GetDataPresent("UniformResourceLocator"))
				{
					if ((e.AllowedEffect & DragDropEffects.Link) == DragDropEffects.Link)
						e.Effect = DragDropEffects.Link;
					else if ((e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
						e.Effect = DragDropEffects.Copy;
					else e.Effect = (e.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move ? DragDropEffects.Move : DragDropEffects.None;
				}
				else
				{
					e.Effect = DragDropEffects.None;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::FormNewsfeedService_DragEnter: Exception: " + ex.Message);
			}
		}

		/// <summary>
		/// Equal only when the tick counts match; DateTimeKind is not compared.
		/// </summary>
		private static bool CompareDateTime(DateTime timeA, DateTime timeB)
		{
			return timeA.Ticks.Equals(timeB.Ticks);
		}

		/// <summary>
		/// Runs every second on a pool thread. When the cache map's write time differs from the one
		/// last shown, it reads fresh state and refreshes the list; previousTime moves on only
		/// after that succeeds, so a failed refresh is tried again on the next tick. Its default
		/// value differs from any real write time, so the first tick always reads.
		/// </summary>
		private void HandleUpdateTimerTickEvent(object state, ElapsedEventArgs e)
		{
			if (!isUpdating)
			{
				isUpdating = true;
				try
				{
					DateTime currentTime = File.GetLastWriteTime(m_cacheMapFile);
					if (!CompareDateTime(previousTime, currentTime))
					{
						IReplicator replicatorState = new Replicator();
						ReadState(replicatorState);
						UpdateListView(replicatorState);
						previousTime = currentTime;
					}
				}
				catch (Exception ex)
				{
					Trace.WriteLine("FormNewsfeedService::HandleUpdateTimerTickEvent: Exception " + ex.Message);
				}
				isUpdating = false;
			}
		}

		/// <summary>
		/// The row Name is the job Id text, which UpdateListView parses back into a Guid, and the
		/// Tag is the job itself. Sub-items always come in the same order, name at index 0 then
		/// Url, last checked, last updated, poll time and result at 1 to 5. Disabled jobs, and
		/// spreadsheet jobs when support is missing, are drawn gray.
		/// </summary>
		private ListViewItem CreateListViewItem(JobBase job)
		{
			ListViewItem item = new ListViewItem(job.Name) { Name = job.Id.ToString() };
			if (!job.Enabled)
				item.ForeColor = Color.Gray;

			if(!IsExcelInstalled)
				if(job is JobExcelDownloadAndConvertToImage)
					item.ForeColor = Color.Gray;
			
			item.Tag = job;       
			item.ImageIndex = job.ImageIndex;
			item.ToolTipText = "OutputFileName: \"" + job.OutputFileName + "\"";

			item.SubItems.Add(job.Url);
			item.SubItems.Add(job.LastCheckedTime);
			item.SubItems.Add(job.LastUpdatedTime);
			item.SubItems.Add(job.PollTime.ToString());
			item.SubItems.Add(job.Result);
			return item;
		}

		private void UpdateListView(IReplicator replicatorState)
		{
			// Invoke runs the update on the UI thread and blocks the timer thread until it
			// finishes, so isUpdating stays set for the whole refresh.
			if (InvokeRequired)
			{
				UpdateListViewDelegate method = UpdateListView;
				Invoke(method, replicatorState);
				return;
			}

			foreach (ListViewItem listViewItem in listView1.Items)
			{
				if (listViewItem.Tag is JobBase job)
				{
					Guid id = new Guid(listViewItem.Name);
					GetLastUpdated(replicatorState, id, out string sResult, out string lastUpdateTime, out string lastCheckedTime);
					job.LastUpdatedTime = lastUpdateTime;
					job.Result = sResult;
					job.LastCheckedTime = lastCheckedTime;
					// Indices 2, 3 and 5 are the last checked, last updated and result columns;
					// the poll time at index 4 is left alone, and the Add branches only matter for
					// rows with fewer sub-items than CreateListViewItem makes.
					if (listViewItem.SubItems.Count > 2)
					{
						listViewItem.SubItems[2].Text = job.LastCheckedTime;
					}
					else
					{
						listViewItem.SubItems.Add(job.LastCheckedTime);
					}

					if (listViewItem.SubItems.Count > 3)
					{
						listViewItem.SubItems[3].Text = job.LastUpdatedTime;
					}
					else
					{
						listViewItem.SubItems.Add(job.LastUpdatedTime);
					}

					if (listViewItem.SubItems.Count > 5)
					{
						listViewItem.SubItems[5].Text = job.Result;
					}
					else
					{
						listViewItem.SubItems.Add(job.Result);
					}
				}
			}
		}

		private void listView1_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				if (e.KeyCode == Keys.Delete)
				{
					DeleteSelectedItems();
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::listView1_KeyDown: Exception: " + ex.Message);
			}
		}

		private void rssFeedToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				// Each New handler creates an empty job of its type with a fresh Guid and passes
				// it to AddJob, so its dialog starts blank.
				JobBase job = new JobXmlDownloadAndConvertToChannel(null, null, null);
				job.Id = Guid.NewGuid();
				AddJob(job);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::rssFeedToolStripMenuItem_Click: Exception: " + ex.Message);
			}
		}

		private void hTMLPageToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				JobBase job = new JobHtmlDownloadAndConvertToImage(null, null, false, Screen.PrimaryScreen.Bounds);
				job.Id = Guid.NewGuid();
				AddJob(job);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::hTMLPageToolStripMenuItem_Click: Exception: " + ex.Message);
			}
		}

		private void imageToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				JobBase job = new JobImageDownloadAndConvert();
				job.Id = Guid.NewGuid();
				AddJob(job);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::imageToolStripMenuItem_Click: Exception: " + ex.Message);
			}
		}

		private void channelToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				JobBase job = new JobChannelReplication();
				job.Id = Guid.NewGuid();
				AddJob(job);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::channelToolStripMenuItem_Click: Exception: " + ex.Message);
			}
		}

		private void excelToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				JobBase job = new JobExcelDownloadAndConvertToImage();
				job.Id = Guid.NewGuid();
				AddJob(job);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::excelToolStripMenuItem_Click: Exception: " + ex.Message);
			}
		}

		/// <summary>
		/// Fills the given item with the job-type entries, adding the spreadsheet entry only when
		/// support was found. It serves File &gt; New at startup and each context menu opened on an
		/// empty part of the list, so every call makes new items and attaches handlers to them.
		/// </summary>
		private void ConfigureMenuItemFileNew(ToolStripDropDownItem tsmi)
		{
			ToolStripMenuItem itemRssFeed = new ToolStripMenuItem();
			ToolStripMenuItem itemHtmlPage = new ToolStripMenuItem();
			ToolStripMenuItem itemWebImage = new ToolStripMenuItem();
			ToolStripMenuItem itemChannel = new ToolStripMenuItem();
			ToolStripMenuItem itemExcel = new ToolStripMenuItem();

            tsmi.DropDownItems.AddRange(new ToolStripItem[] { itemRssFeed, itemHtmlPage, itemWebImage, itemChannel});
			if(IsExcelInstalled) tsmi.DropDownItems.Add(itemExcel);
            tsmi.Name = "newToolStripMenuItem";
            tsmi.Size = new Size(152, 22);
            tsmi.Text = "&New";
            //
            // rssFeedToolStripMenuItem
            //
            itemRssFeed.Name = "rssFeedToolStripMenuItem";
            itemRssFeed.Size = new Size(152, 22);
            itemRssFeed.Text = "Rss Feed";
            itemRssFeed.Click += new System.EventHandler(this.rssFeedToolStripMenuItem_Click);
            //
            // hTMLPageToolStripMenuItem
            //
            itemHtmlPage.Name = "hTMLPageToolStripMenuItem";
            itemHtmlPage.Size = new Size(152, 22);
            itemHtmlPage.Text = "HTML Page";
            itemHtmlPage.Click += new System.EventHandler(this.hTMLPageToolStripMenuItem_Click);
            //
            // webImageToolStripMenuItem
            //
            itemWebImage.Name = "webImageToolStripMenuItem";
            itemWebImage.Size = new Size(152, 22);
            itemWebImage.Text = "Web Image";
            itemWebImage.Click += new System.EventHandler(this.imageToolStripMenuItem_Click);
            //
            // channelToolStripMenuItem
            //
            itemChannel.Name = "channelToolStripMenuItem";
            itemChannel.Size = new Size(152, 22);
            itemChannel.Text = "Channel";
            itemChannel.Click += new System.EventHandler(this.channelToolStripMenuItem_Click);
            //
            // excelToolStripMenuItem
            //
            itemExcel.Name = "excelToolStripMenuItem";
            itemExcel.Size = new Size(152, 22);
            itemExcel.Text = "Excel";
            itemExcel.Click += new System.EventHandler(this.excelToolStripMenuItem_Click);
        }

		private void MenuDeleteOnClick(object obj, EventArgs ea)
		{
			try
			{
				DeleteSelectedItems();
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::MenuDeleteOnClick: Exception: " + ex.Message);
			}
		}

		private void MenuEditOnClick(object obj, EventArgs ea)
		{
			try
			{
				EditSelectedItem();
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::MenuEditOnClick: Exception: " + ex.Message);
			}
		}

		#region Application menu
		private void exitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				Close();
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::exitToolStripMenuItem_Click:Exception " + ex.Message);
			}
		}

		/// <summary>
		/// Only an .xml choice is taken. The jobs are reread into m_jobs, the list rebuilt, the
		/// path stored in the shared key and the service sent PositionOfConfigFileHasChanged; if a step
		/// throws, m_sConfigFile already names the new file and the rest is skipped.
		/// </summary>
		private void openToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				OpenFileDialog dialog = new OpenFileDialog {RestoreDirectory = true, DefaultExt = "xml", Filter = "Configuration File for Newsfeed Server (*.xml)|*.xml"};
				if (m_sConfigFile.Length > 0)
				{
					dialog.InitialDirectory = Path.GetDirectoryName(m_sConfigFile);
				}
				dialog.FileName = Path.GetFileName(m_sConfigFile);
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					string fileNameConfig = dialog.FileName;
					if (Path.GetExtension(fileNameConfig).Equals(".xml", StringComparison.OrdinalIgnoreCase))
					{
						try
						{
							m_sConfigFile = fileNameConfig;
							JobGeneric.ReadConfigFile(m_jobs, m_sConfigFile);
							FillListViewItems();
							keySettingsNpSvcs.SetValue(ConfigFileTag, m_sConfigFile);
							ExecuteCommandOnService(CustomCommand.PositionOfConfigFileHasChanged);
						}
						catch (Exception ex)
						{
							Trace.WriteLine("FormNewsfeedService::openToolStripMenuItem_Click: Exception: " + ex);
							MessageBox.Show("The configuration file " + m_sConfigFile + " could not be read: " + ex.Message, "Error");
						}
					}
				}
				dialog.Dispose();
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::openToolStripMenuItem_Click:Exception " + ex.Message);
			}
		}

		/// <summary>
		/// Writes the current jobs to the chosen file and makes it the target of later writes in
		/// this session; unlike Open, the ConfigFile registry value is left as it was.
		/// </summary>
		private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				SaveFileDialog dialog = new SaveFileDialog {RestoreDirectory = true, DefaultExt = "xml", Filter = "Configuration File for Newsfeed Server (*.xml)|*.xml"};
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					m_sConfigFile = dialog.FileName;
					JobGeneric.WriteConfigFile(m_jobs, m_sConfigFile, m_sFileControlChannel);
				}
				dialog.Dispose();
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::saveAsToolStripMenuItem_Click:Exception " + ex.Message);
			}
		}

		/// <summary>
		/// Opens the manual beside the executable with its associated program; a missing file does
		/// nothing, and a failed start asks the user to install a PDF viewer.
		/// </summary>
		private void displayManualToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				Assembly asm = Assembly.GetExecutingAssembly();	
				string pdfPath = Path.Combine(Path.GetDirectoryName(asm.Location), "NewsfeedServerManual.pdf");
				if (!File.Exists(pdfPath)) return;
				try
				{					
					Process.Start(pdfPath);
				}
				catch (Exception)
				{	
					MessageBox.Show("Please install a pdf viewer to view this file", "Newsfeed Configuration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::displayManualToolStripMenuItem_Click:Exception " + ex.Message);
			}
		}

		private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				Form formAbout = new FormAbout(keySettingsNpSvcs);
				formAbout.ShowDialog(this);
				formAbout.Dispose();
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::aboutToolStripMenuItem_Click:Exception " + ex.Message);
			}
		}

		/// <summary>
		/// Stores every dialog value in fields and the registry, derives the cache map as
		/// WorkDir\CacheMap.xml, then stops the service and waits, deletes both the new and the old
		/// work folder when the work folder changed, and starts the service again. The service is
		/// started whether or not it was running before.
		/// </summary>
		private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				string directoryName = (string)keySettingsNpSvcs.GetValue(WorkDirTag);
				FormOptions dialog = new FormOptions(m_sDefaultTemplate, m_sPublicationDir, m_sFileControlChannel, directoryName, m_sConfigFile, displayAuthenticationSettings, displayProxySettings);
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					Cursor.Current = Cursors.WaitCursor;
					m_sDefaultTemplate = dialog.DefaultTemplate;
					keySettingsNpSvcsConfig.SetValue(DefaultTemplateTag, m_sDefaultTemplate);
					m_sPublicationDir = dialog.PublicationDir;
					keySettingsNpSvcsConfig.SetValue(PublicationDirTag, m_sPublicationDir);
					m_sFileControlChannel = dialog.FileControlChannel;
					keySettingsNpSvcsConfig.SetValue(ControlChannelTag, m_sFileControlChannel);
					keySettingsNpSvcs.SetValue(WorkDirTag, dialog.WorkDir);
					// Kept so the old folder can be compared and removed once the service is
					// stopped.
					string oldWorkDir = workDirectory;
					workDirectory = dialog.WorkDir;
					displayAuthenticationSettings = dialog.DisplayAuthenticationSettings;
					keySettingsNpSvcsConfig.SetValue(DisplayAuthenticationSettingsTag, displayAuthenticationSettings);
					displayProxySettings = dialog.DisplayProxySettings;
					keySettingsNpSvcsConfig.SetValue(DisplayProxySettingsTag, displayProxySettings);
					m_cacheMapFile = Path.Combine(workDirectory, "CacheMap.xml");

					// Stop local service
					try
					{
						if (m_sc.Status != ServiceControllerStatus.Stopped)
						{
							m_sc.Stop();
							// WaitForStatus has no timeout here, so the UI thread waits until the
							// service reports Stopped.
							m_sc.WaitForStatus(ServiceControllerStatus.Stopped);
						}

						// If WorkDir changed then delete the old work directory and the cache map of the new one;
						// the files of a chosen folder stay
						if (workDirectory != oldWorkDir)
						{
							try
							{
								if (Directory.Exists(workDirectory)) File.Delete(m_cacheMapFile);
								if (Directory.Exists(oldWorkDir)) Directory.Delete(oldWorkDir, true);
							}
							catch (Exception ex)
							{
								Trace.WriteLine("FormNewsfeedService::optionsToolStripMenuItem_Click:Exception " + ex.Message);
							}
						}

						// Restart service
						m_sc.Start();
					}
					catch (Exception ex)
					{
						Trace.WriteLine("FormNewsfeedService::optionsToolStripMenuItem_Click: Exception: " + ex);
					}
					Cursor.Current = Cursors.Default;
				}
				dialog.Dispose();
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::optionsToolStripMenuItem_Click:Exception " + ex.Message);
			}
		}
		#endregion
		/// <summary>
		/// Rebuilds every row from m_jobs in list order; used at startup and after another config
		/// file is opened.
		/// </summary>
		private void FillListViewItems()
		{
			listView1.Items.Clear();
			foreach (JobBase job in m_jobs)
			{
				listView1.Items.Add(CreateListViewItem(job));
			}
		}

		private void listView1_DoubleClick(object sender, EventArgs e)
		{
			try
			{
				EditSelectedItem();
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::listView1_DoubleClick:Exception " + ex.Message);
			}
		}

		private void listView1_MouseDown(object sender, MouseEventArgs e)
		{
			try
			{
				if (e.Button == MouseButtons.Right)
				{
					// A new context menu is built on every right click and assigned to the form.
					// On an empty spot it holds only the New submenu; on a row it holds Delete,
					// Edit unless the row is a spreadsheet job without support, and Show, enabled
					// only when the job's output file exists.
					ContextMenuStrip = new ContextMenuStrip();
					ListViewItem item = listView1.GetItemAt(e.X, e.Y);
					if (item == null)
					{
						ToolStripMenuItem tsmi = new ToolStripMenuItem();
						ConfigureMenuItemFileNew(tsmi);
						ContextMenuStrip.Items.Add(tsmi);
					}
					else
					{
						ContextMenuStrip.Items.AddRange(new ToolStripItem[] { new ToolStripMenuItem("&Delete", null, MenuDeleteOnClick) });
						if (item.Tag is JobBase job)
						{
							if ((job as JobExcelDownloadAndConvertToImage == null) || IsExcelInstalled) ContextMenuStrip.Items.Add(new ToolStripMenuItem("&Edit", null, MenuEditOnClick)); 
							ToolStripMenuItem itemShow = (job.Type == JobType.Channel || job.Type == JobType.RSSFeed) ? 
								new ToolStripMenuItem("&Show in Cylerio Desktop Player", null, MenuShowOnClick) : new ToolStripMenuItem("&Show", null, MenuShowOnClick);
							itemShow.Enabled = File.Exists(job.OutputFileName);
							ContextMenuStrip.Items.Add(itemShow);
						}
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::listView1_MouseDown:Exception " + ex.Message);
			}
		}

		private void MenuShowOnClick(object sender, EventArgs e)
		{
			try
			{
				ListView.SelectedListViewItemCollection selectedListViewItemCollection = listView1.SelectedItems;
				// Acts only with exactly one row selected.
				if (selectedListViewItemCollection.Count != 1) return;
				ListViewItem currentListViewItem = selectedListViewItemCollection[0];
				if (currentListViewItem == null) return;
				if (currentListViewItem.Tag is JobBase job)
				{
					if (job.Type == JobType.Channel || job.Type == JobType.RSSFeed)
					{
						// Feed and channel jobs go through StartCylerioDesktopPlayer, which warns
						// on failure; other jobs open their output file with its associated
						// program, and a failure there is silent.
						StartCylerioDesktopPlayer(job.OutputFileName);
					}
					else
					{
						Show(job.OutputFileName);
					}
				}

			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::MenuShowOnClick:Exception " + ex.Message);
			}
		}

		private void btnStartService_Click(object sender, EventArgs e)
		{
			try
			{
				// Acts only from Stopped; the button is disabled at once, and the status timer
				// sets both buttons when it sees the state change, since Start returns without
				// waiting for the service to run.
				if (m_sc.Status == ServiceControllerStatus.Stopped)
				{
					Cursor.Current = Cursors.WaitCursor;
					btnStartService.Enabled = false;
					m_sc.Start();
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::btnStartService_Click: Exception: " + ex);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		private void btnStopService_Click(object sender, EventArgs e)
		{
			try
			{
				// Any state other than Stopped, including StartPending, gets a stop request.
				if (m_sc.Status != ServiceControllerStatus.Stopped)
				{
					Cursor.Current = Cursors.WaitCursor;
					btnStopService.Enabled = false;
					m_sc.Stop();
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::btnStopService_Click: Exception: " + ex);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		private void btnShowIt_Click(object sender, EventArgs e)
		{
			try
			{
				// Opens the control channel file; the button is hidden by the designer settings.
				StartCylerioDesktopPlayer(m_sFileControlChannel);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::btnShowIt_Click: Exception: " + ex);
			}
		}

		/// <summary>
		/// Retries every 500 ms until the state loads, so the caller waits as long as the file
		/// stays unreadable. It is called from the update timer's thread and from the pool thread
		/// of an edit, never from the UI thread.
		/// </summary>
		private void ReadState(IReplicator replicatorState)
		{
			while (true)
			{
				try
				{
					replicatorState.ReadState(m_cacheMapFile);
					break;
				}
				catch (Exception ex)
				{
					// Both the service and this form read this file,
					// so on failure sleep some time and try again
					Trace.WriteLine("FormNewsfeedService::ReadState: Exception " + ex);
					Thread.Sleep(500);
				}
			}
		}

		/// <summary>
		/// Make sure the new name is/will-be unique
		/// </summary>
		private void AddJobToList(JobBase job)
		{
			// get initial unique name 
			string outputPath = job.UniqueOutputPath;
			string newOutputPath = job.UniqueOutputPath;

			// test the new name
			int count = 0;
			// Suffixes are tried from _0 upward, always on the original path, e.g. feed and feed_0
			// taken gives feed_1. Only jobs already in m_jobs count, so a replaced job must be
			// removed first.
			while (PathNameExists(newOutputPath, m_jobs))
			{
				// if it already exists create a new unique name
				newOutputPath = outputPath + "_" + count;
				++count;
			}

			job.UniqueOutputPath = newOutputPath;
			m_jobs.Add(job);
		}

		/// <summary>
		/// Uses exact, case-sensitive string equality against every job's UniqueOutputPath.
		/// </summary>
		private static bool PathNameExists(string path, IEnumerable<JobBase> jobList)
		{
			foreach (JobBase job in jobList)
			{
				if (path == job.UniqueOutputPath) return true;
			}
			return false;
		}

		/// <summary>
		/// Picks the dialog by job type, copies in the defaults, loads the job into it and shows it
		/// modally. It returns CurrentJob on OK and null on Cancel or for a type with no dialog,
		/// such as a spreadsheet job when support is missing. HTML jobs always get the
		/// authentication and proxy sections hidden, whatever the options say.
		/// </summary>
		private JobBase CreateJobDialog(JobBase job)
		{
			JobBase myJob = null;
			FormJob formJob = null;
			bool displayAuthenticationSettingsCurrent = displayAuthenticationSettings;
			bool displayProxySettingsCurrent = displayProxySettings;
			switch (job.Type)
			{
				case JobType.Channel:
					formJob = new FormJobChannelReplication();
					break;
				case JobType.Excel:
                    if (IsExcelInstalled)
                    {
					    formJob = new FormJobExcelDownloadAndConvertToImage();
                        // Only this branch clears the flag, so every other type takes the direct
                        // SetJob call below.
                        threadFinished = false;
                    }
					break;
				case JobType.RSSFeed:
					formJob = new FormJobXmlDownloadAndXslTransform {DefaultTemplate = m_sDefaultTemplate};
					break;
				case JobType.WebImage:
					formJob = new FormJobImageDownloadAndConvert();
					break;
				case JobType.WebPage:
					formJob = new FormJobHtmlDownloadAndConvertToImage();
					displayAuthenticationSettingsCurrent = false;
					displayProxySettingsCurrent = false;
					break;
			}
			if (formJob != null)
			{
				formJob.DefaultPublicationDir = m_sPublicationDir;
				formJob.DefaultWorkDir = workDirectory;
				formJob.DisplayAuthenticationSettings = displayAuthenticationSettingsCurrent;
				formJob.DisplayProxySettings = displayProxySettingsCurrent;

				// The first dialog takes some time to open, since Excel is loaded in the back
				if (!threadFinished)
				{
					// Launch thread for setting up job
					ThreadInfo threadInfo = new ThreadInfo(formJob, job);
					ThreadPool.QueueUserWorkItem(SetJob, threadInfo);
					// Display progress while waiting (since Excel is loading)
					Cylerio.Controls.ProgressDialog progress = new Cylerio.Controls.ProgressDialog {Text = @"Loading..."};
					progress.ProgressBar.MarqueeAnimationSpeed = 50;
					progress.ProgressBar.Style = ProgressBarStyle.Marquee;
					progress.Show(this);
					// Application.DoEvents keeps the progress dialog animating until SetJob's
					// finally block sets the flag; other UI events such as timer ticks and clicks
					// still run while waiting.
					while (!threadFinished)
					{
						Thread.Sleep(1);
						Application.DoEvents();
					}
					progress.Close();
				}
				else
				{
					formJob.SetJob(job);
				}
				// Set up finished. Select options for job
				DialogResult dialogResult = formJob.ShowDialog(this);
				if (dialogResult == DialogResult.OK)
				{
					myJob = formJob.CurrentJob;
				}
				formJob.Dispose();
			}
			return myJob;
		}
		#region ThreadInfo to allow setting of excel job in another thread and while displaying a load dialog
		/// <summary>
		/// Bundles the dialog and job for SetJob, because QueueUserWorkItem passes a single state
		/// object.
		/// </summary>
		private class ThreadInfo
		{
			public readonly FormJob formJob;
			public readonly JobBase jobBase;

			public ThreadInfo(FormJob formJob, JobBase jobBase)
			{
				this.formJob = formJob;
				this.jobBase = jobBase;
			}
		}

		/// <summary>
		/// Runs on a pool thread and loads the job into a dialog created on the UI thread; the
		/// finally block always sets threadFinished, so the wait loop in CreateJobDialog ends even
		/// when loading fails.
		/// </summary>
		private static void SetJob(object state)
		{
			ThreadInfo threadInfo = state as ThreadInfo;
			try
			{
				threadInfo?.formJob.SetJob(threadInfo.jobBase);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::SetJob: " + ex.Message);
			}
			finally
			{
				threadFinished = true;
			}
		}
		#endregion

		/// <summary>
		/// Opens a channel file with its associated program and shows a warning that the desktop
		/// player is needed when no process is reported started.
		/// </summary>
		private static void StartCylerioDesktopPlayer(string sChannel)
		{
			if (!Show(sChannel)) MessageBox.Show("The Cylerio Desktop Player should be installed to view this file", "Newsfeed Configuration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		/// <summary>
		/// Starts the file through its shell association and returns what Process.Start reported;
		/// an exception is traced and counts as false. Close releases only this Process object, not
		/// the program it started.
		/// </summary>
		private static bool Show(string sFile)
		{
			Process p = new Process {StartInfo = {FileName = sFile}};
			bool started = false;
			try
			{
				started = p.Start();
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FormNewsfeedService::Show: Exception " + ex);
			}
			p.Close();
			return started;
		}
	}
}
