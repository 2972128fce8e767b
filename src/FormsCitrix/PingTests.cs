/*
 * Runs a timed network diagnostic. Two configured host names are resolved and pinged once a second
 * into side-by-side lists. A configured file is downloaded to measure download speed, then a
 * generated 2 MB file is uploaded to a web service to measure upload speed, while a second worker
 * traces the route to both hosts. Starting launches backgroundWorker1, which resolves the names,
 * starts the download and the trace worker, then pings until _keepPinging is cleared by the stop
 * button or the countdown. Worker threads reach controls only through BeginInvoke, and the speeds
 * and trace text kept in fields are logged on exit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using ZenteNor.Classes;
using ZenteNor.Properties;

namespace ZenteNor.FormsCitrix
{
    public class PingTests : Form
    {
        /// <summary>
        /// Flag for the ping loop in backgroundWorker1_DoWork; it is cleared by the stop button and
        /// when the countdown reaches zero, and set again on each start.
        /// </summary>
        private bool _keepPinging = true;
        /// <summary>
        /// Resolved addresses of the first and second configured hosts; the ping worker writes them
        /// before it starts the trace worker, which reads them.
        /// </summary>
        private IPAddress _googleIp;
        private IPAddress _sslProxyIp;
        private DateTime _downloadStartTime;
        /// <summary>
        /// Byte count at the previous progress event; zero means no baseline yet, so the next
        /// progress event only records one.
        /// </summary>
        private long _lastBytes;
        /// <summary>
        /// Speeds as KB/s text, written by the download and upload paths and logged on exit; they
        /// stay null until a test produces a value.
        /// </summary>
        private string _downloadSpeed;
        private string _uploadSpeed;
        /// <summary>
        /// One client serves every run; its progress and completion handlers are attached once, in
        /// the constructor.
        /// </summary>
        private readonly WebClient _downloadClient = new WebClient();
        private readonly Stopwatch _downloadStopwatch = new Stopwatch();
        private string _speedtestFileLocation;
        /// <summary>
        /// Countdown length in seconds from configuration, and the seconds still left; the count is
        /// not reset on resume, so a paused run continues from where it stopped.
        /// </summary>
        private double _countDownStarter;
        private double _countDown;
        /// <summary>
        /// Total size reported by the latest progress event, used for the final average speed.
        /// </summary>
        private int _totalDownloadBytes;
        /// <summary>
        /// Trace text built up by DoTracert across both targets and every run, and written to the
        /// log on exit.
        /// </summary>
        private string _tracertResult = "";

        /// <summary>
        /// Designer container; it owns the countdown timer and is disposed in Dispose.
        /// </summary>
        private IContainer components;
        private Label lblSelectTitle;
        private BackgroundWorker backgroundWorker1;
        private Button btnExit;
        private ProgressBar progressBar1;
        private System.Windows.Forms.Timer tmrCountDown;
        private Button btnStartStop;
        private ListView lstGoogleResults;
        private ColumnHeader colIP;
        private ColumnHeader colBytes;
        private ColumnHeader colTime;
        private ColumnHeader colTTL;
        private ListView lstSslproxyResults;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private Label lblGoogle;
        private Label lblSslProxy;
        private Label lblDownloadTest;
        private ProgressBar progressBar2;
        private Label lblDownloadSpeed;
        private BackgroundWorker bgdWorkerTracerts;
        private Label lblUploadSpeed;

        public PingTests()
        {
            InitializeComponent();
            _downloadClient.DownloadProgressChanged += client_DownloadProgressChanged;
            _downloadClient.DownloadFileCompleted += client_DownloadFileCompleted;
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            GeneralFunctions.WriteToLogFile(string.Format(">Loaded form {0}", Name), true);
            lblSelectTitle.Text = Resources.PingTestsFormTitle;
            btnExit.Text = Resources.Close;
            btnStartStop.Text = Resources.PingTestsFormStartTests;
            lblDownloadTest.Text = Resources.PingTestsFormDownloadSpeedTest;
            lblUploadSpeed.Text = Resources.PingTestsFormUploadSpeedTest;
            lblDownloadSpeed.Text = "";
            lblDownloadSpeed.Visible = true;
            lblUploadSpeed.Visible = false;
            // The setting holds semicolon-separated host names: entry 0 is pinged into the left
            // list and entry 1 into the right, so it needs one entry, and two when
            // Program.ChecksForCitrix is set.
            var arrUrls = ConfigurationHelper.GetConfigValue("PingTestsURLsToTest").Split(';');
            lblGoogle.Text = arrUrls[0];

            // Without this flag the right label keeps its designer text, and the worker then tries
            // to resolve that text.
            if (Program.ChecksForCitrix)
                lblSslProxy.Text = arrUrls[1];

            // Seconds of running time; for example 300 shows 00:05:00 on the button at the first
            // tick.
            _countDownStarter = int.Parse(ConfigurationHelper.GetConfigValue("PingTestsRecommendedRunningTime"));
            _countDown = _countDownStarter;
            BringToFront();
        }

        private void Form1_Shown(object sender, EventArgs e)
        {
            BringToFront();
        }

        private void btnStartStop_Click(object sender, EventArgs e)
        {
            // One button both starts and stops: an idle worker means start or resume, and a busy
            // one means ask whether to stop.
            if (!backgroundWorker1.IsBusy)
            {
                _keepPinging = true;
                // Exit stays disabled until the run is stopped, fails to resolve, or the countdown
                // ends.
                backgroundWorker1.RunWorkerAsync();
                tmrCountDown.Enabled = true;
                btnExit.Enabled = false;
            }
            else
            {
                if (MessageBox.Show(Resources.PingTestsFormMsgStopTests, "", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    GeneralFunctions.WriteToLogFile("User stopped the tests", true);
                    // The ping loop exits through _keepPinging, which it checks between rounds, so
                    // a round already in progress finishes first.
                    backgroundWorker1.CancelAsync();
                    _keepPinging = false;

                    // The download and traces are cancelled too; a cancelled download returns from
                    // its completion handler before the upload test is started.
                    if (_downloadClient.IsBusy)
                    {
                        _downloadClient.CancelAsync();
                    }
                    if (bgdWorkerTracerts.IsBusy)
                    {
                        bgdWorkerTracerts.CancelAsync();
                    }

                    tmrCountDown.Enabled = false;
                    // Pressing the button again takes the start branch, with the countdown where
                    // it stopped.
                    btnStartStop.Text = Resources.PingTestsFormResumeTests;
                    btnExit.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Runs on a worker thread, so each control change goes through BeginInvoke.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            _googleIp = ResolveNameToIp(lblGoogle.Text);
            _sslProxyIp = ResolveNameToIp(lblSslProxy.Text);

            // If either name fails to resolve, the run ends before any test starts; the countdown
            // is stopped and Exit is enabled again.
            if (_googleIp == null || _sslProxyIp == null)
            {
                BeginInvoke(new MethodInvoker(() => { tmrCountDown.Enabled = false; }));
                GeneralFunctions.WriteToLogFile(string.Format(Resources.PingTestsFormCannotResolveDNS, GeneralFunctions.FilenamePingTest), true);
                GeneralFunctions.WriteToPingResulstLogFile(string.Format(Resources.PingTestsFormCannotResolveDNS, GeneralFunctions.FilenamePingTest), true);
                MessageBox.Show(string.Format(Resources.PingTestsFormCannotResolveDNS, GeneralFunctions.FilenamePingTest));
                BeginInvoke(new MethodInvoker(() => { btnExit.Enabled = true; }));
                return;
            }

            GeneralFunctions.WriteToPingResulstLogFile("Resolving done, starting download test...", true);
            // Only starts the asynchronous download; its progress and completion events, and later
            // the upload, run alongside the ping loop.
            Start10MbDownloadTest();
            
            //And the ttrace routes in the background
            if (!bgdWorkerTracerts.IsBusy)
            {
                // Traces run in parallel with pinging and read the addresses resolved above, so
                // this worker is started only after they are set.
                bgdWorkerTracerts.RunWorkerAsync();
            }
            else
            {
                MessageBox.Show("still running");
            }

            // Each round pings both targets in turn with a 1000 ms timeout each, then sleeps one
            // second, so a round lasts from about one to about three seconds.
            while (_keepPinging)
            {
                DoPing(_googleIp, lstGoogleResults, false);
                DoPing(_sslProxyIp, lstSslproxyResults, true);
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Started from the download completion handler on its own BackgroundWorker.
        /// </summary>
        private void bgdWorkerUpload_DoWork(object sender, DoWorkEventArgs e)
        {
            BeginInvoke(new MethodInvoker(() => { lblUploadSpeed.Visible = true; }));
            Start1MbUpLoadTest();
        }

        private void Start1MbUpLoadTest()
        {
            try
            {
                //Create the needed file.
                string fileNameAndLocation;

                // A separator is added only when the startup path has no trailing backslash, so
                // C:\App becomes C:\App\2MB-file.dat.
                if (Application.StartupPath.Substring(Application.StartupPath.Length - 1) != "\\")
                {
                    fileNameAndLocation = Application.StartupPath + "\\";
                }
                else
                {
                    fileNameAndLocation = Application.StartupPath;
                }
                fileNameAndLocation = fileNameAndLocation + 2 + "MB-file.dat";
                using (FileStream fs = new FileStream(fileNameAndLocation, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    // 2 × 1024 × 1024 = 2,097,152 bytes, which is the 2048 KB used in the speed
                    // formula below; FileMode.Create recreates the file on each run.
                    fs.SetLength((long)(2L * 1024L * 1024L));
                }


                var myDataToUpload = GeneralFunctions.ReturnByteDateFromFile(fileNameAndLocation);
                // Address and credentials come from configuration through GeneralFunctions.Decrypt
                // for each upload.
                var myService = new QUADENEXDiagUploadLogFile.Service1
                {
                    Url = GeneralFunctions.Decrypt(ConfigurationHelper.GetConfigValue("UploadServiceURL")),
                    Credentials = new NetworkCredential(GeneralFunctions.Decrypt(ConfigurationHelper.GetConfigValue("UploadServiceU")), GeneralFunctions.Decrypt(ConfigurationHelper.GetConfigValue("UploadServiceP"))),
                };
                // When a proxy is configured, the system default proxy is used with the current
                // user's default credentials.
                if (ConfigurationHelper.ProxyUsed)
                {
                    IWebProxy myProxy = WebRequest.DefaultWebProxy;
                    myProxy.Credentials = CredentialCache.DefaultCredentials;
                    myService.Proxy = myProxy;
                }
                // The stopwatch covers only the service call, not building the file or the client.
                var theStopWatch = new Stopwatch();
                theStopWatch.Reset();
                theStopWatch.Start();
                var resy = myService.UploadSpeedTest(myDataToUpload);
                // Only the reply OK counts as success; any other reply is logged and shown as an
                // upload error.
                if (resy == "OK")
                {
                    theStopWatch.Stop();
                    var elapsedTime = theStopWatch.ElapsedMilliseconds;
                    // KB/s from 2048 KB and the elapsed milliseconds: 4000 ms gives 2048 × 1000 /
                    // 4000 = 512. Math.Max keeps a zero reading from dividing by zero.
                    var uploadSpeed = 2048L * 1000L / Math.Max(elapsedTime, 1L);
                    _uploadSpeed = uploadSpeed.ToString(CultureInfo.InvariantCulture);
                    GeneralFunctions.WriteToLogFile(string.Format(Resources.UploadSpeedTestCompleted, uploadSpeed), true);
                    BeginInvoke(new MethodInvoker(() => { lblUploadSpeed.Text = string.Format(Resources.UploadSpeedTestCompleted, uploadSpeed); lblUploadSpeed.Visible = true; }));
                }
                else
                {
                    BeginInvoke(new MethodInvoker(() => { lblUploadSpeed.Text = string.Format(Resources.PingTestsFormErrorUploadTest); lblUploadSpeed.Visible = true; }));
                    GeneralFunctions.WriteToLogFile(string.Format("Error during upload test: {0}", resy), true);
                }
            }
            catch (Exception ex)
            {
                // Any exception, from creating the file through the call, ends the test with the
                // same error text as a non-OK reply.
                BeginInvoke(new MethodInvoker(() => { lblUploadSpeed.Text = string.Format(Resources.PingTestsFormErrorUploadTest); lblUploadSpeed.Visible = true; }));
                GeneralFunctions.WriteToLogFile(string.Format("Error during upload test: {0}", ex), true);
            }
        }

        private void Start10MbDownloadTest()
        {
            try
            {
                    // The URL is kept in a field so the completion handler can name it in its
                    // error message.
                    _speedtestFileLocation = ConfigurationHelper.GetConfigValue("PingTestsDownloadSpeedFileLocation");
                    string fileNameAndLocation;

                    if (Application.StartupPath.Substring(Application.StartupPath.Length - 1) != "\\")
                    {
                        fileNameAndLocation = Application.StartupPath + "\\";
                    }
                    else
                    {
                        fileNameAndLocation = Application.StartupPath;
                    }
                    fileNameAndLocation = fileNameAndLocation + "10MB.dat";



                if (ConfigurationHelper.ProxyUsed)
                {
                    IWebProxy myProxy = WebRequest.DefaultWebProxy;
                    myProxy.Credentials = CredentialCache.DefaultCredentials;
                    _downloadClient.Proxy = myProxy;
                }
                // The timestamp and the stopwatch both start just before the download; the first
                // progress event moves the timestamp again.
                _downloadStartTime = DateTime.Now;
                _downloadStopwatch.Reset();
                _downloadStopwatch.Start();
                _downloadClient.DownloadFileAsync(new Uri(_speedtestFileLocation), fileNameAndLocation);
            }
            catch (Exception ex)
            {
                BeginInvoke(new MethodInvoker(() => { lblDownloadSpeed.Text = string.Format(Resources.PingTestsFormErrorDownloadTest); lblDownloadSpeed.Visible = true; }));
                GeneralFunctions.WriteToLogFile(string.Format("Error during download test: {0}", ex), true);
            }
        }

        /// <summary>
        /// The whole body is marshalled to the UI thread, so the fields it updates are only touched
        /// there.
        /// </summary>
        private void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            BeginInvoke(new MethodInvoker(() =>
            {
                var vals = double.Parse(e.BytesReceived.ToString(CultureInfo.InvariantCulture));
                var max = double.Parse(e.TotalBytesToReceive.ToString(CultureInfo.InvariantCulture));
                // The total is round-tripped through text into an int and kept for the average
                // computed on completion.
                _totalDownloadBytes = int.Parse(max.ToString(CultureInfo.InvariantCulture));
                // Percent done: 5,242,880 of 10,485,760 bytes gives 50.
                var percentage = (vals / max) * 100;
                // A server that sends no content length gives a total of -1, and no percentage.
                if (max > 0)
                    progressBar2.Value = int.Parse(Math.Truncate(percentage).ToString(CultureInfo.InvariantCulture));

                try
                {
                    // The first event after a start only sets the baseline time and byte count.
                    if (_lastBytes == 0)
                    {
                        _downloadStartTime = DateTime.Now;
                        _lastBytes = (long)e.BytesReceived;
                        return;
                    }
                    var end = DateTime.Now;
                    var elapsed = end - _downloadStartTime;
                    // Bytes per second since the last update, shown divided by 1024 as KB/s:
                    // 2,097,152 new bytes over 2 s gives 1,048,576, shown as 1024. Seconds is the
                    // whole-second component, so under one second it is 0 and the division throws.
                    // The empty catch then skips the update and keeps the old baseline, so the
                    // next attempt measures a longer span.
                    var kbpsOfLastSecond = ((long)e.BytesReceived - _lastBytes) / elapsed.Seconds;
                    lblDownloadSpeed.Text = string.Format(Resources.DownloadingAt, kbpsOfLastSecond / 1024);
                    _downloadSpeed = String.Format("{0}", kbpsOfLastSecond / 1024);
                    _lastBytes = (long)e.BytesReceived;
                    _downloadStartTime = end;
                }
                catch (Exception)
                { }
            }));
        }

        private void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // A download cancelled by the stop button ends here without starting the upload test.
            if (e.Cancelled)
            {
                return;
            }
            // On error the upload test is still started below.
            if (e.Error != null)
            {
                BeginInvoke(new MethodInvoker(() => { lblDownloadSpeed.Text = Resources.DownloadingFailed; }));
                GeneralFunctions.WriteToLogFile(string.Format("ERROR Downloading File: {0}" +
                                                              "\r\nError-message={1}", _speedtestFileLocation, e.Error), true);
                MessageBox.Show(string.Format(Resources.ErrorDownloadingFile, _speedtestFileLocation, GeneralFunctions.Filename));
            }
            else
            {
                _downloadStopwatch.Stop();
                var elapsedTime = _downloadStopwatch.ElapsedMilliseconds;
                // Average KB/s over the whole download, with the total first cut to whole KB:
                // 10,485,760 bytes in 5000 ms gives 10240 × 1000 / 5000 = 2048.
                _downloadSpeed = String.Format("{0}", _totalDownloadBytes / 1024 * 1000L / Math.Max(elapsedTime, 1L));
                BeginInvoke(new MethodInvoker(() => { lblDownloadSpeed.Text = string.Format(Resources.DownloadingCompleted, _downloadSpeed); }));
                GeneralFunctions.WriteToLogFile(string.Format(Resources.DownloadingCompleted, _downloadSpeed), true);
            }
            //Need to start another background worker for the upload speedtest
            var newBGDWorker = new BackgroundWorker();
            // A fresh worker is created each time, outside components, and has no completion
            // handler; the upload reports its own result through the label and the log.
            newBGDWorker.DoWork += bgdWorkerUpload_DoWork;
            newBGDWorker.RunWorkerAsync();
        }

        private IPAddress ResolveNameToIp(string name)
        {
            IPAddress ipAddress = null;
            try
            {
                GeneralFunctions.WriteToPingResulstLogFile(string.Format("Trying to resolve the DNS Name \"{0}\"", name), true);
                // Takes the first address of the lookup. Only socket errors are caught; they
                // return null, which the caller treats as a failed run.
                ipAddress = Dns.GetHostEntry(name).AddressList[0];
                GeneralFunctions.WriteToPingResulstLogFile(string.Format("DNS Name \"{0}\" = {1}", name, ipAddress), true);
            }
            catch (SocketException se)
            {
                GeneralFunctions.WriteToPingResulstLogFile(String.Format("ERROR Resolving DNS name to IP: {0}", se), true);
            }
            return ipAddress;
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            // Exit is refused while the ping worker runs, so the countdown or the stop button must
            // end it first.
            if (backgroundWorker1.IsBusy)
            {
                MessageBox.Show(Resources.PingTestsFormTestsAreStillRunning);
            }
            else
            {
                // Before closing, a summary goes to the ping log: both speeds (blank when a test
                // gave none) and all trace text gathered so far.
                GeneralFunctions.WriteToPingResulstLogFile(string.Format("Downloadspeed = {0}kB/s", _downloadSpeed), true);
                GeneralFunctions.WriteToPingResulstLogFile(string.Format("Uploadspeed = {0}kB/s", _uploadSpeed), true);
                GeneralFunctions.WriteToPingResulstLogFile(string.Format("Tracert results:\r\n{0}", _tracertResult), true);

                // Yes opens the log upload dialog modally; afterwards the form comes back to the
                // front before it closes.
                if (MessageBox.Show(Resources.PingTestsFormCreateIncidentPopup, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    var uplForm = new UploadLogFiles();
                    uplForm.ShowDialog(this);
                    uplForm.Dispose();
                    BringToFront();
                    Focus();
                }
                GeneralFunctions.WriteToLogFile(string.Format(">Closing form {0}", Name), true);
                Dispose();
            }
        }

        private void DoPing(IPAddress target, ListView lstview, bool newLine)
        {
            // Each ping uses a 1000 ms timeout, TTL 125, don't-fragment and a 32-byte payload.
            const int timeout = 1000;
            var options = new PingOptions(125, true);
            var buffer = new byte[32]; //default windows ping pack 32 Bytes
            // Four cells for the four list columns; failure rows fill only the first, so the
            // message appears under Reply from.
            var arrResult = new string[4];

            // The using statement wraps the whole try/catch, so the Ping is disposed on every
            // path.
            using (var pingSender = new Ping())
            try
            {
                var reply = pingSender.Send(target, timeout, buffer, options);
                if (reply != null)
                {
                    
                    switch (reply.Status)
                    {
                        case IPStatus.Success:
                            arrResult[0] = reply.Address.ToString();
                            arrResult[1] = reply.Buffer.Length.ToString(CultureInfo.InvariantCulture);
                            arrResult[2] = reply.RoundtripTime.ToString(CultureInfo.InvariantCulture);
                            arrResult[3] = reply.Options.Ttl.ToString(CultureInfo.InvariantCulture);
                            AddPingResultToListView(lstview, arrResult);
                            // The log row is semicolon-separated. newLine comes from the caller as
                            // the log call's second argument, and the ping loop passes false for
                            // the first target and true for the second.
                            GeneralFunctions.WriteToPingResulstLogFile(string.Format("{0};{1};{2};{3};{4};", DateTime.Now, reply.Address,
                                                                   reply.Buffer.Length,
                                                                   reply.RoundtripTime,
                                                                   reply.Options.Ttl), newLine);
                            break;
                        case IPStatus.TimedOut:
                            arrResult[0] = "Connection has timed out...";
                            AddPingResultToListView(lstview, arrResult);
                            GeneralFunctions.WriteToPingResulstLogFile(string.Format("{0};Connection to {1} has timed out...;", DateTime.Now, target), newLine);
                            break;
                        default:
                            arrResult[0] = string.Format("Ping to {0} failed with status {1}", target, reply.Status);
                            AddPingResultToListView(lstview, arrResult);
                            GeneralFunctions.WriteToPingResulstLogFile(string.Format("{0};Ping to {1} failed with status {2};", DateTime.Now, target, reply.Status), newLine);
                            break;
                    }
                }
                else
                {
                    arrResult[0] = "Connection failed for an unknown reason...";
                    AddPingResultToListView(lstview, arrResult);
                    GeneralFunctions.WriteToPingResulstLogFile("Connection failed for an unknown reason...;", newLine);
                }
            }
            catch (Exception ex)
            {
                // Any exception from Send becomes a list row and a log line, so the ping loop
                // keeps running.
                arrResult[0] = string.Format("Connection Error: {0}", ex.Message);
                AddPingResultToListView(lstview, arrResult);
                GeneralFunctions.WriteToPingResulstLogFile(string.Format("ERROR in Connection to {0}, Error={1};", target, ex), newLine);
            }
        }

        private void AddPingResultToListView(ListView lstview, string[] arrResult)
        {
            // Called from the ping worker, so the add is posted to the UI thread. Each call gets
            // its own array from DoPing, so a posted row is not overwritten, and EnsureVisible
            // scrolls to the newest row.
            BeginInvoke(new MethodInvoker(() =>
                                              {
                                                  lstview.Items.Add(new ListViewItem(arrResult));
                                                  lstview.Items[lstview.Items.Count - 1].EnsureVisible();

                                              }));
        }

        private void tmrCountDown_Tick(object sender, EventArgs e)
        {
            // The designer leaves Interval at the Timer default of 100 ms, so the first tick comes
            // soon after start and later ticks come every second.
            tmrCountDown.Interval = 1000;
            var t = TimeSpan.FromSeconds(_countDown);
            // The time left is shown before decrementing, so with 300 the first tick shows
            // 00:05:00.
            btnStartStop.Text = string.Format(Resources.PingTestsFormStopTests, t);
            _countDown--;

            //calculate the progress
            var a = _countDown / _countDownStarter;
            // Elapsed share in percent: with 300 seconds and 150 left, this is 100 − 50 = 50; at
            // zero it is 100.
            double percentage = (100f - (a * 100f));
            progressBar1.Value = int.Parse(Math.Truncate(percentage).ToString(CultureInfo.InvariantCulture));

            //When the countdown is finished the tests are stopped
            if (_countDown <= 0)
            {
                // Clearing the flag ends the ping loop after its current round; the start button
                // is disabled, so a finished run cannot be resumed.
                _keepPinging = false;
                tmrCountDown.Enabled = false;
                btnStartStop.Text = Resources.PingTestsFormTestsFinished;
                btnStartStop.Enabled = false;
                btnExit.Enabled = true;
            }
        }

        /// <summary>
        /// Sends pings with TTL 1, 2, and so on up to 30, each with a 3000 ms timeout, and records
        /// one line per hop.
        /// </summary>
        private void DoTracert(IPAddress ipAddress)
        {
            Stopwatch pingTimer = new Stopwatch();
            _tracertResult += string.Format("Trying to trace to {0}\r\n", ipAddress);
            try
            {
                using (var pingSender = new Ping())
                {
                    var options = new PingOptions();
                    var buffer = new byte[32];
                    options.DontFragment = true;
                    options.Ttl = 1;

                    // i counts hops from 1 to 30 and tracks options.Ttl, which is raised at the
                    // end of each pass.
                    for (var i = 1; i < 31; i++)
                    {
                        pingTimer.Reset();
                        pingTimer.Start();

                        // Time is measured with the stopwatch around Send, so each silent hop
                        // costs up to 3 s, and 30 of them take about 90 s.
                        var reply = pingSender.Send(ipAddress, 3000, buffer, options);
                        pingTimer.Stop();
                        if (reply.Status == IPStatus.TimedOut)
                        {
                            _tracertResult += string.Format("{0}\t*\tRequest timed out.\r\n", i);
                        }
                        else
                        {
                            // Any reply other than a timeout, including a router's TTL-expired
                            // reply, is listed with its time and sender address.
                            _tracertResult += string.Format("{0}\t{1} ms\t{2}\r\n", i, pingTimer.ElapsedMilliseconds, reply.Address);
                        }

                        // Success means the target itself answered, so the trace stops at that
                        // hop.
                        if (reply.Status == IPStatus.Success)
                            break;

                        options.Ttl++;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends this trace; it goes into the trace text and the ping log, and
                // "Trace complete" is still appended.
                _tracertResult += string.Format("Error during Trace:{0}\r\n", ex);
                GeneralFunctions.WriteToPingResulstLogFile(string.Format("Error during Trace:{0}\r\n", ex), true);
            }
            _tracertResult += string.Format("Trace complete.\r\n");
        }

        private void bgdWorkerTracerts_DoWork(object sender, DoWorkEventArgs e)
        {
            // The traces run one after the other, and both read addresses the ping worker set
            // before it started this worker.
            DoTracert(_googleIp);
            DoTracert(_sslProxyIp);
        }

        private void bgdWorkerTracerts_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Only a reported cancellation is logged; other completions pass silently.
            if (e.Cancelled)
            {
                GeneralFunctions.WriteToLogFile("Tracerts Cancelled", true);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout: two four-column detail lists for ping results, a download
        /// progress bar at the top and a countdown bar at the bottom, labels, and the start/stop
        /// and Exit buttons. ControlBox is off, so the form has no title-bar close button.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            var resources = new ComponentResourceManager(typeof(PingTests));
            this.lblSelectTitle = new Label();
            this.backgroundWorker1 = new BackgroundWorker();
            this.btnExit = new Button();
            this.progressBar1 = new ProgressBar();
            this.tmrCountDown = new System.Windows.Forms.Timer(this.components);
            this.btnStartStop = new Button();
            this.lstGoogleResults = new ListView();
            this.colIP = new ColumnHeader();
            this.colBytes = new ColumnHeader();
            this.colTime = new ColumnHeader();
            this.colTTL = new ColumnHeader();
            this.lstSslproxyResults = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
            this.columnHeader4 = new ColumnHeader();
            this.lblGoogle = new Label();
            this.lblSslProxy = new Label();
            this.lblDownloadTest = new Label();
            this.progressBar2 = new ProgressBar();
            this.lblDownloadSpeed = new Label();
            this.bgdWorkerTracerts = new BackgroundWorker();
            this.lblUploadSpeed = new Label();
            this.SuspendLayout();
            // 
            // lblSelectTitle
            // 
            this.lblSelectTitle.AutoSize = true;
            this.lblSelectTitle.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblSelectTitle.Location = new Point(12, 9);
            this.lblSelectTitle.Name = "lblSelectTitle";
            this.lblSelectTitle.Size = new Size(79, 13);
            this.lblSelectTitle.TabIndex = 2;
            this.lblSelectTitle.Text = "lblSelectTitle";
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerReportsProgress = true;
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            this.backgroundWorker1.DoWork += new DoWorkEventHandler(this.backgroundWorker1_DoWork);
            // 
            // btnExit
            // 
            this.btnExit.DialogResult = DialogResult.Cancel;
            this.btnExit.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnExit.Location = new Point(707, 559);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new Size(75, 23);
            this.btnExit.TabIndex = 26;
            this.btnExit.Text = "btnExit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new EventHandler(this.btnExit_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new Point(12, 559);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new Size(689, 23);
            this.progressBar1.TabIndex = 27;
            // 
            // tmrCountDown
            // 
            this.tmrCountDown.Tick += new EventHandler(this.tmrCountDown_Tick);
            // 
            // btnStartStop
            // 
            this.btnStartStop.Font = new Font("Verdana", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnStartStop.Location = new Point(284, 506);
            this.btnStartStop.Name = "btnStartStop";
            this.btnStartStop.Size = new Size(227, 47);
            this.btnStartStop.TabIndex = 28;
            this.btnStartStop.Text = "btnStartStop";
            this.btnStartStop.UseVisualStyleBackColor = true;
            this.btnStartStop.Click += new EventHandler(this.btnStartStop_Click);
            // 
            // lstGoogleResults
            // 
            this.lstGoogleResults.Columns.AddRange(new ColumnHeader[] {
            this.colIP,
            this.colBytes,
            this.colTime,
            this.colTTL});
            this.lstGoogleResults.Enabled = false;
            this.lstGoogleResults.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lstGoogleResults.Location = new Point(12, 173);
            this.lstGoogleResults.MultiSelect = false;
            this.lstGoogleResults.Name = "lstGoogleResults";
            this.lstGoogleResults.Size = new Size(380, 327);
            this.lstGoogleResults.TabIndex = 29;
            this.lstGoogleResults.UseCompatibleStateImageBehavior = false;
            this.lstGoogleResults.View = View.Details;
            // 
            // colIP
            // 
            this.colIP.Text = "Reply from";
            this.colIP.Width = 170;
            // 
            // colBytes
            // 
            this.colBytes.Text = "Bytes";
            // 
            // colTime
            // 
            this.colTime.Text = "Time";
            // 
            // colTTL
            // 
            this.colTTL.Text = "TTL";
            // 
            // lstSslproxyResults
            // 
            this.lstSslproxyResults.Columns.AddRange(new ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4});
            this.lstSslproxyResults.Enabled = false;
            this.lstSslproxyResults.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lstSslproxyResults.Location = new Point(402, 173);
            this.lstSslproxyResults.MultiSelect = false;
            this.lstSslproxyResults.Name = "lstSslproxyResults";
            this.lstSslproxyResults.Size = new Size(380, 327);
            this.lstSslproxyResults.TabIndex = 30;
            this.lstSslproxyResults.UseCompatibleStateImageBehavior = false;
            this.lstSslproxyResults.View = View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Reply from";
            this.columnHeader1.Width = 170;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Bytes";
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Time";
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "TTL";
            // 
            // lblGoogle
            // 
            this.lblGoogle.AutoSize = true;
            this.lblGoogle.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblGoogle.Location = new Point(12, 154);
            this.lblGoogle.Name = "lblGoogle";
            this.lblGoogle.Size = new Size(60, 13);
            this.lblGoogle.TabIndex = 31;
            this.lblGoogle.Text = "lblGoogle";
            // 
            // lblSslProxy
            // 
            this.lblSslProxy.AutoSize = true;
            this.lblSslProxy.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblSslProxy.Location = new Point(399, 154);
            this.lblSslProxy.Name = "lblSslProxy";
            this.lblSslProxy.Size = new Size(70, 13);
            this.lblSslProxy.TabIndex = 32;
            this.lblSslProxy.Text = "lblSslProxy";
            // 
            // lblDownloadTest
            // 
            this.lblDownloadTest.AutoSize = true;
            this.lblDownloadTest.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblDownloadTest.Location = new Point(12, 60);
            this.lblDownloadTest.Name = "lblDownloadTest";
            this.lblDownloadTest.Size = new Size(100, 13);
            this.lblDownloadTest.TabIndex = 33;
            this.lblDownloadTest.Text = "lblDownloadTest";
            // 
            // progressBar2
            // 
            this.progressBar2.Location = new Point(12, 86);
            this.progressBar2.Name = "progressBar2";
            this.progressBar2.Size = new Size(770, 23);
            this.progressBar2.TabIndex = 34;
            // 
            // lblDownloadSpeed
            // 
            this.lblDownloadSpeed.AutoSize = true;
            this.lblDownloadSpeed.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblDownloadSpeed.Location = new Point(12, 116);
            this.lblDownloadSpeed.Name = "lblDownloadSpeed";
            this.lblDownloadSpeed.Size = new Size(112, 13);
            this.lblDownloadSpeed.TabIndex = 35;
            this.lblDownloadSpeed.Text = "lblDownloadSpeed";
            // 
            // bgdWorkerTracerts
            // 
            this.bgdWorkerTracerts.WorkerSupportsCancellation = true;
            this.bgdWorkerTracerts.DoWork += new DoWorkEventHandler(this.bgdWorkerTracerts_DoWork);
            this.bgdWorkerTracerts.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.bgdWorkerTracerts_RunWorkerCompleted);
            // 
            // lblUploadSpeed
            // 
            this.lblUploadSpeed.AutoSize = true;
            this.lblUploadSpeed.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblUploadSpeed.Location = new Point(12, 135);
            this.lblUploadSpeed.Name = "lblUploadSpeed";
            this.lblUploadSpeed.Size = new Size(95, 13);
            this.lblUploadSpeed.TabIndex = 36;
            this.lblUploadSpeed.Text = "lblUploadSpeed";
            // 
            // PingTests
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(794, 594);
            this.ControlBox = false;
            this.Controls.Add(this.lblUploadSpeed);
            this.Controls.Add(this.lblDownloadSpeed);
            this.Controls.Add(this.progressBar2);
            this.Controls.Add(this.lblDownloadTest);
            this.Controls.Add(this.lblSslProxy);
            this.Controls.Add(this.lblGoogle);
            this.Controls.Add(this.lstSslproxyResults);
            this.Controls.Add(this.lstGoogleResults);
            this.Controls.Add(this.btnStartStop);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.lblSelectTitle);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "PingTests";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Load += new EventHandler(this.Form1_Load);
            this.Shown += new EventHandler(this.Form1_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
