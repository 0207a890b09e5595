using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using cysaLin.Objects;

namespace cysaLin.Forms
{
    /// <summary>
    /// Shown while work runs on another thread. The worker closes it with ForceCloseOK, also
    /// before it shows; given the thread, it closes itself with OK when the thread ends. Cancel
    /// closes it with Cancel.
    /// </summary>
    public class WaitWindow : BaseForm, IWaitWindowForm
    {
        private readonly Label lblMessage;
        private readonly Button btnCancel;
        private readonly Thread worker;
        private readonly System.Windows.Forms.Timer watch;
        private bool closeRequested;

        public WaitWindow()
        {
            this.Text = Common.MessageBoxTitle;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            // With no control box, only Cancel or ForceCloseOK closes the window.
            this.ControlBox = false;
            this.ClientSize = new Size(320, 100);
            this.lblMessage = new Label { Name = "lblMessage", Text = "Please wait...", Location = new Point(12, 16), Size = new Size(296, 40) };
            this.btnCancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(120, 64), Size = new Size(80, 26) };
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnCancel);
            this.CancelButton = this.btnCancel;
            // ForceCloseOK cannot marshal before the handle exists. It only sets closeRequested,
            // and this repeats the close once the window shows.
            this.Shown += delegate
            {
                if (this.closeRequested)
                {
                    this.ForceCloseOK();
                }
            };
        }

        public WaitWindow(Thread thread)
            : this()
        {
            this.worker = thread;
            // A Windows Forms timer ticks on the UI thread, so Close runs there. The window closes
            // within about 50 ms of the thread ending.
            this.watch = new System.Windows.Forms.Timer { Interval = 50 };
            this.watch.Tick += delegate
            {
                if (!this.worker.IsAlive)
                {
                    this.watch.Stop();
                    this.ForceCloseOK();
                }
            };
            // The timer starts only once the window is shown, so a tick never closes a window that
            // is not yet open.
            this.Shown += delegate { this.watch.Start(); };
        }

        public string Message
        {
            get { return this.lblMessage.Text; }
            set { this.SetStatusText(value); }
        }

        public void SetStatusText(string text)
        {
            if (this.InvokeRequired)
            {
                // BeginInvoke queues the change on the UI thread and does not wait for it.
                this.BeginInvoke(new MethodInvoker(delegate { this.lblMessage.Text = text; }));
            }
            else
            {
                this.lblMessage.Text = text;
            }
        }

        /// <summary>
        /// Closes the window with OK, from any thread.
        /// </summary>
        public void ForceCloseOK()
        {
            // BeginInvoke needs a window handle, so before one exists the request is stored
            // instead.
            if (!this.IsHandleCreated)
            {
                // Not shown yet: it closes as soon as it shows.
                this.closeRequested = true;
                return;
            }
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(this.ForceCloseOK));
                return;
            }
            // A call queued by BeginInvoke can run after the window has already closed and been
            // disposed.
            if (!this.IsDisposed)
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The watch is null when the window was made without a thread.
            if (disposing && this.watch != null)
            {
                this.watch.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
