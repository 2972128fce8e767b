using System;

namespace ZenteNor
{
    /// <summary>
    /// A target of the HTTP ping: its URL, and whether it is reached through the default proxy.
    /// </summary>
    public class QuadenexHttpRequest
    {
        public Uri Uri { get; set; }
        public bool ProxyRequired { get; set; }
    }
}
