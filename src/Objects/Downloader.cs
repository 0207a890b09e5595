/*
 * Fetches files and manifests over HTTP with WebClient, applying a proxy whenever Common reports
 * that proxy settings are enabled. GetManifest and DownloadFile block the caller and let
 * exceptions propagate. StartDownloadFile hands the work to a DownloadHelper on a background
 * thread and reports the outcome through events. The Downloader re-raises the helper's
 * DownloadComplete and DownloadError as its own events with itself as sender, so subscribers must
 * attach before calling StartDownloadFile and should expect handlers to run on the download
 * thread, not on the caller's.
 */
using System;
using System.Net;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Win32;

namespace cysaLin.Objects
{
    /// <summary>
    /// Downloads manifests and files, honouring the proxy settings.
    /// </summary>
    public class Downloader
    {
        #region Private classes
        /// <summary>
        /// Performs a single file download on a background thread.
        /// </summary>
        private class DownloadHelper
        {
            /// <summary>
            /// Source address and target path, fixed at construction and read by the public
            /// StartDownload.
            /// </summary>
            private string uri;
            private string filename;

            public event EventHandler DownloadComplete;
            public event DownloadErrorEventHandler DownloadError;

            public DownloadHelper(string uri, string filename)
            {
                this.uri = uri;
                this.filename = filename;
            }

            /// <summary>
            /// Appends to savePath starting from the length already on disk and reads until
            /// ContentLength bytes have been counted; failures go to OnError, and no completion
            /// event is raised. Example: with a 1,000-byte partial file and ContentLength 4,000,
            /// counting starts at 1,000 and the loop stops once the count reaches 4,000. If
            /// ContentLength is -1, the loop body never runs.
            /// </summary>
            void StartDownload(string url, string savePath)
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                System.IO.Stream responseStream = null;
                FileStream fileStream = null;
                try
                {
                    request.Headers.Add(HttpRequestHeader.Cookie, "somedata");

                    ProxyResult result = new ProxyResult();

                    // The same ProxyResult is filled by the check and then passed to HandleProxy
                    // to build the proxy.
                    if (Common.CheckIsProxySettingEnabled(result))
                    {
                        request.Proxy = Common.HandleProxy(result);
                    }
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                    byte[] buffer = new byte[4096];
                    long currentByteSize = 0;
                    long totalByteSize = response.ContentLength;
                    int readByteSize = 0;
                    
                    if (File.Exists(savePath))
                    {
                        FileInfo info = new FileInfo(savePath);
                        currentByteSize = info.Length;
                    }
                    responseStream = response.GetResponseStream();
                    responseStream.Seek(currentByteSize, SeekOrigin.Begin);
                    fileStream = new FileStream(savePath, FileMode.Append, FileAccess.Write);
                    while (currentByteSize < totalByteSize)
                    {
                        readByteSize = responseStream.Read(buffer, 0, 4096);
                        fileStream.Write(buffer, 0, readByteSize);
                        currentByteSize += readByteSize;
                    }
                }
                catch (ThreadAbortException)
                {
                    //thread is aborted
                }
                catch (Exception ex)
                {
                    OnError(ex);
                }
             }

            /// <summary>
            /// Thread entry point used by StartDownloadFile. Because OnComplete is called inside
            /// the try block, an exception thrown by a completion handler is caught below and
            /// reported as a download error. Catching ThreadAbortException lets an aborted thread
            /// end quietly, though the runtime rethrows it at the end of the catch block.
            /// </summary>
            public void StartDownload()
            {
                WebClient client = null;
                try
                {
                    client = new WebClient();
                    ProxyResult result = new ProxyResult();

                    if (Common.CheckIsProxySettingEnabled(result))
                    {
                        client.Proxy = Common.HandleProxy(result);
                    }

                    // Blocks this background thread until the whole file has been written or an
                    // exception is thrown.
                    client.DownloadFile(uri, filename);
                    client.Dispose();
                    OnComplete();

                }
                catch (ThreadAbortException)
                {
                    //thread is aborted
                    return;
                }
                catch (Exception e)
                {
                    OnError(e);
                    return;
                }
                finally
                {
                    // Disposes the client on every exit path, including after a failure in
                    // DownloadFile.
                    if (client != null)
                    {
                        client.Dispose();
                    }
                }
            }

            /// <summary>
            /// Subscribers are optional; with no handler attached, the error is dropped.
            /// </summary>
            private void OnError(Exception e)
            {
                if (DownloadError != null)
                {
                    DownloadError(this, new DownloadErrorEventArgs(e));
                }
            }
            private void OnComplete()
            {
                if (DownloadComplete != null)
                {
                    DownloadComplete(this, EventArgs.Empty);
                }
            }
        }
        #endregion

        #region Public events
        /// <summary>
        /// Invoked when a download started by <see cref="StartDownloadFile" /> completes
        /// </summary>
        public event EventHandler DownloadComplete;

        /// <summary>
        /// Invoked when the download fails for any reason.
        /// </summary>
        public event DownloadErrorEventHandler DownloadError;
        #endregion

        #region Public member functions
        public Downloader()
        {
        }

        /// <summary>
        /// Opens the manifest URL, lets Manifest.Load read from the stream, and returns the loaded
        /// manifest. Network and load errors reach the caller, while the finally block still closes
        /// the stream and disposes the client.
        /// </summary>
        public Manifest GetManifest(String uri)
        {
            WebClient client = new WebClient();
            
            string userName = string.Empty;
            string password = string.Empty;

            ProxyResult result = new ProxyResult();

            if (Common.CheckIsProxySettingEnabled(result))
            {
                client.Proxy = Common.HandleProxy(result);
            }

            Stream stream = null;
            try
            {
                stream = client.OpenRead(uri);
                Manifest manifest = new Manifest();
                manifest.Load(stream);
                return manifest;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
                client.Dispose();
            }
        }

        /// <summary>
        /// Synchronous counterpart of StartDownloadFile: it raises no events and lets exceptions
        /// from DownloadFile reach the caller.
        /// </summary>
        public void DownloadFile(String uri, String filename)
        {
            WebClient client = new WebClient();
            ProxyResult result = new ProxyResult();

            if (Common.CheckIsProxySettingEnabled(result))
            {
                client.Proxy = Common.HandleProxy(result);
            }

            client.DownloadFile(uri, filename);
            client.Dispose();
        }

        /// <summary>
        /// Returns as soon as the thread starts; completion or failure arrives later through
        /// DownloadComplete or DownloadError.
        /// </summary>
        public void StartDownloadFile(String uri, String filename)
        {
            
            // Any existing file is deleted first, so the download always begins with an empty
            // target.
            if (File.Exists(filename))
                File.Delete(filename);

            DownloadHelper helper = new DownloadHelper(uri, filename);
            helper.DownloadComplete += new EventHandler(helper_DownloadComplete);
            helper.DownloadError += new DownloadErrorEventHandler(helper_DownloadError);

            Thread downloadThread = new Thread(
                new ThreadStart(helper.StartDownload)
                );
            // A background thread does not keep the process alive, so closing the application ends
            // an unfinished download.
            downloadThread.IsBackground = true;
            downloadThread.Start();
        }
        #endregion

        #region Private member functions
        private void OnError(DownloadErrorEventArgs e)
        {
            if (DownloadError != null)
            {
                DownloadError(this, e);
            }
        }

        private void OnComplete()
        {
            if (DownloadComplete != null)
            {
                DownloadComplete(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Forwards helper events so subscribers see the Downloader as sender; the error handler
        /// passes on the same DownloadErrorEventArgs instance.
        /// </summary>
        private void helper_DownloadComplete(object sender, EventArgs e)
        {
            OnComplete();
        }

        private void helper_DownloadError(object sender, DownloadErrorEventArgs e)
        {
            OnError(e);
        }

        #endregion
    }

    #region DownloadErrorEventArgs Class
    /// <summary>
    /// Class that represents the event arguments specific to
    /// download failures.
    /// </summary>
    public class DownloadErrorEventArgs : EventArgs
    {
        #region Private class members
        /// <summary>
        /// The exception that caused the failure, stored as passed in; it can be of any type raised
        /// during the download.
        /// </summary>
        private Exception exception;
        #endregion
        public DownloadErrorEventArgs(Exception exception)
        {
            this.exception = exception;
        }

        #region Public Properties
        /// <summary>
        /// Gets an <see cref="Exception" /> instance that contains
        /// the details of the exception that caused the event.
        /// </summary>
        public Exception Exception
        {
            get
            {
                return exception;
            }
        }
        #endregion
    }
    #endregion
}
