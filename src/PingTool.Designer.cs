namespace ZenteNor
{
    partial class PingTool
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PingTool));
            this.btnStartStop = new System.Windows.Forms.Button();
            this.lstPingResults = new System.Windows.Forms.ListView();
            this.colTimeStamp = new System.Windows.Forms.ColumnHeader();
            this.col_IpRemote = new System.Windows.Forms.ColumnHeader();
            this.col_TimeRemote = new System.Windows.Forms.ColumnHeader();
            this.col_IpQuadenex = new System.Windows.Forms.ColumnHeader();
            this.col_TimeQuadenex = new System.Windows.Forms.ColumnHeader();
            this.btnExit = new System.Windows.Forms.Button();
            this.barDownload = new System.Windows.Forms.ProgressBar();
            this.lblDownloadSpeed = new System.Windows.Forms.Label();
            this.lblUploadSpeed = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.txtRemoteHost = new System.Windows.Forms.TextBox();
            this.txtQuadenexHost = new System.Windows.Forms.TextBox();
            this.btnChangeTargets = new System.Windows.Forms.Button();
            this.lblPingTimeRemaining = new System.Windows.Forms.Label();
            this.lblPingMethod = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radHttpPing = new System.Windows.Forms.RadioButton();
            this.radPing = new System.Windows.Forms.RadioButton();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnStartStop
            // 
            this.btnStartStop.Enabled = false;
            this.btnStartStop.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnStartStop.Location = new System.Drawing.Point(12, 74);
            this.btnStartStop.Name = "btnStartStop";
            this.btnStartStop.Size = new System.Drawing.Size(227, 55);
            this.btnStartStop.TabIndex = 29;
            this.btnStartStop.Text = "btnStartStop";
            this.btnStartStop.UseVisualStyleBackColor = true;
            this.btnStartStop.Click += new System.EventHandler(this.btnStartStop_Click);
            // 
            // lstPingResults
            // 
            this.lstPingResults.AllowColumnReorder = true;
            this.lstPingResults.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstPingResults.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colTimeStamp,
            this.col_IpRemote,
            this.col_TimeRemote,
            this.col_IpQuadenex,
            this.col_TimeQuadenex});
            this.lstPingResults.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lstPingResults.FullRowSelect = true;
            this.lstPingResults.Location = new System.Drawing.Point(12, 162);
            this.lstPingResults.MultiSelect = false;
            this.lstPingResults.Name = "lstPingResults";
            this.lstPingResults.Size = new System.Drawing.Size(855, 458);
            this.lstPingResults.TabIndex = 31;
            this.lstPingResults.UseCompatibleStateImageBehavior = false;
            this.lstPingResults.View = System.Windows.Forms.View.Details;
            // 
            // colTimeStamp
            // 
            this.colTimeStamp.Text = "TimeStamp";
            this.colTimeStamp.Width = 150;
            // 
            // col_IpRemote
            // 
            this.col_IpRemote.Text = "Reply from";
            this.col_IpRemote.Width = 170;
            // 
            // col_TimeRemote
            // 
            this.col_TimeRemote.Text = "ResponseTime";
            this.col_TimeRemote.Width = 120;
            // 
            // col_IpQuadenex
            // 
            this.col_IpQuadenex.Text = "Reply from";
            this.col_IpQuadenex.Width = 170;
            // 
            // col_TimeQuadenex
            // 
            this.col_TimeQuadenex.Text = "ResponseTime";
            this.col_TimeQuadenex.Width = 120;
            // 
            // btnExit
            // 
            this.btnExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnExit.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnExit.Location = new System.Drawing.Point(792, 626);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(75, 23);
            this.btnExit.TabIndex = 33;
            this.btnExit.Text = "btnExit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // barDownload
            // 
            this.barDownload.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.barDownload.Location = new System.Drawing.Point(266, 90);
            this.barDownload.Name = "barDownload";
            this.barDownload.Size = new System.Drawing.Size(601, 23);
            this.barDownload.TabIndex = 35;
            this.barDownload.Visible = false;
            // 
            // lblDownloadSpeed
            // 
            this.lblDownloadSpeed.AutoSize = true;
            this.lblDownloadSpeed.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDownloadSpeed.Location = new System.Drawing.Point(263, 74);
            this.lblDownloadSpeed.Name = "lblDownloadSpeed";
            this.lblDownloadSpeed.Size = new System.Drawing.Size(189, 13);
            this.lblDownloadSpeed.TabIndex = 36;
            this.lblDownloadSpeed.Text = "Download Speed test pending...";
            this.lblDownloadSpeed.Visible = false;
            // 
            // lblUploadSpeed
            // 
            this.lblUploadSpeed.AutoSize = true;
            this.lblUploadSpeed.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblUploadSpeed.Location = new System.Drawing.Point(263, 116);
            this.lblUploadSpeed.Name = "lblUploadSpeed";
            this.lblUploadSpeed.Size = new System.Drawing.Size(172, 13);
            this.lblUploadSpeed.TabIndex = 37;
            this.lblUploadSpeed.Text = "Upload Speed test pending...";
            this.lblUploadSpeed.Visible = false;
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar1.Location = new System.Drawing.Point(12, 626);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(774, 23);
            this.progressBar1.TabIndex = 39;
            // 
            // txtRemoteHost
            // 
            this.txtRemoteHost.Location = new System.Drawing.Point(172, 136);
            this.txtRemoteHost.Name = "txtRemoteHost";
            this.txtRemoteHost.ReadOnly = true;
            this.txtRemoteHost.Size = new System.Drawing.Size(340, 23);
            this.txtRemoteHost.TabIndex = 41;
            // 
            // txtQuadenexHost
            // 
            this.txtQuadenexHost.Location = new System.Drawing.Point(518, 136);
            this.txtQuadenexHost.Name = "txtQuadenexHost";
            this.txtQuadenexHost.ReadOnly = true;
            this.txtQuadenexHost.Size = new System.Drawing.Size(349, 23);
            this.txtQuadenexHost.TabIndex = 42;
            // 
            // btnChangeTargets
            // 
            this.btnChangeTargets.Font = new System.Drawing.Font("Verdana", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnChangeTargets.Location = new System.Drawing.Point(12, 136);
            this.btnChangeTargets.Name = "btnChangeTargets";
            this.btnChangeTargets.Size = new System.Drawing.Size(154, 23);
            this.btnChangeTargets.TabIndex = 43;
            this.btnChangeTargets.UseVisualStyleBackColor = true;
            this.btnChangeTargets.Click += new System.EventHandler(this.btnChangeTargets_Click);
            // 
            // lblPingTimeRemaining
            // 
            this.lblPingTimeRemaining.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPingTimeRemaining.AutoSize = true;
            this.lblPingTimeRemaining.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPingTimeRemaining.Location = new System.Drawing.Point(345, 631);
            this.lblPingTimeRemaining.Name = "lblPingTimeRemaining";
            this.lblPingTimeRemaining.Size = new System.Drawing.Size(108, 13);
            this.lblPingTimeRemaining.TabIndex = 44;
            this.lblPingTimeRemaining.Text = "Time Remaining: ";
            this.lblPingTimeRemaining.Visible = false;
            // 
            // lblPingMethod
            // 
            this.lblPingMethod.AutoSize = true;
            this.lblPingMethod.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPingMethod.Location = new System.Drawing.Point(9, 26);
            this.lblPingMethod.Name = "lblPingMethod";
            this.lblPingMethod.Size = new System.Drawing.Size(119, 13);
            this.lblPingMethod.TabIndex = 45;
            this.lblPingMethod.Text = "Choose the method";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radHttpPing);
            this.groupBox1.Controls.Add(this.radPing);
            this.groupBox1.Location = new System.Drawing.Point(134, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(442, 40);
            this.groupBox1.TabIndex = 46;
            this.groupBox1.TabStop = false;
            // 
            // radHttpPing
            // 
            this.radHttpPing.AutoSize = true;
            this.radHttpPing.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radHttpPing.Location = new System.Drawing.Point(62, 14);
            this.radHttpPing.Name = "radHttpPing";
            this.radHttpPing.Size = new System.Drawing.Size(72, 17);
            this.radHttpPing.TabIndex = 1;
            this.radHttpPing.Text = "HttpPing";
            this.radHttpPing.UseVisualStyleBackColor = true;
            // 
            // radPing
            // 
            this.radPing.AutoSize = true;
            this.radPing.Checked = true;
            this.radPing.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radPing.Location = new System.Drawing.Point(7, 14);
            this.radPing.Name = "radPing";
            this.radPing.Size = new System.Drawing.Size(49, 17);
            this.radPing.TabIndex = 0;
            this.radPing.TabStop = true;
            this.radPing.Text = "Ping";
            this.radPing.UseVisualStyleBackColor = true;
            this.radPing.CheckedChanged += new System.EventHandler(this.radPing_CheckedChanged);
            // 
            // PingTool
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(884, 661);
            this.Controls.Add(this.lblPingMethod);
            this.Controls.Add(this.lblPingTimeRemaining);
            this.Controls.Add(this.btnChangeTargets);
            this.Controls.Add(this.txtQuadenexHost);
            this.Controls.Add(this.txtRemoteHost);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.lblUploadSpeed);
            this.Controls.Add(this.lblDownloadSpeed);
            this.Controls.Add(this.barDownload);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.lstPingResults);
            this.Controls.Add(this.btnStartStop);
            this.Controls.Add(this.groupBox1);
            this.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MinimumSize = new System.Drawing.Size(900, 400);
            this.Name = "PingTool";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Ping Tool";
            this.Load += new System.EventHandler(this.PingTool_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnStartStop;
        private System.Windows.Forms.ListView lstPingResults;
        private System.Windows.Forms.ColumnHeader col_IpRemote;
        private System.Windows.Forms.ColumnHeader col_TimeRemote;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.ProgressBar barDownload;
        private System.Windows.Forms.Label lblDownloadSpeed;
        private System.Windows.Forms.Label lblUploadSpeed;
        private System.Windows.Forms.ColumnHeader colTimeStamp;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.ColumnHeader col_IpQuadenex;
        private System.Windows.Forms.ColumnHeader col_TimeQuadenex;
        private System.Windows.Forms.ColumnHeader col_QuadenexHttpResult;
        private System.Windows.Forms.ColumnHeader col_RemoteHttpResult;
        private System.Windows.Forms.TextBox txtRemoteHost;
        private System.Windows.Forms.TextBox txtQuadenexHost;
        private System.Windows.Forms.Button btnChangeTargets;
        private System.Windows.Forms.Label lblPingTimeRemaining;
        private System.Windows.Forms.Label lblPingMethod;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radHttpPing;
        private System.Windows.Forms.RadioButton radPing;
    }
}
