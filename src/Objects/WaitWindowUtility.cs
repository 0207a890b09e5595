/*
 * Shows a wait form of type T on a thread-pool thread and drives it from other threads. Show
 * blocks until the form is visible. Close and SetStatusText post their work to the form's own
 * thread, and do nothing before Show has run.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace cysaLin.Objects
{
    public static class WaitWindowUtility<T> where T : Form, IWaitWindowForm
    {
        /// <summary>
        /// One field for each closed type T. A second Show for the same T overwrites it, so Close
        /// then reaches only the newest form.
        /// </summary>
        private static T _waitWindowForm;

        public static void Show()
        {
            using (ManualResetEvent shown = new ManualResetEvent(false))
            {
                ThreadPool.QueueUserWorkItem(delegate
                {
                    _waitWindowForm = Activator.CreateInstance<T>();
                    _waitWindowForm.Shown += delegate { shown.Set(); };
                    // ShowDialog runs its own modal message loop, which keeps this pool thread
                    // busy until the form closes.
                    _waitWindowForm.ShowDialog(null);
                });
                // Returns once the form is shown, so a Close or SetStatusText called right after
                // Show finds the field set and the form's handle created.
                shown.WaitOne();
            }
        }

        public static void Close()
        {
            if (_waitWindowForm != null)
            {
                // BeginInvoke queues the call on the form's thread and returns without waiting for
                // it.
                _waitWindowForm.BeginInvoke(new MethodInvoker(delegate { _waitWindowForm.Close(); }));
            }
        }
        public static void SetStatusText(string text)
        {
            if (_waitWindowForm != null)
            {
                _waitWindowForm.BeginInvoke(new MethodInvoker(delegate { _waitWindowForm.SetStatusText(text); }));
            }
        }
    }
}
