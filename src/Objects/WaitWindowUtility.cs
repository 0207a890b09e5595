using System;
using System.Threading;
using System.Windows.Forms;

namespace cysaLin.Objects
{
    /// <summary>
    /// Shows one wait form at a time per form type T on a thread-pool thread, and updates it from
    /// other threads.
    /// </summary>
    public static class WaitWindowUtility<T> where T : Form, IWaitWindowForm
    {
        private static T _wiatWindowForm;

        public static void Show()
        {
            using (ManualResetEvent shown = new ManualResetEvent(false))
            {
                ThreadPool.QueueUserWorkItem(delegate
                {
                    _wiatWindowForm = Activator.CreateInstance<T>();
                    _wiatWindowForm.Shown += delegate { shown.Set(); };
                    _wiatWindowForm.ShowDialog(null);
                });
                // Returns once the form is shown, so a Close or SetStatusText called right after
                // Show finds the field set and the form's handle created.
                shown.WaitOne();
            }
        }

        public static void Close()
        {
            if (_wiatWindowForm != null)
            {
                // BeginInvoke hands the call to the thread that owns the form, and the caller does
                // not wait for it.
                _wiatWindowForm.BeginInvoke(new MethodInvoker(delegate { _wiatWindowForm.Close(); }));
            }
        }
        public static void SetStatusText(string text)
        {
            if (_wiatWindowForm != null)
            {
                _wiatWindowForm.BeginInvoke(new MethodInvoker(delegate { _wiatWindowForm.SetStatusText(text); }));
            }
        }
    }
}
