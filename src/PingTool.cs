/*
 * Runs a timed network check from a WinForms window. Two targets are probed side by side, either
 * by ICMP ping or by HTTP request, while a one-off download and upload speed test and a route
 * trace run in the background. Each probe worker loops every half second while _keepPinging is
 * true. It appends results, trimmed to whole seconds, to its own locked list. A consolidator
 * worker pairs the two lists by second, shows each pair as a ListView row and logs it. Start needs
 * targets that passed HostsReachableForThisTest, which also resolves the IPs that the ping and
 * trace workers use. Close writes the speeds and the trace to the log once all probe workers are
 * idle.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using ZenteNor.Classes;
using System.Net;
using ZenteNor.Properties;
using System.Net.NetworkInformation;
using System.Timers;
using System.Globalization;
using System.ComponentModel;
using System.Threading;
using System.IO;
using System.Diagnostics;
using ZenteNor.FormsCitrix;

namespace ZenteNor
{
    public partial class PingTool : Form
    {
        #region private Members

        /// <summary>
        /// Path of the ping log; every WritePingResult call in this form writes there. It is set in
        /// Load.
        /// </summary>
        private string _logFileLocation;
        /// <summary>
        /// Addresses filled by HostsReachableForThisTest in ICMP mode. The ping workers receive
        /// them as arguments on Start, and the trace worker reads them directly.
        /// </summary>
        private IPAddress _remoteIp;
        private IPAddress _quadenexIp;
        /// <summary>
        /// Host names for ICMP mode, kept apart from the text boxes so a mode switch can put them
        /// back. Only Load and a committed btnChangeTargets_Click set them.
        /// </summary>
        private string _remotePingTarget;
        private string _quadenexPingTarget;

        /// <summary>
        /// One WebClient for the download test. Its progress and completed events are wired in
        /// Load, and Stop cancels it when it is busy.
        /// </summary>
        private readonly WebClient _downloadClient = new WebClient();
        private DateTime _downloadStartTime;
        /// <summary>
        /// Byte count at the last rate sample of the download progress handler. A value of 0 means
        /// no sample yet, so the next event only records a baseline.
        /// </summary>
        private long _lastBytes = 0;
        /// <summary>
        /// Times the whole download for the final average speed. It is reset and started just
        /// before DownloadFileAsync.
        /// </summary>
        private readonly Stopwatch _downloadStopwatch = new Stopwatch();
        /// <summary>
        /// Latest download speed text in kB/s. The progress handler writes it and the final average
        /// replaces it; both speed strings are logged on Close.
        /// </summary>
        private string _downloadSpeed;
        private string _uploadSpeed;

        /// <summary>
        /// Running time in seconds from configuration, read on each Start; _countDown counts down
        /// from it once per timer tick.
        /// </summary>
        private double _countDownStarter;
        private double _countDown;
        /// <summary>
        /// Total size reported by the latest download progress event. The final speed divides this
        /// value, not a count of the bytes actually received.
        /// </summary>
        private int _totalDownloadBytes;
        private string _speedtestFileLocation;

        /// <summary>
        /// HTTP targets. Uri comes from configuration or the text boxes; CheckHttpRequest sets
        /// ProxyRequired and DoRequest reads it.
        /// </summary>
        private readonly QuadenexHttpRequest _remoteHttpTarget = new QuadenexHttpRequest();
        private readonly QuadenexHttpRequest _quadenexHttpTarget = new QuadenexHttpRequest();

        /// <summary>
        /// A UI-thread timer, so its Tick can touch controls directly. The first tick comes after
        /// 100 ms, then the handler switches it to one second.
        /// </summary>
        private readonly System.Windows.Forms.Timer _tmrCountDown = new System.Windows.Forms.Timer { Interval = 100, Enabled = false };
        /// <summary>
        /// Stop flag shared by all four probe loops, each on its own thread. Setting it to false is
        /// what ends them.
        /// </summary>
        private bool _keepPinging = true;
        /// <summary>
        /// Trace text built up by DoTracert on the trace worker thread and written to the log on
        /// Close.
        /// </summary>
        private string _tracertResult = "";

        /// <summary>
        /// Results waiting to be paired. Probe workers add to it and the consolidator removes from
        /// it, each under a lock on the list itself.
        /// </summary>
        private List<QuadenexRequestResult> _remoteRequestsResults = new List<QuadenexRequestResult>();

        private List<QuadenexRequestResult> _quadenexRequestsResults = new List<QuadenexRequestResult>();


        #endregion
		
		#region BackgroundWorkers

        /// <summary>
        /// The IsBusy state of the four probe workers is what Start/Stop, Close and the
        /// consolidator use to tell whether a test is running.
        /// </summary>
        private readonly BackgroundWorker _bgdRemotePing = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
        private readonly BackgroundWorker _bgdQuadenexPing = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
        private readonly BackgroundWorker _bgdTracert = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
        /// <summary>
        /// Runs while any probe worker is busy, draining both result lists into the ListView.
        /// </summary>
        private readonly BackgroundWorker _bgdPingtoolConsolidator = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
        
        /// <summary>
        /// Runs the upload test off the UI thread; the download completion handler starts it.
        /// </summary>
        private readonly BackgroundWorker _bgdWorkerUpload = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };

        private readonly BackgroundWorker _bgdQuadenexHttpPing = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
        private readonly BackgroundWorker _bgdRemoteHttpPing = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };

        #endregion

        public PingTool()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills texts from resources, loads both target pairs from configuration, checks the
        /// default ICMP targets and wires the event handlers. The check only resolves names, so it
        /// needs none of the handlers wired below it.
        /// </summary>
        private void PingTool_Load(object sender, EventArgs e)
        {
            GeneralFunctions.WriteToLogFile(string.Format(">Loaded form {0}", Name), true);

            btnExit.Text = Resources.Close;
            btnStartStop.Text = Resources.PingTestsFormStartTests;
            lblDownloadSpeed.Text = Resources.PingTestsFormDownloadSpeedTest;
            lblUploadSpeed.Text = Resources.PingTestsFormUploadSpeedTest;
            btnChangeTargets.Text = Resources.PingTestsFormChangeTargetHostnames;

            // ReSharper disable UnusedVariable
            var downloadStarttijd = (DateTime.Now.ToString("yyyyMMdd-hhmmss.fff"));
            // ReSharper restore UnusedVariable
            _logFileLocation = GeneralFunctions.FilenamePingTest;

            // The configuration holds the two ping hosts separated by ';'. For "hostA;hostB",
            // index 0 goes to the remote box. Fewer than two entries throw
            // IndexOutOfRangeException here.
            var urlsToping = ConfigurationHelper.GetConfigValue("PingTestsURLsToTest").Split(';');
            txtRemoteHost.Text = urlsToping[0];
            txtQuadenexHost.Text = urlsToping[1];
            _remotePingTarget = txtRemoteHost.Text;
            _quadenexPingTarget = txtQuadenexHost.Text;

            // Same layout for the HTTP targets. Each entry must parse as an absolute URI, or the
            // Uri constructor throws UriFormatException before the form finishes loading.
            var httpUrls = ConfigurationHelper.GetConfigValue("HttpPingTestsUrls").Split(';');
            _remoteHttpTarget.Uri = new Uri(httpUrls[0]);
            _quadenexHttpTarget.Uri = new Uri(httpUrls[1]);
            

            // The designer checks radPing, so this first check resolves host names. On failure
            // Start stays disabled until the targets are changed to ones that resolve.
            if (!HostsReachableForThisTest())
            {
                // The resource text is used as a format string with the ping log file name as {0}.
                // It goes to the general log, the ping log and a message box.
                string CannotContinue = Resources.PingTestsFormCannotResolveDNS;

                GeneralFunctions.WriteToLogFile(string.Format(CannotContinue, GeneralFunctions.FilenamePingTest), true);
                GeneralFunctions.WritePingResult(string.Format(CannotContinue, GeneralFunctions.FilenamePingTest), _logFileLocation);
                MessageBox.Show(string.Format(CannotContinue, GeneralFunctions.FilenamePingTest));
            }
            else
            {
                btnStartStop.Enabled = true;
            }

            // The ICMP workers get progress and completed handlers; the HTTP and trace workers get
            // only DoWork.
            _bgdRemotePing.RunWorkerCompleted += _bgdRemotePingRunWorkerCompleted;
            _bgdRemotePing.DoWork += _bgdRemotePingDoWork;
            _bgdRemotePing.ProgressChanged += _bgdRemotePingProgressChanged;


            _bgdQuadenexPing.RunWorkerCompleted += _bgdQuadenexPingRunWorkerCompleted;
            _bgdQuadenexPing.DoWork += _bgdQuadenexPingDoWork;
            _bgdQuadenexPing.ProgressChanged += _bgdQuadenexPingProgressChanged;

            // The completed handler restarts the consolidator when probe workers are busy again.
            _bgdPingtoolConsolidator.DoWork += _bgdPingtoolConsolidatorDoWork;
            _bgdPingtoolConsolidator.RunWorkerCompleted += _bgdPingtoolConsolidatorRunWorkerCompleted;

            _tmrCountDown.Tick += _tmrCountDown_Tick;

            _bgdQuadenexHttpPing.DoWork += _bgdQuadenexHttpPing_DoWork;
            _bgdRemoteHttpPing.DoWork += _bgdRemoteHttpPing_DoWork;

            _bgdTracert.DoWork += _bgdTracert_DoWork;

            _downloadClient.DownloadProgressChanged += _downloadClient_DownloadProgressChanged;
            _downloadClient.DownloadFileCompleted += _downloadClient_DownloadFileCompleted;
            _bgdWorkerUpload.DoWork += _bgdWorkerUpload_DoWork;
        }

        /// <summary>
        /// Remote HTTP probe loop: one request, store the result, wait 500 ms, until _keepPinging
        /// is false. A request can take up to the 10 s timeout, so one round can span many seconds,
        /// and those seconds then show '-' for this target.
        /// </summary>
        void _bgdRemoteHttpPing_DoWork(object sender, DoWorkEventArgs e)
        {
            var quadenexRequest = e.Argument as QuadenexHttpRequest;
            while (_keepPinging)
            {
                var result = DoRequest(quadenexRequest);
                AddPingResult(result, _remoteRequestsResults);
                Thread.Sleep(500);
            }
        }
        /// <summary>
        /// Same loop for the other HTTP target, filling _quadenexRequestsResults.
        /// </summary>
        void _bgdQuadenexHttpPing_DoWork(object sender, DoWorkEventArgs e)
        {
            var quadenexRequest = e.Argument as QuadenexHttpRequest;
            while (_keepPinging)
            {
                var result = DoRequest(quadenexRequest);
                AddPingResult(result, _quadenexRequestsResults);
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Sends one request and turns its outcome into a result. Message holds the numeric and
        /// named status, e.g. "200:OK" or "404:NotFound". ResponseTime is the stopwatch time in ms,
        /// failures included.
        /// </summary>
        private QuadenexRequestResult DoRequest(QuadenexHttpRequest quadenexRequest)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            HttpWebRequest request;
            HttpStatusCode statusCode;
            
            request = (HttpWebRequest)WebRequest.Create(quadenexRequest.Uri);            
            request.Timeout = 10000;
            request.AllowAutoRedirect = true; //Default is True
            // CheckHttpRequest sets this when the target only answered through the default proxy.
            // The proxy then carries the current user's default credentials.
            if (quadenexRequest.ProxyRequired)
            {
                IWebProxy proxy = WebRequest.DefaultWebProxy;
                proxy.Credentials = CredentialCache.DefaultCredentials;
                request.Proxy = proxy;
            }

            
            // HttpWebRequest throws WebException for error statuses such as 404, so in that case
            // the status is read from ex.Response. A failure with no response at all, or any other
            // exception, is reported as 500 InternalServerError. A 500 in the table may therefore
            // mean the server never answered.
            try
            {             
                
                var response = (HttpWebResponse)request.GetResponse();
                statusCode = response.StatusCode;
                // Closing the response releases the connection for the next round's request to the
                // same host.
                response.Close();
            }
            catch (WebException ex)
            {
                if (ex.Response == null) //Exceptions other than protocol errors, Status should be set to ProtocolError if an error response is received from the remote resource 
                {                    
                    GeneralFunctions.WritePingResult(string.Format("Error during request: Webexception: exception.Response == null, RemoteURL={0}, Error Message={1}, Error={2}", quadenexRequest.Uri, ex.Message, ex), _logFileLocation);
                    statusCode = HttpStatusCode.InternalServerError;
                }
                else
                {
                    var response = (HttpWebResponse)ex.Response;
                    GeneralFunctions.WritePingResult(string.Format("Error during request: WebException: RemoteURL={0}, Error Message={1}, Error={2}, StatusCode={3}:{4}", quadenexRequest.Uri, ex.Message, ex, (int)response.StatusCode, response.StatusCode), _logFileLocation);
                    statusCode = response.StatusCode;
                    response.Close();
                }
            }
            catch (Exception ex)
            {
                GeneralFunctions.WritePingResult(string.Format("Error during request: General Exception: RemoteURL={0}, Error Message={1}, Error={2}", quadenexRequest.Uri, ex.Message, ex), _logFileLocation);
                statusCode = HttpStatusCode.InternalServerError;
            }

            stopwatch.Stop();
            // The timestamp is taken after the request ends and trimmed to the second, so it can
            // be paired with the other target's result for the same second.
            return new QuadenexRequestResult
                       {
                           RemoteAddress = quadenexRequest.Uri.ToString(),
                           PingDateTime =  TrimMilliseconds(DateTime.Now),
                           ResponseTime = stopwatch.ElapsedMilliseconds,
                           Message = string.Format("{0}:{1}", (int)statusCode, statusCode)
                       };
        }

        /// <summary>
        /// Runs one request to the second HTTP target on the calling thread and shows the status
        /// and time in a message box.
        /// </summary>
        private void Testje()
        {
            var result = DoRequest(_quadenexHttpTarget);
            MessageBox.Show(string.Format("{0}: Response={1} / Time={2}", _quadenexHttpTarget.Uri, result.Message, result.ResponseTime));
        }

        void _bgdPingtoolConsolidatorRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A Start that came while this worker was ending left it to go on with the new workers.
            if (_bgdQuadenexPing.IsBusy || _bgdRemotePing.IsBusy || _bgdRemoteHttpPing.IsBusy || _bgdQuadenexHttpPing.IsBusy)
            {
                _bgdPingtoolConsolidator.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Runs on the UI thread. Example with a 60 s running time: the first tick shows 00:01:00,
        /// sets _countDown to 59 and sets the bar to truncate(100 - 59/60*100) = truncate(1.67) =
        /// 1. The sixtieth tick brings _countDown to 0 and the bar to 100.
        /// </summary>
        void _tmrCountDown_Tick(object sender, EventArgs e)
        {
            // Only the first tick comes after 100 ms, so the label appears at once; every later
            // tick is one second apart.
            _tmrCountDown.Interval = 1000;
            var countdownTimeSpan = TimeSpan.FromSeconds(_countDown);
            lblPingTimeRemaining.Text = string.Format("Time Remaining: {0}", countdownTimeSpan);
            _countDown -= 1;
            var percentageVal = 100 - (_countDown / _countDownStarter) * 100;
            progressBar1.Value = int.Parse(Math.Truncate(percentageVal).ToString(CultureInfo.InvariantCulture));

            // When time runs out, the timer stops for the rest of this run. Answering Yes keeps
            // the probes going with no countdown until Stop. Any other answer clears _keepPinging
            // so the probe loops end, and disables Start.
            if (_countDown <= 0)
            {
                _tmrCountDown.Stop();
                _tmrCountDown.Enabled = false;
                lblPingTimeRemaining.Visible = false;

                if (MessageBox.Show("Do you want to continue?", "Continue?", MessageBoxButtons.YesNo) !=
                    DialogResult.Yes)
                {
                    _keepPinging = false;
                    btnStartStop.Text = Resources.PingTestsFormTestsFinished;
                    btnStartStop.Enabled = false;
                }
            }

        }

        /// <summary>
        /// Builds a new DateTime with milliseconds set to 0, dropping sub-millisecond ticks too,
        /// and keeps the Kind. All result timestamps pass through here so results are compared per
        /// whole second.
        /// </summary>
        private DateTime TrimMilliseconds(DateTime dt)
        {
            return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second, 0, dt.Kind);
        }

        /// <summary>
        /// Pairs results from both lists by second, one row per round, while any probe worker is
        /// busy. It only takes results strictly before the current whole second. The second still
        /// in progress, in which the other target's result may yet arrive, is left for a later
        /// round.
        /// </summary>
        void _bgdPingtoolConsolidatorDoWork(object sender, DoWorkEventArgs e)
        {
            while (_bgdQuadenexPing.IsBusy || _bgdRemotePing.IsBusy || _bgdRemoteHttpPing.IsBusy || _bgdQuadenexHttpPing.IsBusy)
            {
                var currentTime = DateTime.Now;
                var difDate = currentTime;
                difDate = TrimMilliseconds(difDate);

                var quadenexResults = new List<QuadenexRequestResult>();
                var remoteResults =new List<QuadenexRequestResult>();


                // Copies are taken under the lock so the sorting and searching below cannot race
                // with workers adding. The shared lists are touched again only to remove the
                // paired items.
                lock (_quadenexRequestsResults) quadenexResults.AddRange(_quadenexRequestsResults.FindAll(r => (r.PingDateTime < difDate)));
		        lock (_remoteRequestsResults) remoteResults.AddRange(_remoteRequestsResults.FindAll(r =>r.PingDateTime <difDate));

                quadenexResults.Sort((a, b) => a.PingDateTime.CompareTo(b.PingDateTime));
		        remoteResults.Sort((a, b) => a.PingDateTime.CompareTo(b.PingDateTime));

                // Nothing older than the current second yet: wait 250 ms and look again.
                if (quadenexResults.Count == 0 && remoteResults.Count == 0)
                {
                    Thread.Sleep(250);
                }
                else
                {
		            // Both copies are sorted ascending, so the oldest timestamp is the smaller of
		            // the two heads. Example: remote holds 10:00:01 and 10:00:02, the other list
		            // only 10:00:02. This round writes a 10:00:01 row with remote data and '-' for
		            // the other target; the next round pairs the two 10:00:02 results.
		            DateTime oldestTimeStamp;
            		            
		            if (remoteResults.Count == 0)
		            	oldestTimeStamp = quadenexResults.ToArray()[0].PingDateTime;
            		
		            else if (quadenexResults.Count == 0)
		            	oldestTimeStamp = remoteResults.ToArray()[0].PingDateTime;
            		
		            else
		            	oldestTimeStamp = quadenexResults.ToArray()[0].PingDateTime < remoteResults.ToArray()[0].PingDateTime ?
		            														quadenexResults.ToArray()[0].PingDateTime :
		            														remoteResults.ToArray()[0].PingDateTime;
            		
		            // AddPingResult keeps at most one result per address and second. So for a
		            // fixed address this finds the only one, or null when that target had no
		            // result in that second.
		            var quadenexResult = quadenexResults.Find(r => r.PingDateTime == oldestTimeStamp);
		            var remoteResult = remoteResults.Find(r => r.PingDateTime == oldestTimeStamp);
            		
		            // The row matches the five columns: time, remote address or status, remote
		            // time, other address or status, other time. HTTP mode shows the status
		            // Message, ICMP mode the reply address. A failed ping's status text therefore
		            // shows only as a -9999 time.
		            var pingResultString = new string[5];
		            if (remoteResult != null)
		            {
                        pingResultString[0] = oldestTimeStamp.ToString(CultureInfo.InvariantCulture);
                        pingResultString[1] = radPing.Checked ? remoteResult.RemoteAddress : remoteResult.Message;
		                pingResultString[2] = remoteResult.ResponseTime.ToString(CultureInfo.InvariantCulture);
                        // Removing the consumed item lets the next round move on. Unpaired items
                        // stay until they become the oldest.
                        lock (_remoteRequestsResults) _remoteRequestsResults.Remove(remoteResult);
		            }
		            else
		            {
		                pingResultString[0] = oldestTimeStamp.ToString(CultureInfo.InvariantCulture);
                        pingResultString[1] = "-";
                        pingResultString[2] = "-";
		            }
            		
		            if (quadenexResult != null)
		            {
                        pingResultString[3] = radPing.Checked? quadenexResult.RemoteAddress : quadenexResult.Message;
                        pingResultString[4] = quadenexResult.ResponseTime.ToString(CultureInfo.InvariantCulture);
		                lock (_quadenexRequestsResults) _quadenexRequestsResults.Remove(quadenexResult);
		            }
		            else
		            {
                        pingResultString[3] = "-";
                        pingResultString[4] = "-";
		            }
            		
		            // Each round emits one row and then sleeps 250 ms. Up to four rows a second
		            // can drain, against at most one result per target per second.
		            AddPingResultToListView(lstPingResults, pingResultString);
            		
		            // The same row goes to the ping log as a ';'-separated line.
		            GeneralFunctions.WritePingResult(string.Format("{0}", string.Join(";", pingResultString)),_logFileLocation);
		            Thread.Sleep(250);
                }

            }
            
        }

        /// <summary>
        /// Marshals the add onto the UI thread, since the consolidator calls this from its worker
        /// thread. BeginInvoke does not wait, so the worker goes on at once; the new row is
        /// scrolled into view.
        /// </summary>
        private void AddPingResultToListView(ListView lstview, string[] arrResult)
        {
            BeginInvoke(new MethodInvoker(() =>
                            {

                                lstview.Items.Add(new ListViewItem(arrResult));
                                lstview.Items[lstview.Items.Count - 1].EnsureVisible();
                            }));
        }

        /// <summary>
        /// One button both starts and stops. The branch depends on whether any probe worker is
        /// busy, not on the button text.
        /// </summary>
        private void btnStartStop_Click(object sender, EventArgs e)
        {
            if (_bgdRemotePing.IsBusy || _bgdQuadenexPing.IsBusy || _bgdQuadenexHttpPing.IsBusy || _bgdRemoteHttpPing.IsBusy)
            {
                // CancelAsync only sets CancellationPending. The probe loops end through
                // _keepPinging below, after finishing their current probe. IsBusy can therefore
                // stay true for up to one probe timeout after Stop.
                _bgdRemotePing.CancelAsync();
                _bgdQuadenexPing.CancelAsync();
                _bgdQuadenexHttpPing.CancelAsync();
                _bgdRemoteHttpPing.CancelAsync();
                _bgdPingtoolConsolidator.CancelAsync();
                _keepPinging = false;

                _tmrCountDown.Stop();
                _tmrCountDown.Enabled = false;

                if (_bgdWorkerUpload.IsBusy)
                {
                    _bgdWorkerUpload.CancelAsync();
                }

                // Cancelling a running download makes its completed handler return early on
                // e.Cancelled, so no upload follows.
                if (_downloadClient.IsBusy)
                {
                    _downloadClient.CancelAsync();
                }

                btnStartStop.Text = Resources.PingTestsFormStartTests;
                lblPingTimeRemaining.Visible = false;
                btnChangeTargets.Enabled = true;
                radHttpPing.Enabled = true;
                radPing.Enabled = true;
            }
            else
            {
                // Start threads = pings
                lock (_quadenexRequestsResults) _quadenexRequestsResults.Clear();
                // Results left from the last run are dropped before the workers start, so rows
                // from two runs never mix in the pairing.
                lock (_remoteRequestsResults) _remoteRequestsResults.Clear();
                lstPingResults.Items.Clear();
                
                // Running time in seconds. A non-numeric config value throws FormatException here,
                // before any worker has been started.
                _countDownStarter = int.Parse(ConfigurationHelper.GetConfigValue("PingTestsRecommendedRunningTime"));
                _countDown = _countDownStarter;
                btnChangeTargets.Enabled = false;
                _keepPinging = true;
                radHttpPing.Enabled = false;
                radPing.Enabled = false;
                btnStartStop.Text = Resources.PingTestsFormStopTests;
                lblPingTimeRemaining.Visible = true;

                GeneralFunctions.WritePingResult("Starting Tests...\r\nStarting download test...", _logFileLocation);

                // The download starts asynchronously and returns at once. Its completion starts
                // the upload, so both speed tests run alongside the probes.
                Start10MbDownloadTest();

                // The targets are those fixed by the last successful reachability check for the
                // current mode.
                if (radPing.Checked)
                {
                    _bgdRemotePing.RunWorkerAsync(_remoteIp);
                    _bgdQuadenexPing.RunWorkerAsync(_quadenexIp);
                }
                else
                {
                    _bgdQuadenexHttpPing.RunWorkerAsync(_quadenexHttpTarget);
                    _bgdRemoteHttpPing.RunWorkerAsync(_remoteHttpTarget);
                }

                // Started after the ping workers because RunWorkerAsync marks them busy at once,
                // so the IsBusy loop does not end on its first check. The consolidator stops by
                // itself once all four ping workers are idle; one that has not ended yet goes on
                // with the new workers, or is started again when it ends.
                if (!_bgdPingtoolConsolidator.IsBusy)
                {
                    // A consolidator that is still ending is not started twice; its completed
                    // handler restarts it instead.
                    _bgdPingtoolConsolidator.RunWorkerAsync();
                }

                _tmrCountDown.Enabled = true;
                _tmrCountDown.Start();

                // Only one trace runs at a time. Every trace appends to the same _tracertResult
                // text, across runs too.
                if (!_bgdTracert.IsBusy)
                {
                    _bgdTracert.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// ICMP probe loop for the remote IP. Each round pings with a 5 s timeout, stores the
        /// result and waits 500 ms. A null from DoPing is skipped, leaving '-' for that second.
        /// </summary>
        void _bgdRemotePingDoWork(object sender, DoWorkEventArgs e)
        {
            var remoteAddress = e.Argument as IPAddress;

            while (_keepPinging)
            {
                var result = DoPing(remoteAddress);
                AddPingResult(result, _remoteRequestsResults);

                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Same loop for the other IP, filling _quadenexRequestsResults.
        /// </summary>
        void _bgdQuadenexPingDoWork(object sender, DoWorkEventArgs e)
        {
            var remoteAddress = e.Argument as IPAddress;

            while (_keepPinging)
            {
                var result = DoPing(remoteAddress);
                AddPingResult(result, _quadenexRequestsResults);
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Adds a result under a lock on the target list, unless one with the same address and
        /// whole-second timestamp is already there. Example: pings finishing at 10:00:04.1 and
        /// 10:00:04.7 both get 10:00:04, so the second is dropped. This keeps one result per second
        /// per target.
        /// </summary>
        private void AddPingResult(QuadenexRequestResult result, List<QuadenexRequestResult> results)
        {
            if (result == null)
                return;

            lock (results)
            if (results.Find(p => Equals(p.RemoteAddress, result.RemoteAddress) && (p.PingDateTime == result.PingDateTime)) == null)
            {
                results.Add(result);
            }
        }

        void _bgdRemotePingProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            var pingResult = e.UserState;
        }

        void _bgdQuadenexPingProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            var pingResult = e.UserState;

        }

        void _bgdQuadenexPingRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

        }

        void _bgdRemotePingRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Returns the first address DNS gives for the name, which may be IPv4 or IPv6. After a
        /// logged SocketException it returns null; other exception types are not caught here.
        /// </summary>
        private IPAddress ResolveNameToIp(string name)
        {
            IPAddress ipTarget = null;
            try
            {
                GeneralFunctions.WritePingResult(string.Format("Trying to resolve the DNS Name \"{0}\"", name), _logFileLocation);
                ipTarget = Dns.GetHostEntry(name).AddressList[0];
                GeneralFunctions.WritePingResult(string.Format("DNS Name \"{0}\" = {1}", name, ipTarget), _logFileLocation);
            }
            catch (System.Net.Sockets.SocketException socketException)
            {
                GeneralFunctions.WritePingResult(string.Format("ERROR Resolving DNS name to IP: {0}", socketException), _logFileLocation);
            }
            return ipTarget;
        }

        /// <summary>
        /// Starts the asynchronous download of the configured speed-test file into the program
        /// folder as 10MB.dat. Errors thrown while starting, such as a malformed URL, are caught
        /// and shown in the label. Errors during the transfer arrive in the completed handler
        /// instead.
        /// </summary>
        private void Start10MbDownloadTest()
        {
            try
            {
                _speedtestFileLocation = ConfigurationHelper.GetConfigValue("PingTestsDownloadSpeedFileLocation");
                // Adds a trailing backslash when StartupPath lacks one, so the file name can
                // simply be appended.
                var startupPath = Application.StartupPath.Substring(Application.StartupPath.Length - 1) != "\\" ?
                                    Application.StartupPath + "\\" : Application.StartupPath;

                var downloadedFileLocation = startupPath + "10MB.dat";

                // CheckHttpRequest switches ProxyUsed on. The proxy is then the system default
                // with the user's default credentials.
                if (ConfigurationHelper.ProxyUsed)
                {
                    IWebProxy proxy = WebRequest.DefaultWebProxy;
                    proxy.Credentials = CredentialCache.DefaultCredentials;
                    _downloadClient.Proxy = proxy;
                }

                _downloadStartTime = DateTime.Now;
                _downloadStopwatch.Reset();
                _downloadStopwatch.Start();
                _downloadClient.DownloadFileAsync(new Uri(_speedtestFileLocation), downloadedFileLocation);
                barDownload.Visible = true;
                lblDownloadSpeed.Visible = true;
            }
            catch (Exception ex)
            {
                BeginInvoke(new MethodInvoker(() =>
                {
                    // ReSharper disable RedundantStringFormatCall
                    lblDownloadSpeed.Text = string.Format(Resources.PingTestsFormErrorDownloadTest);
                    // ReSharper restore RedundantStringFormatCall
                    lblDownloadSpeed.Visible = true;
                }));

                GeneralFunctions.WriteToLogFile(string.Format("Error during download test: {0}",ex), true);
            }
        }

        /// <summary>
        /// Raised when the download ends by success, error or cancel. A cancel comes from Stop and
        /// ends here, with no message and no upload.
        /// </summary>
        void _downloadClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Cancelled)
                return;

            if (e.Error != null)
            {

                BeginInvoke(new MethodInvoker(() =>
                {

                    lblDownloadSpeed.Text = Resources.DownloadingFailed;

                }));

                GeneralFunctions.WriteToLogFile(string.Format("ERROR Downloading File: {0}\r\nError-message={1}",_speedtestFileLocation, e.Error), true);
                MessageBox.Show(string.Format(Resources.ErrorDownloadingFile, _speedtestFileLocation, GeneralFunctions.Filename));
            }
            else
            {
                _downloadStopwatch.Stop();

                var timeElapsed = _downloadStopwatch.ElapsedMilliseconds;

                // Integer kB/s over whole seconds, at least one. Example: 10,485,760 bytes in
                // 4,300 ms gives 10,240 kB / max(4, 1) = 2,560. In 800 ms it gives 10,240 / 1 =
                // 10,240, since 0 seconds is clamped to 1.
                var downloadSpeed = _totalDownloadBytes / 1024 / Math.Max(timeElapsed / 1000, 1);
                _downloadSpeed = string.Format("{0}", downloadSpeed);

                BeginInvoke(new MethodInvoker(() =>
                {

                    lblDownloadSpeed.Text = string.Format(Resources.DownloadingCompleted, _downloadSpeed);

                }));

                GeneralFunctions.WriteToLogFile(string.Format(Resources.DownloadingCompleted, _downloadSpeed), true);

                // The upload starts only after a successful download, so an error or cancel means
                // no upload test in this run.
                if (!_bgdWorkerUpload.IsBusy)
                {
                    _bgdWorkerUpload.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// Runs on a worker thread, so the label is shown through BeginInvoke before the blocking
        /// upload starts.
        /// </summary>
        void _bgdWorkerUpload_DoWork(object sender, DoWorkEventArgs e)
        {
            BeginInvoke(new MethodInvoker(() =>
            {
                lblUploadSpeed.Visible = true;
            }));

            Start1MbUpLoadTest();
        }

        /// <summary>
        /// Writes a 2 MB file of zeros next to the program, reads it back and sends the bytes
        /// through a web service call, timing the call. Success is judged only by the service
        /// returning "OK". Any other reply or exception sets the error text on the label and logs
        /// it.
        /// </summary>
        private void Start1MbUpLoadTest()
        {
            try
            {
                var startupPath = Application.StartupPath.Substring(Application.StartupPath.Length - 1) != "\\" ?
                                    Application.StartupPath + "\\" : Application.StartupPath;
                // Appending the int 2 to the path builds the file name "2MB-file.dat".
                startupPath = startupPath + 2 + "MB-file.dat";

                // First: create a 2 MB file filled with zeros
                using (var fs = new FileStream(startupPath, FileMode.Create, FileAccess.Write, FileShare.None))
                    fs.SetLength(1048576 * 2);

                // GeneralFunctions reads the payload back from the file just written.
                var byteArray = GeneralFunctions.ReturnByteDateFromFile(startupPath);

                // The service URL and credentials are read from configuration and passed through
                // GeneralFunctions.Decrypt before use.
                var upload = new QUADENEXDiagUploadLogFile.Service1
                                 {
                                     Url = GeneralFunctions.Decrypt(ConfigurationHelper.GetConfigValue("UploadServiceURL")),
                                     Credentials = new NetworkCredential(GeneralFunctions.Decrypt(ConfigurationHelper.GetConfigValue("UploadServiceU")), GeneralFunctions.Decrypt(ConfigurationHelper.GetConfigValue("UploadServiceP")))
                                 };
                                 if (ConfigurationHelper.ProxyUsed)
                                 {
                                     IWebProxy proxy = WebRequest.DefaultWebProxy;
                                     proxy.Credentials = CredentialCache.DefaultCredentials;
                                     upload.Proxy = proxy;
                                 }
                var uploadspeedStopwatch = new Stopwatch();
                uploadspeedStopwatch.Reset();
                uploadspeedStopwatch.Start();
                var resultString = upload.UploadSpeedTest(byteArray);

                if (resultString == "OK")
                {
                    uploadspeedStopwatch.Stop();
                    var timeElapsed = uploadspeedStopwatch.ElapsedMilliseconds;
                    // Integer kB/s over whole seconds, at least one. Example: 2,048 kB in 5,600 ms
                    // gives 2048 / 5 = 409; anything under 2,000 ms gives 2,048.
                    long uploadSpeed = 2048L / Math.Max(timeElapsed / 1000, 1);
                    _uploadSpeed = uploadSpeed.ToString(CultureInfo.InvariantCulture);

                    // uploadSpeed is formatted into the resource text; the lambda below captures
                    // it for the UI thread.
                    GeneralFunctions.WriteToLogFile(string.Format(Resources.UploadSpeedTestCompleted, uploadSpeed), true);

                    BeginInvoke(new MethodInvoker(() =>
                    {
                        lblUploadSpeed.Text = string.Format(Resources.UploadSpeedTestCompleted, uploadSpeed);
                        lblUploadSpeed.Visible = true;

                    }));
                }
                else
                {

                    BeginInvoke(new MethodInvoker(() =>
                    {
                        // ReSharper disable RedundantStringFormatCall
                        lblUploadSpeed.Text = string.Format(Resources.PingTestsFormErrorUploadTest);
                        // ReSharper restore RedundantStringFormatCall

                        lblUploadSpeed.Visible = true;
                    }));

                    
                    GeneralFunctions.WriteToLogFile(string.Format("Error during upload test: {0}", resultString), true);
                }
            }
            catch (Exception ex)
            {
                BeginInvoke(new MethodInvoker(() =>
                                                  {
                 // ReSharper disable RedundantStringFormatCall
                 lblUploadSpeed.Text = string.Format(Resources.PingTestsFormErrorUploadTest);
                 // ReSharper restore RedundantStringFormatCall
                                                      lblUploadSpeed.Visible = true;

                 }));
                
                GeneralFunctions.WriteToLogFile(string.Format("Exception Error during upload test: {0}", ex), true);
            }
        }


        /// <summary>
        /// Its body runs on the UI thread through BeginInvoke, so labels and the bar can be set
        /// there, and _lastBytes is only touched there.
        /// </summary>
        private void _downloadClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            BeginInvoke(new MethodInvoker(() =>
            {
                // The counts become doubles so the percentage is computed in floating point. For
                // example, 5,242,880 of 10,485,760 bytes gives 50.
                var bytesIn = double.Parse(e.BytesReceived.ToString(CultureInfo.InvariantCulture));
                var totalSize = double.Parse(e.TotalBytesToReceive.ToString(CultureInfo.InvariantCulture));
                // The total is kept for the final average in the completed handler.
                _totalDownloadBytes = int.Parse(totalSize.ToString(CultureInfo.InvariantCulture));
                var percentageComplete = (bytesIn / totalSize) * 100;

                // A server that sends no content length gives a total of -1, and no percentage.
                if (totalSize > 0)
                    barDownload.Value = int.Parse(Math.Truncate(percentageComplete).ToString(CultureInfo.InvariantCulture));

                try
                {
                    // The first event sets a baseline. Later events divide the bytes since the
                    // baseline by deltaTime.Seconds, the whole-seconds part of the span. Under one
                    // second that part is 0: the long division throws DivideByZeroException, which
                    // the empty catch swallows. The baseline then stays and the window grows until
                    // it spans a full second. Example: 1,048,576 bytes over 2.3 s gives 524,288
                    // B/s, shown as 512 kB/s.
                    if (_lastBytes == 0)
                    {
                        _downloadStartTime = DateTime.Now;
                        _lastBytes = e.BytesReceived;
                    }
                    else
                    {
                        var timeSinceLastDownload = DateTime.Now;
                        var deltaTime = timeSinceLastDownload - _downloadStartTime;
                        var bps = (e.BytesReceived - _lastBytes) / deltaTime.Seconds;
                        lblDownloadSpeed.Text = string.Format(Resources.DownloadingAt, bps / 1024);
                        _downloadSpeed = string.Format("{0}", bps / 1024);
                        _lastBytes = e.BytesReceived;
                        _downloadStartTime = timeSinceLastDownload;
                    }

                }
                catch (Exception)
                {

                }
            }));
        }


        /// <summary>
        /// Sends one 32-byte ICMP echo with a 5 s timeout, TTL 125 and don't-fragment set. Success
        /// records the replying address and the round-trip ms. A timeout records the target and -1;
        /// any other status records the target, -9999 and a message. A null reply or any exception
        /// is logged and gives null, which AddPingResult skips.
        /// </summary>
        private QuadenexRequestResult DoPing(IPAddress remoteAddress)
        {
            var pingOptions = new PingOptions(125, true);
            var bytes = new byte[32];
            var pingResult = new QuadenexRequestResult();

            // The Ping is disposed after each call; every round makes a new one.
            using (var pingSender = new Ping())
            try
            {
                var pingReply = pingSender.Send(remoteAddress, 5000, bytes, pingOptions);

                if (pingReply == null)
                {
                    GeneralFunctions.WritePingResult("Connection failed for an unknown reason...;", _logFileLocation);
                    return null;
                }

                switch (pingReply.Status)
                {
                    case IPStatus.Success:
                        pingResult.RemoteAddress = pingReply.Address.ToString();
                        pingResult.ResponseTime = pingReply.RoundtripTime;
                        pingResult.PingDateTime = DateTime.Now;
                        pingResult.PingDateTime = TrimMilliseconds(pingResult.PingDateTime);
                        break;

                    case IPStatus.TimedOut:
                        pingResult.RemoteAddress = remoteAddress.ToString();
                        pingResult.PingDateTime = DateTime.Now;
                        pingResult.PingDateTime = TrimMilliseconds(pingResult.PingDateTime);
                        pingResult.ResponseTime = -1;
                        break;
                    default:
                        pingResult.RemoteAddress = remoteAddress.ToString();
                        pingResult.ResponseTime = -9999;
                        pingResult.PingDateTime = DateTime.Now;
                        pingResult.PingDateTime = TrimMilliseconds(pingResult.PingDateTime);
                        pingResult.Message = string.Format("Ping to {0} failed with status {1}", remoteAddress, pingReply.Status);
                        break;
                }
                return pingResult;
            }
            catch (Exception ex)
            {
                GeneralFunctions.WritePingResult(string.Format("ERROR in Connection to {0}, Error={1};", remoteAddress, ex), _logFileLocation);
                return null;
            }
        }

        /// <summary>
        /// Toggles between editing and committing the targets, using the read-only state of the
        /// text boxes as the mode. Start is disabled while editing, so a run never uses half-edited
        /// targets.
        /// </summary>
        private void btnChangeTargets_Click(object sender, EventArgs e)
        {
            if (txtQuadenexHost.ReadOnly)
            {
                txtQuadenexHost.ReadOnly = false;
                txtRemoteHost.ReadOnly = false;
                btnChangeTargets.Text = Resources.PingTestsFormResolveTargetHostnames;
                btnStartStop.Enabled = false;
            }
            else
            {
                if (radPing.Checked)
                {
                    // ICMP mode keeps host names. HTTP mode needs the text to parse as an absolute
                    // URI, or the targets stay editable.
                    _remotePingTarget = txtRemoteHost.Text;
                    _quadenexPingTarget = txtQuadenexHost.Text;
                    
                }
                else
                {
                    // The remote Uri is assigned before the other text is parsed. When only the
                    // second text is bad, the remote target has already changed while the boxes
                    // stay editable.
                    try
                    {
                        _remoteHttpTarget.Uri = new Uri(txtRemoteHost.Text);
                        _quadenexHttpTarget.Uri = new Uri(txtQuadenexHost.Text);
                    }
                    catch (UriFormatException ex)
                    {
                        GeneralFunctions.WritePingResult(string.Format("ERROR Not a URL: {0}", ex), _logFileLocation);
                        // The same resolve-failure text is shown for a malformed URL.
                        MessageBox.Show(string.Format(Resources.PingTestsFormCannotResolveDNS, GeneralFunctions.FilenamePingTest));
                        return;
                    }
                }

                // In ICMP mode this also re-resolves the IPs the workers will use. On failure the
                // boxes stay editable and Start stays disabled.
                if (!HostsReachableForThisTest())
                {
                    GeneralFunctions.WriteToLogFile(string.Format(Resources.PingTestsFormCannotResolveDNS, GeneralFunctions.FilenamePingTest), true);
                    GeneralFunctions.WritePingResult(string.Format(Resources.PingTestsFormCannotResolveDNS, GeneralFunctions.FilenamePingTest), _logFileLocation);
                    MessageBox.Show(string.Format(Resources.PingTestsFormCannotResolveDNS, GeneralFunctions.FilenamePingTest));
                }
                else
                {
                    txtQuadenexHost.ReadOnly = true;
                    txtRemoteHost.ReadOnly = true;
                    btnChangeTargets.Text = Resources.PingTestsFormChangeTargetHostnames;
                    btnStartStop.Enabled = true;
                }
            }

        }

        /// <summary>
        /// When the PingMethod is Ping, then use the 2 'normal' pingHostnames. Otherwise the http-ping
        /// </summary>
        /// <returns></returns>
        private bool HostsReachableForThisTest()
        {
            // Besides checking, this fills _remoteIp and _quadenexIp for the ICMP workers and the
            // trace. Both names are resolved even when the first fails, so both outcomes are
            // logged.
            if (radPing.Checked)
            {
                _remoteIp = ResolveNameToIp(_remotePingTarget);
                _quadenexIp = ResolveNameToIp(_quadenexPingTarget);

                if (_remoteIp == null || _quadenexIp == null)
                {                    
                    return false;
                }
            }
            else
            {
                // Both URLs are checked before either result is tested, so each gets its proxy
                // decision and log line even when the other fails.
                var quadenexUrlWorks = CheckHttpRequest(_quadenexHttpTarget);
                var remoteUrlWorks = CheckHttpRequest(_remoteHttpTarget);

                if (!quadenexUrlWorks || !remoteUrlWorks)
                    return false;

            }     
            return true;
        }

        /// <summary>
        /// Decides how a URL can be reached: directly, or through the system default proxy. The
        /// proxy case marks this target ProxyRequired and turns on the shared ProxyUsed flag, which
        /// the download and upload tests read. Nothing in this form turns either flag back off.
        /// </summary>
        private bool CheckHttpRequest(QuadenexHttpRequest request)
        {
            if (ConnectionDiagnostics.IsPossibleWithoutProxy(request.Uri))
            {
                GeneralFunctions.WritePingResult(string.Format("No Proxy required for {0}", request.Uri), _logFileLocation);
                return true;
            }
            if (ConnectionDiagnostics.IsPossibleWithDefaultProxy(request.Uri))
            {
                GeneralFunctions.WritePingResult(string.Format("Proxy required for {0}", request.Uri), _logFileLocation);
                request.ProxyRequired = true;
                ConfigurationHelper.ProxyUsed = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Wired only to radPing, so it runs on every switch, both when Ping becomes checked and
        /// when HttpPing takes over. It disables Start, rebuilds the five columns for the new mode,
        /// shows the stored targets of that mode and rechecks them.
        /// </summary>
        private void radPing_CheckedChanged(object sender, EventArgs e)
        {
            btnStartStop.Enabled = false;
            var rad = sender as RadioButton;

            // The columns are replaced, but rows already in the list stay.
            lstPingResults.Columns.Clear();
            

            if (rad.Checked)
            {
                GeneralFunctions.WritePingResult("\r\n------\r\n>Switching to Ping", _logFileLocation);

                // Any text typed but not committed is replaced by the stored targets of the new
                // mode.
                txtQuadenexHost.Text = _quadenexPingTarget;
                txtRemoteHost.Text = _remotePingTarget;

                colTimeStamp = new ColumnHeader
                {
                    Text = "TimeStamp",
                    Width = 150
                };
                col_IpRemote = new ColumnHeader
                                  {
                                      Text = "Reply from",
                                      Width = 170
                                  };
                col_TimeRemote = new ColumnHeader
                                    {
                                        Text = "ResponseTime",
                                        Width = 120
                                    };

                col_IpQuadenex = new ColumnHeader
                                  {
                                      Text = "Reply from",
                                      Width = 170
                                  };
                col_TimeQuadenex = new ColumnHeader
                                    {
                                        Text = "ResponseTime",
                                        Width = 120
                                    };

                lstPingResults.Columns.AddRange(new[] { colTimeStamp, col_IpRemote, col_TimeRemote, col_IpQuadenex, col_TimeQuadenex });

                if (!HostsReachableForThisTest())
                {
                    GeneralFunctions.WriteToLogFile(string.Format(Resources.PingTestsFormCannotResolveDNS, GeneralFunctions.FilenamePingTest), true);
                    GeneralFunctions.WritePingResult(string.Format(Resources.PingTestsFormCannotResolveDNS, GeneralFunctions.FilenamePingTest), _logFileLocation);
                    MessageBox.Show(string.Format(Resources.PingTestsFormCannotResolveDNS, GeneralFunctions.FilenamePingTest));
                    // PerformClick runs the change-targets toggle. From the read-only state it
                    // opens the boxes for editing, with Start left disabled.
                    btnChangeTargets.PerformClick();
                }
                else
                {
                    btnStartStop.Enabled = true;
                }
            }
            else
            {
                GeneralFunctions.WritePingResult("\r\n------\r\n>Switching to HTTP Ping", _logFileLocation);

                txtQuadenexHost.Text = _quadenexHttpTarget.Uri.ToString();
                txtRemoteHost.Text = _remoteHttpTarget.Uri.ToString();

                colTimeStamp = new ColumnHeader
                {
                    Text = "TimeStamp",
                    Width = 150
                };
                col_RemoteHttpResult = new ColumnHeader
                {
                    Text = "Request result",
                    Width = 170
                };
                col_TimeRemote = new ColumnHeader
                {
                    Text = "ResponseTime",
                    Width = 120
                };

                col_QuadenexHttpResult = new ColumnHeader
                {
                    Text = "Request result",
                    Width = 170
                };
                col_TimeQuadenex = new ColumnHeader
                {
                    Text = "ResponseTime",
                    Width = 120
                };

                lstPingResults.Columns.AddRange(new[] { colTimeStamp, col_RemoteHttpResult, col_TimeRemote, col_QuadenexHttpResult, col_TimeQuadenex });

                if (!HostsReachableForThisTest())
                {
                    GeneralFunctions.WriteToLogFile(string.Format(Resources.PingTestsFormCannotResolveDNS, GeneralFunctions.FilenamePingTest), true);
                    GeneralFunctions.WritePingResult(string.Format(Resources.PingTestsFormCannotResolveDNS, GeneralFunctions.FilenamePingTest), _logFileLocation);
                    MessageBox.Show(string.Format(Resources.PingTestsFormCannotResolveDNS, GeneralFunctions.FilenamePingTest));
                    btnChangeTargets.PerformClick();
                }
                else
                {
                    btnStartStop.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Close is refused while a probe worker is busy. This includes the short time after Stop
        /// until the loops finish their current probe.
        /// </summary>
        private void btnExit_Click(object sender, EventArgs e)
        {
            if (_bgdRemotePing.IsBusy || _bgdQuadenexPing.IsBusy || _bgdQuadenexHttpPing.IsBusy || _bgdRemoteHttpPing.IsBusy)
            {
                MessageBox.Show(Resources.PingTestsFormTestsAreStillRunning);
            }
            else
            {
                //save speedtestresults to logfile
                GeneralFunctions.WritePingResult(string.Format("Downloadspeed = {0}kB/s", _downloadSpeed), _logFileLocation);
                GeneralFunctions.WritePingResult(string.Format("Uploadspeed = {0}kB/s", _uploadSpeed), _logFileLocation);

                //save tracert results to logfile
                GeneralFunctions.WritePingResult(string.Format("Tracert results:\r\n{0}", _tracertResult), _logFileLocation);


                // Answering Yes opens the log upload dialog modally with this form as owner, and
                // disposes the dialog when it closes.
                if (MessageBox.Show(Resources.PingTestsFormCreateIncidentPopup, "",
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)
                                    == DialogResult.Yes)
                {
                    var uploadLog = new UploadLogFiles();
                    uploadLog.ShowDialog(this);
                    uploadLog.Dispose();
                    BringToFront();
                    Focus();
                }

                GeneralFunctions.WriteToLogFile(string.Format(">Closing form {0}", Name), true);
                // Disposing closes the form. Speed values written above are empty if that test had
                // not finished.
                Dispose();                
            }
        }

        /// <summary>
        /// Traces the remote IP, then the other, one after the other on the trace worker thread,
        /// both into _tracertResult.
        /// </summary>
        void _bgdTracert_DoWork(object sender, DoWorkEventArgs e)
        {
            DoTracert(_remoteIp);
            DoTracert(_quadenexIp);
        }

        /// <summary>
        /// Traceroute by rising TTL. Each echo with TTL n expires at hop n, whose router replies,
        /// until the target itself answers with Success or 30 hops pass. Each hop waits up to 3 s.
        /// </summary>
        private void DoTracert(IPAddress ipAddress)
        {
            var stopWatch = new Stopwatch();
            _tracertResult += string.Format("Trying to trace to {0}\r\n", ipAddress);

            try
            {
                using (var pinger = new Ping())
                {
                    var pingOptions = new PingOptions();
                    var buffer = new byte[32];

                    pingOptions.DontFragment = true;
                    pingOptions.Ttl = 1;

                    //30 hops = maximum - then stopping
                    const int maxHops = 30;


                    for (var i = 1; i <= maxHops; i++)
                    {
                        stopWatch.Reset();
                        stopWatch.Start();
                        // The stopwatch measures the whole Send call, so the ms shown is the wall
                        // time spent on that hop.
                        var reply = pinger.Send(ipAddress, 3000, buffer, pingOptions);
                        stopWatch.Stop();

                        // Example lines: "3<tab>*<tab>Request timed out." for a silent hop, and
                        // "4<tab>12 ms<tab>address" for a hop that answered.
                        if (reply.Status == IPStatus.TimedOut)
                        {
                            _tracertResult += string.Format("{0}\t*\tRequest timed out.\r\n", i);
                        }
                        else
                        {
                            _tracertResult += string.Format("{0}\t{1} ms\t{2}\r\n", i,
                                                            stopWatch.ElapsedMilliseconds,
                                                            reply.Address);
                        }

                        // if reached 'routeless' and therefore final destination
                        if (reply.Status == IPStatus.Success)
                            break;

                        pingOptions.Ttl++;
                    }
                }
            }
            catch (Exception ex)
            {
                _tracertResult += string.Format("Error during Trace:{0}\r\n", ex);
                GeneralFunctions.WritePingResult(string.Format("Error during Trace:{0}", ex), _logFileLocation);
            }
            // Appended after success, after 30 hops or after an exception alike.
            _tracertResult += string.Format("Trace complete.\r\n");
            
        }
    }
}
