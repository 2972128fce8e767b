using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Xml;
using ZenteNor.Properties;

namespace ZenteNor.Classes
{
    /// <summary>
    /// Settings come in two layers. Values read from the web XML override app.config entries of the
    /// same name.
    /// </summary>
    class ConfigurationHelper
    {
        /// <summary>
        /// Shared by both web readers. Each successful Load replaces its whole content.
        /// </summary>
        private static readonly XmlDocument ConfigurationValuesXml = new XmlDocument();

        private static readonly Dictionary<string, string> ConfigurationValuesDic = new Dictionary<string, string>();

        /// <summary>
        /// Was a proxy needed to read the online xml file?
        /// </summary>
        public static bool ProxyUsed = false;

        /// <summary>
        /// Get the Value of one node in the ConfigurationValuesXML
        /// </summary>
        /// <param name="keyName"></param>
        /// <returns></returns>
        public static string GetConfigValue(string keyName)
        {
            GeneralFunctions.WriteToLogFile(string.Format(@"Retrieving Config Value ""{0}""", keyName), true);
            string configValue;

            // A key missing from both sources yields null from AppSettings.Get. Every lookup is
            // logged together with its value.
            if (ConfigurationValuesDic.ContainsKey(keyName))
            {
                configValue = ConfigurationValuesDic[keyName];
                GeneralFunctions.WriteToLogFile(string.Format(@"Config Value from ""{0}"" used from XML on website: {1}",keyName,configValue), true);
            }
            else
            {
                configValue = ConfigurationManager.AppSettings.Get(keyName);
                GeneralFunctions.WriteToLogFile(string.Format(@"Config Value from ""{0}"" used from app.config: {1}", keyName, configValue), true);
            }
            return configValue;
        }
        /// <summary>
        /// Read the given uri
        /// </summary>
        /// <param name="uri"></param>
        /// <returns></returns>
        public static bool ReadWebSource(Uri uri)
        {
            // Tries a direct connection first, then the default proxy, each waiting up to 5
            // seconds. This class only ever sets ProxyUsed to true and never resets it.
            bool successFull = false;
            // First try to read with the standard http section
            if (ReadWebSourceWithoutProxy(uri))
            {
                successFull = true;
                GeneralFunctions.WriteToLogFile(string.Format("No Proxy required for {0}", uri), true);
            }
            // If it failed try if it will work with the default proxy
            else if (ReadWebSourceWithProxy(uri))
            {
                successFull = true;
                ProxyUsed = true;
                GeneralFunctions.WriteToLogFile(string.Format("Proxy required for {0}", uri), true);
            }
            return successFull;
        }
        /// <summary>
        /// read the webconfig but without a proxy
        /// </summary>
        /// <param name="uri"></param>
        /// <returns></returns>
        private static bool ReadWebSourceWithoutProxy(Uri uri)
        {
            var success = false;
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(uri);
                request.Timeout = 5000;
                using (var response = (HttpWebResponse)request.GetResponse())
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var stream = response.GetResponseStream();
                    ConfigurationValuesXml.Load(stream);
                    success = true;
                }
            }
            catch (Exception ex)
            {
                GeneralFunctions.WriteToLogFile(ex.ToString(), true);

            }
            return success;
        }
        /// <summary>
        /// read the webconfig but with a proxy
        /// </summary>
        /// <param name="uri"></param>
        /// <returns></returns>
        private static bool ReadWebSourceWithProxy(Uri uri)
        {
            var success = false;
            try
            {
                var request = (HttpWebRequest) WebRequest.Create(uri);
                request.Timeout = 5000;

                var defaultProxy = WebRequest.DefaultWebProxy;
                // The current user's credentials go to the proxy so an authenticating proxy can
                // accept the request.
                defaultProxy.Credentials = CredentialCache.DefaultCredentials;
                request.Proxy = defaultProxy;

                using (var response = (HttpWebResponse)request.GetResponse())
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var stream = response.GetResponseStream();
                    ConfigurationValuesXml.Load(stream);
                    success = true;
                }
            }
            catch (Exception ex)
            {
                GeneralFunctions.WriteToLogFile(ex.ToString(), true);

            }
            return success;
        }
        /// <summary>
        /// Read the configuration values from the website
        /// </summary>
        /// <returns>true if the values were read</returns>
        public static bool ReadConfigValueFromWebSource()
        {
            bool success = false;
            try
            {
                // just to make sure it's clean in every spot.
                ConfigurationValuesDic.Clear();
                // Because the dictionary was just cleared, DiagToolSettings always comes from
                // app.config, never from an earlier web copy.
                if (ReadWebSource(new Uri(GetConfigValue("DiagToolSettings"))))
                {
                    foreach (XmlNode node in ConfigurationValuesXml.SelectNodes("//setting"))
                    {
                        // Each //setting node needs a Name attribute. A missing or repeated name
                        // throws, which keeps the entries added so far and returns false.
                        ConfigurationValuesDic.Add(node.Attributes["Name"].InnerText, node.InnerText);
                    }
                    success = true;
                }
            }
            catch (Exception ex)
            {
                GeneralFunctions.WriteToLogFile(ex.ToString(), true);
            }
            return success;
        }
    }
}
