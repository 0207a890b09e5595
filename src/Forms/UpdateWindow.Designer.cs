namespace cysaLin.Forms
{
    partial class UpdateWindow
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateWindow));
            this.label1 = new System.Windows.Forms.Label();
            this.lstFeatures = new System.Windows.Forms.ListView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.lblFeature = new System.Windows.Forms.Label();
            this.linkLearnMore = new System.Windows.Forms.LinkLabel();
            this.cboRemindMe = new System.Windows.Forms.ComboBox();
            this.btnYesDownload = new DevExpress.XtraEditors.SimpleButton();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(172, 152);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(115, 16);
            this.label1.TabIndex = 14;
            this.label1.Text = "Remind me in :";
            // 
            // lstFeatures
            // 
            this.lstFeatures.AutoArrange = false;
            this.lstFeatures.BackColor = System.Drawing.Color.White;
            this.lstFeatures.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lstFeatures.Cursor = System.Windows.Forms.Cursors.Default;
            this.lstFeatures.Font = new System.Drawing.Font("Verdana", 10F);
            this.lstFeatures.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lstFeatures.LargeImageList = this.imageList1;
            this.lstFeatures.Location = new System.Drawing.Point(9, 39);
            this.lstFeatures.MultiSelect = false;
            this.lstFeatures.Name = "lstFeatures";
            this.lstFeatures.Size = new System.Drawing.Size(325, 94);
            this.lstFeatures.SmallImageList = this.imageList1;
            this.lstFeatures.TabIndex = 13;
            this.lstFeatures.UseCompatibleStateImageBehavior = false;
            this.lstFeatures.View = System.Windows.Forms.View.List;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "Check-13.bmp");
            // 
            // lblFeature
            // 
            this.lblFeature.AutoSize = true;
            this.lblFeature.Font = new System.Drawing.Font("Verdana", 11.25F, System.Drawing.FontStyle.Bold);
            this.lblFeature.ForeColor = System.Drawing.Color.LimeGreen;
            this.lblFeature.Location = new System.Drawing.Point(9, 17);
            this.lblFeature.Name = "lblFeature";
            this.lblFeature.Size = new System.Drawing.Size(193, 18);
            this.lblFeature.TabIndex = 12;
            this.lblFeature.Text = "New Features Include:";
            // 
            // linkLearnMore
            // 
            this.linkLearnMore.AutoSize = true;
            this.linkLearnMore.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.linkLearnMore.LinkColor = System.Drawing.Color.Black;
            this.linkLearnMore.Location = new System.Drawing.Point(345, 120);
            this.linkLearnMore.Name = "linkLearnMore";
            this.linkLearnMore.Size = new System.Drawing.Size(84, 13);
            this.linkLearnMore.TabIndex = 9;
            this.linkLearnMore.TabStop = true;
            this.linkLearnMore.Text = "&Learn More >";
            this.linkLearnMore.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLearnMore_LinkClicked);
            // 
            // cboRemindMe
            // 
            this.cboRemindMe.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.cboRemindMe.FormattingEnabled = true;
            this.cboRemindMe.Location = new System.Drawing.Point(290, 150);
            this.cboRemindMe.Name = "cboRemindMe";
            this.cboRemindMe.Size = new System.Drawing.Size(139, 21);
            this.cboRemindMe.TabIndex = 10;
            this.cboRemindMe.SelectedIndexChanged += new System.EventHandler(this.cboRemindMe_SelectedIndexChanged);
            this.cboRemindMe.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cboRemindMe_KeyDown);
            this.cboRemindMe.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboRemindMe_KeyPress);
            // 
            // btnYesDownload
            // 
            this.btnYesDownload.Appearance.ForeColor = System.Drawing.Color.White;
            this.btnYesDownload.Appearance.Options.UseForeColor = true;
            this.btnYesDownload.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnYesDownload.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
            this.btnYesDownload.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnYesDownload.Location = new System.Drawing.Point(9, 146);
            this.btnYesDownload.LookAndFeel.SkinName = "DevExpress Dark Style";
            this.btnYesDownload.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.UltraFlat;
            this.btnYesDownload.LookAndFeel.UseDefaultLookAndFeel = false;
            this.btnYesDownload.LookAndFeel.UseWindowsXPTheme = true;
            this.btnYesDownload.Name = "btnYesDownload";
            this.btnYesDownload.Size = new System.Drawing.Size(120, 28);
            this.btnYesDownload.TabIndex = 11;
            this.btnYesDownload.Click += new System.EventHandler(this.btnYesDownload_Click);
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.Text = "notifyIcon1";
            this.notifyIcon1.Visible = true;
            // 
            // UpdateWindow
            // 
            this.Appearance.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(438, 191);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lstFeatures);
            this.Controls.Add(this.lblFeature);
            this.Controls.Add(this.linkLearnMore);
            this.Controls.Add(this.cboRemindMe);
            this.Controls.Add(this.btnYesDownload);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateWindow";
            this.Text = "A New SolvoMex Update is Available";
            this.Load += new System.EventHandler(this.UpdateWindow_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListView lstFeatures;
        private System.Windows.Forms.Label lblFeature;
        private System.Windows.Forms.LinkLabel linkLearnMore;
        private System.Windows.Forms.ComboBox cboRemindMe;
        protected DevExpress.XtraEditors.SimpleButton btnYesDownload;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.ImageList imageList1;
    }
}
