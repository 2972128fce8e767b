using System;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using ZenteNor.FormsCitrix;
using ZenteNor.Properties;

namespace ZenteNor.Classes
{
    /// <summary>
    /// Reachability probes (DNS, HTTP with and without proxy, raw TCP port) and the modal file
    /// download.
    /// </summary>
    class ConnectionDiagnostics
    {
        /// <summary>
        /// Test if the set URL is resolvable
        /// </summary>
        /// <returns>true if URL is resolvalble</returns>
        public static bool UrlResolvable(string uri)
        {
            var resolvable = false;
            uri = uri.ToLower();
            uri = uri.Replace("http://", "");
            uri = uri.Replace("https://", "");
            var trailingSlashPosition = uri.IndexOf('/');
            if (trailingSlashPosition != -1)
            {
                uri = uri.Substring(0, trailingSlashPosition);
            }
            try
            {
                // Any lookup failure is logged and reported as not resolvable.
                var hostEntry = Dns.GetHostEntry(uri);
                if (hostEntry != null)
                {
                    resolvable = true;
                }
            }
            catch (Exception ex)
            {
                GeneralFunctions.WriteToLogFile(string.Format("URLResolvable Error:{0}", ex), true);
            }
            return resolvable;
        }
        /// <summary>
        /// Check if browsing with the default proxy is possible
        /// </summary>
        /// <returns>true if URL is possible to visit</returns>
        public static bool IsPossibleWithDefaultProxy(Uri uri)
        {
            bool success;
            try
            {
                var request = (HttpWebRequest) WebRequest.Create(uri);

                // Get the default Web proxy server configured for this computer
                var defaultProxy = WebRequest.DefaultWebProxy;
                // Gives the proxy the current user's credentials so an authenticating proxy does
                // not reject the probe.
                defaultProxy.Credentials = CredentialCache.DefaultCredentials;


                request.Proxy = defaultProxy;
                // Only a 200 counts. HttpWebRequest throws on error statuses, which land in the
                // catch and also return false.
                request.Timeout = 5000;

                using (var response = (HttpWebResponse) request.GetResponse())
                {
                    success = response.StatusCode == HttpStatusCode.OK;
                }
            }
            catch (Exception ex)
            {
                GeneralFunctions.WriteToLogFile(
                    string.Format(@"IsPossibleWithDefaultProxy Error with URL '{0}':{1}", uri, ex), true);
                success = false;
            }
            return success;
        }
        /// <summary>
        /// Check if browsing without proxy is possible
        /// </summary>
        /// <param name="uri"></param>
        /// <returns></returns>
        public static bool IsPossibleWithoutProxy(Uri uri)
        {
            bool success;
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(uri);
                request.Timeout = 5000;
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    success = response.StatusCode == HttpStatusCode.OK;
                }
            }
            catch (Exception ex)
            {
                GeneralFunctions.WriteToLogFile(
                    string.Format(@"IsPossibleWithoutProxy Error with URL '{0}':{1}", uri, ex), true);
                success = false;
            }
            return success;
        }
        /// <summary>
        /// Trys to download a file with the internal DownloadForm.
        /// </summary>
        /// <param name="fileName">Name of file</param>
        /// <param name="fileUrl">URL where file can be downloaded</param>
        /// <param name="fileTargetLocation">wanted location where it should be written to</param>
        /// <returns>true if download was successfull</returns>
        public static bool TryToDownloadFile(string fileName, string fileUrl, string fileTargetLocation)
        {
            bool successfull = false;
            try
            {
                // ProxyNeeded copies ConfigurationHelper.ProxyUsed, so the proxy choice depends on
                // ReadWebSource having run earlier. ShowDialog blocks until the downloader form
                // closes.
                var dForm = new Downloader { FileName = fileName, FileUrl = fileUrl, DownloadLocation = fileTargetLocation, ProxyNeeded = ConfigurationHelper.ProxyUsed};
                dForm.ShowDialog();
                //If download was Completed return true
                successfull = dForm.DownloadCompleted;
            }
            catch (Exception ex)
            {
                GeneralFunctions.WriteToLogFile(string.Format("TryToDownloadFile Error:{0}", ex), true);
          
            }
            return successfull;
        }
        /// <summary>
        /// Is this a specific port open and accepting requests?
        /// </summary>
        /// <param name="url"></param>
        /// <param name="port">port to test</param>
        /// <returns></returns>
        public static bool IsSpecificPortOpen(string url, int port)
        {
            bool success = false;
            try
            {
                var socket = ConnectSocket(url, port);
                if (socket == null)
                {
                    return false;
                }
                // The socket only proves the port accepts connections and is closed at once.
                socket.Close();
                success = true;
            }
            catch (Exception ex)
            {
                GeneralFunctions.WriteToLogFile(string.Format("IsSpecificPortOpen Error:{0}", ex), true);
            }
            return success;
        }
        /// <summary>
        /// Connects socket to given url:port
        /// </summary>
        /// <param name="server"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        private static Socket ConnectSocket(string server, int port)
        {
            // Only IPv4 addresses are tried, in DNS order, each for up to 3 seconds. The first one
            // that connects is returned open. Returns null when none connects or no IPv4 address
            // exists.
            try
            {
                Socket s = null;
                var hostEntry = Dns.GetHostEntry(server);
                foreach (var address in hostEntry.AddressList)
                {
                    if (address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        var ipe = new IPEndPoint(address, port);
                        var tempSocket =
                            new Socket(ipe.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

                        tempSocket.BeginConnect(ipe, null, null).AsyncWaitHandle.WaitOne(3000, true);

                        if (tempSocket.Connected)
                        {
                            s = tempSocket;
                            break;
                        }
                        else
                        {
                            // A socket that did not connect in time is closed before the next
                            // address is tried.
                            tempSocket.Close();
                        }
                    }
                }
                return s;
            }
            catch (Exception ex)
            {
                GeneralFunctions.WriteToLogFile(string.Format("ConnectSocket Error:{0}", ex), true);
                return null;
            }
        }
    }
}
