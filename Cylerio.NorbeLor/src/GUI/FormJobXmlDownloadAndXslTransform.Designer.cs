namespace Cylerio.NorbeLor.GUI
{
    partial class FormJobXmlDownloadAndXslTransform
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.label2 = new System.Windows.Forms.Label();
            this.tbTemplateChannel = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.tableLayoutPanelTemplate = new System.Windows.Forms.TableLayoutPanel();
            this.groupBoxTemplate = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.tableLayoutPanelTemplate.SuspendLayout();
            this.groupBoxTemplate.SuspendLayout();
            this.SuspendLayout();
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.DefaultExt = "xslt";
            this.openFileDialog1.FileName = "openFileDialog1";
            this.openFileDialog1.Filter = "All template files (*.xsl;*.xslt;*.chn)|*.xsl;*.xslt;*.chn|Xslt files (*.xsl;*.xslt)|*.xsl;*.xslt|Cylerio channel files (*.chn)|*.chn";
            this.openFileDialog1.RestoreDirectory = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Location = new System.Drawing.Point(3, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(134, 27);
            this.label2.TabIndex = 1;
            this.label2.Text = "Transform file";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbTemplateChannel
            // 
            this.tbTemplateChannel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbTemplateChannel.Location = new System.Drawing.Point(143, 3);
            this.tbTemplateChannel.Name = "tbTemplateChannel";
            this.tbTemplateChannel.Size = new System.Drawing.Size(502, 20);
            this.tbTemplateChannel.TabIndex = 7;
            this.tbTemplateChannel.Validating += new System.ComponentModel.CancelEventHandler(this.tbTemplateChannel_Validating);
            // 
            // btnBrowse
            // 
            this.btnBrowse.CausesValidation = false;
            this.btnBrowse.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnBrowse.Location = new System.Drawing.Point(651, 3);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(34, 21);
            this.btnBrowse.TabIndex = 8;
            this.btnBrowse.Text = "...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // tableLayoutPanelTemplate
            // 
            this.tableLayoutPanelTemplate.ColumnCount = 3;
            this.tableLayoutPanelTemplate.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.tableLayoutPanelTemplate.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelTemplate.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanelTemplate.Controls.Add(this.label2, 0, 0);
            this.tableLayoutPanelTemplate.Controls.Add(this.tbTemplateChannel, 1, 0);
            this.tableLayoutPanelTemplate.Controls.Add(this.btnBrowse, 2, 0);
            this.tableLayoutPanelTemplate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelTemplate.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanelTemplate.Name = "tableLayoutPanelTemplate";
            this.tableLayoutPanelTemplate.RowCount = 1;
            this.tableLayoutPanelTemplate.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelTemplate.Size = new System.Drawing.Size(688, 27);
            this.tableLayoutPanelTemplate.TabIndex = 12;
            // 
            // groupBoxTemplate
            // 
            this.groupBoxTemplate.Controls.Add(this.tableLayoutPanelTemplate);
            this.groupBoxTemplate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxTemplate.Location = new System.Drawing.Point(0, 255);
            this.groupBoxTemplate.Name = "groupBoxTemplate";
            this.groupBoxTemplate.Size = new System.Drawing.Size(694, 46);
            this.groupBoxTemplate.TabIndex = 12;
            this.groupBoxTemplate.TabStop = false;
            this.groupBoxTemplate.Text = "Template";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(669, 36);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // FormJobXmlDownloadAndXslTransform
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(694, 331);
            this.Controls.Add(this.groupBoxTemplate);
            this.Name = "FormJobXmlDownloadAndXslTransform";
            this.Controls.SetChildIndex(this.groupBoxTemplate, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.tableLayoutPanelTemplate.ResumeLayout(false);
            this.tableLayoutPanelTemplate.PerformLayout();
            this.groupBoxTemplate.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbTemplateChannel;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelTemplate;
        private System.Windows.Forms.GroupBox groupBoxTemplate;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}
