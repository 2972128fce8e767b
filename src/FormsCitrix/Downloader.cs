/*
 * Downloads one file asynchronously with a WebClient while a small fixed dialog shows the
 * progress, then closes itself. The caller sets FileName, FileUrl, DownloadLocation and, if
 * needed, ProxyNeeded before showing the form. The Shown handler wires the client's events and
 * starts the download. Progress events move the bar and record the reported total size. The
 * completion handler checks that size against the file on disk to set DownloadCompleted, then logs
 * and closes. Callers read DownloadCompleted after the form has closed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using ZenteNor.Classes;

namespace ZenteNor.FormsCitrix
{
    /// <summary>
    /// Downloads FileUrl to DownloadLocation with a progress bar and closes itself when done.
    /// </summary>
    public class Downloader : Form
    {
        private readonly WebClient _downloadClient = new WebClient();
        /// <summary>
        /// Stays -1 until a progress event reports a size, and WebClient reports -1 when the server
        /// sends no length; the completion check then accepts any existing file.
        /// </summary>
        private long _totalBytes = -1;

        private IContainer components;
        private Label lblFileName;
        private ProgressBar progressBar1;

        public string FileName { get; set; }
        public string FileUrl { get; set; }
        public string DownloadLocation { get; set; }
        public bool ProxyNeeded { get; set; }

        /// <summary>
        /// True only when the file arrived whole.
        /// </summary>
        public bool DownloadCompleted { get; private set; }

        public Downloader()
        {
            InitializeComponent();
        }

        private void Downloader_Shown(object sender, EventArgs e)
        {
            GeneralFunctions.WriteToLogFile(string.Format("Downloading {0} from {1} to {2}", FileName, FileUrl, DownloadLocation), true);
            Text = FileName;
            lblFileName.Text = FileName;

            // Because DownloadFileAsync is started from the UI thread, WebClient raises these
            // events back on that thread, so the handlers can update controls directly.
            _downloadClient.DownloadProgressChanged += _downloadClient_DownloadProgressChanged;
            _downloadClient.DownloadFileCompleted += _downloadClient_DownloadFileCompleted;
            if (ProxyNeeded)
            {
                // The system default proxy is used with the logged-on user's credentials.
                IWebProxy proxy = WebRequest.DefaultWebProxy;
                proxy.Credentials = CredentialCache.DefaultCredentials;
                _downloadClient.Proxy = proxy;
            }
            // This catch only sees errors thrown at once, such as a malformed FileUrl in the Uri
            // constructor. Network failures arrive later through e.Error, and in both cases
            // DownloadCompleted stays false.
            try
            {
                _downloadClient.DownloadFileAsync(new Uri(FileUrl), DownloadLocation);
            }
            catch (Exception ex)
            {
                GeneralFunctions.WriteToLogFile(string.Format("ERROR Downloading File: {0}\r\nError-message={1}", FileUrl, ex), true);
                Close();
            }
        }

        private void _downloadClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            _totalBytes = e.TotalBytesToReceive;
            // ProgressPercentage runs from 0 to 100, which matches the ProgressBar's default
            // range.
            progressBar1.Value = e.ProgressPercentage;
        }

        private void _downloadClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                GeneralFunctions.WriteToLogFile(string.Format("ERROR Downloading File: {0}\r\nError-message={1}", FileUrl, e.Error), true);
            }
            else if (!e.Cancelled && File.Exists(DownloadLocation))
            {
                // A known size must match the file on disk, so a cut-off download does not count.
                DownloadCompleted = _totalBytes < 0 || new FileInfo(DownloadLocation).Length == _totalBytes;
            }
            // The result is logged and the form closed on every path, so an error or a
            // cancellation leaves DownloadCompleted false.
            GeneralFunctions.WriteToLogFile(string.Format("Download of {0} completed = {1}", FileName, DownloadCompleted), true);
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The WebClient is owned by this form and is released together with the designer
                // components.
                _downloadClient.Dispose();
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.lblFileName = new Label();
            this.progressBar1 = new ProgressBar();
            this.SuspendLayout();
            // 
            // lblFileName
            // 
            this.lblFileName.AutoSize = true;
            this.lblFileName.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblFileName.Location = new Point(12, 9);
            this.lblFileName.Name = "lblFileName";
            this.lblFileName.Size = new Size(70, 13);
            this.lblFileName.TabIndex = 0;
            this.lblFileName.Text = "lblFileName";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new Point(12, 32);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new Size(400, 23);
            this.progressBar1.TabIndex = 1;
            // 
            // Downloader
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(424, 67);
            this.ControlBox = false;
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.lblFileName);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "Downloader";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Shown += new EventHandler(this.Downloader_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
