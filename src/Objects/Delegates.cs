using System.Windows.Forms;

namespace cysaLin.Objects
{
    /// <summary>
    /// A window that service requests report their progress to.
    /// </summary>
    public interface IWindowStatus
    {
    }

    /// <summary>
    /// A wait form that WaitWindowUtility shows on a thread of its own.
    /// </summary>
    public interface IWaitWindowForm
    {
        DialogResult ShowDialog(IWin32Window owner);
        System.IAsyncResult BeginInvoke(System.Delegate method);
        void Close();
        void SetStatusText(string text);
    }

    /// <summary>
    /// Creates the form that UIHelper runs on its own thread.
    /// </summary>
    public delegate Form FormCreateHandler();

    public delegate void DownloadErrorEventHandler(object sender, DownloadErrorEventArgs e);

    public delegate void DelegateAddString(string text);

    public delegate void DelegateThreadFinished();

    public delegate void ODMMenuEvent(object sender, System.EventArgs e);

    /// <summary>
    /// When the update window may show again, in the order of its Remind me list.
    /// </summary>
    public enum UpdateDuration
    {
        None = -1,
        OneHour = 0,
        TwoHour,
        FourHour,
        EightHour,
        Tommorow,
        NextWeek,
        OneMonth
    }
}
