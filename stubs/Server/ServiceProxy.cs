// Stand-in for the vendor's web services, written for this project: what every proxy class
// has in common. The add-in sets Url (and may set Timeout) and disposes the proxy; no request
// leaves the process, each web method works on ServerData.
using System;

namespace cysaLin.ServerStandIn
{
    public abstract class ServiceProxy : IDisposable
    {
        public string Url { get; set; }
        public int Timeout { get; set; } = 100000;

        public void Dispose()
        {
        }
    }
}
