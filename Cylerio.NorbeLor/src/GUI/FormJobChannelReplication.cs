using System;
using System.Windows.Forms;
using System.IO;

using Cylerio.TorbeRa;
using Cylerio.NorbeLor.Jobs;

namespace Cylerio.NorbeLor.GUI
{
    public partial class FormJobChannelReplication : FormJob
    {
        public FormJobChannelReplication() {
            InitializeComponent();

            // sDefaultExtension
            sDefaultExtension = ".chn";
            subDirectory = "Channels";
            includeSubDirectory = true;

            ClientSize = new System.Drawing.Size(750, tableLayoutPanelTop.Height + tableLayoutPanelBottom.Height);
        }

        /// <summary>
        /// initialize object now that we are about to be shown.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            toolTip4EditNewsfeed.SetToolTip(this.tbUrl, "The URL of the Channel to monitor");
            toolTip4EditNewsfeed.SetToolTip(this.tbPublishedFile, "The location of the resulting channel");

            // set caption
            this.Text = "Enter Url of Channel to monitor";
        }

        /// <summary>
        /// user wants to be double sure the new file has been entered correctly
        /// </summary>
        protected override void ValidatePublishedFileName(object sender, System.ComponentModel.CancelEventArgs e) {
            // check that the extension is correct
            string sExtension = System.IO.Path.GetExtension(tbPublishedFile.Text);
            switch (sExtension) {
                case ".chn":
                    errorProvider1.Clear();
                    break;
                default:
                    e.Cancel = true;
                    errorProvider1.SetError((Control)sender, "The published file should be a Cylerio channel file, with an appropiate extension (.chn)");
                    break;
            }
        }
    }
}
