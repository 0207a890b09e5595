/*
 * Plain data holder for a proxy's endpoint, credentials and the choice between automatic detection
 * and manual setup, with no logic of its own.
 */
namespace cysaLin.Objects
{
    public class ProxySettings
    {
        public string Address { get; set; }
        public int Port { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Domain { get; set; }
        public bool isAutoProxyDetection { get; set; }
        public bool isManualProxydetection { get; set; }
        public bool isManualProxyAuthenticated { get; set; }
    }
}
