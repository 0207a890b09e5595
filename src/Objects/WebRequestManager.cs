using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using cysaLin.Exceptions;
using cysaLin.Forms;

namespace cysaLin.Objects
{
    /// <summary>
    /// Calls a web method of a service proxy by name on a worker thread. A call that takes longer
    /// than a moment shows a wait window with the title; Cancel there throws
    /// CanceledByUserException. A call that fails, or outlasts Config.Timeout seconds, answers
    /// null.
    /// </summary>
    public class WebRequestManager
    {
        /// <summary>
        /// How long a call may take before the wait window shows, in milliseconds.
        /// </summary>
        private const int WaitWindowDelay = 300;

        private readonly IWindowStatus parent;
        private readonly string title;

        public WebRequestManager()
            : this(null, null)
        {
        }

        public WebRequestManager(string title)
            : this(null, title)
        {
        }

        public WebRequestManager(IWindowStatus parent, string title)
        {
            this.parent = parent;
            this.title = title;
        }

        /// <summary>
        /// A failure is shown to the user.
        /// </summary>
        public object PerformRequest(object proxy, string webMethodName, params object[] args)
        {
            try
            {
                return this.Perform(proxy, webMethodName, args);
            }
            catch (CanceledByUserException)
            {
                // Cancel passes through both wrappers to the caller.
                throw;
            }
            catch (Exception ex)
            {
                Common.ShowException(ex);
                return null;
            }
        }

        /// <summary>
        /// A failure is only logged.
        /// </summary>
        public object PerformRequestWithoutMsg(object proxy, string webMethodName, object[] args)
        {
            try
            {
                return this.Perform(proxy, webMethodName, args);
            }
            catch (CanceledByUserException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ApplicationLog.AddFlat(this, LogSource.Exception, "WebRequestManager.PerformRequestWithoutMsg() " + webMethodName + " failed: " + ex.Message);
                return null;
            }
        }

        private object Perform(object proxy, string webMethodName, object[] args)
        {
            ApplicationLog.Add(this, LogSource.Method, "Enter WebRequestManager.PerformRequest() " + webMethodName);
            args = args ?? new object[0];
            // The first public method with that name and argument count; none found throws here,
            // and the wrapper handles that as a failure.
            MethodInfo method = proxy.GetType().GetMethods().First(m => m.Name == webMethodName && m.GetParameters().Length == args.Length);
            object result = null;
            Exception error = null;
            // Seconds to milliseconds: a Timeout of 30 gives 30000.
            int timeout = Config.Timeout * 1000;
            Thread worker = new Thread(delegate()
            {
                // The call runs on its own thread so a hung call can be left behind at the timeout
                // while the worker ends.
                Thread call = new Thread(delegate()
                {
                    try
                    {
                        result = method.Invoke(proxy, args);
                    }
                    catch (TargetInvocationException ex)
                    {
                        // Unwraps the reflection wrapper so the caller gets the service's own
                        // exception.
                        error = ex.InnerException;
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                });
                call.IsBackground = true;
                call.Start();
                if (!call.Join(timeout))
                {
                    error = new WebException("The request to " + webMethodName + " timed out.", WebExceptionStatus.Timeout);
                }
            });
            worker.IsBackground = true;
            worker.Start();
            // A call that ends within WaitWindowDelay shows no window.
            if (!worker.Join(WaitWindowDelay))
            {
                using (WaitWindow waitWindow = new WaitWindow(worker))
                {
                    if (this.title != null)
                    {
                        waitWindow.Message = this.title;
                    }
                    if (waitWindow.ShowDialog() == DialogResult.Cancel)
                    {
                        // The worker keeps running; whatever it later returns is dropped.
                        throw new CanceledByUserException();
                    }
                }
            }
            // Waits even after the dialog closes, so result and error are final before they are
            // read.
            worker.Join();
            if (error != null)
            {
                // Rethrows keeping the call's original stack trace.
                ExceptionDispatchInfo.Capture(error).Throw();
            }
            ApplicationLog.Add(this, LogSource.Method, "Exit WebRequestManager.PerformRequest() " + webMethodName);
            return result;
        }
    }
}
