using System;

namespace ZenteNor
{
    /// <summary>
    /// One ICMP or HTTP ping result: who answered, in which second, how fast and with what.
    /// </summary>
    public class QuadenexRequestResult
    {
        public string RemoteAddress { get; set; }
        public DateTime PingDateTime { get; set; }
        public long ResponseTime { get; set; }
        public string Message { get; set; }
    }
}
