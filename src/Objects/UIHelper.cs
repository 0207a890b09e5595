using System.Windows.Forms;
using System.Threading;

namespace cysaLin.Objects
{
    /// <summary>
    /// Runs a caller-supplied form on its own STA thread with its own message loop, so the form
    /// does not share the host client's interface thread.
    /// </summary>
    public class UIHelper
    {
        public static bool IsFileMenuCall = false;

        private UIHelper()
        {

        }

        /// <summary>
        /// Shows the user interface. This is the user interface that stays around when
        /// the file menu thingie is used.
        /// </summary>
        public static void Show (FormCreateHandler handler)
        {
            Helper helper = new Helper(handler);
            helper.Show();
        }

        /// <summary>
        /// Helper classes that calls forms.
        /// </summary>
        class Helper
        {
            FormCreateHandler handler;

            public Helper(FormCreateHandler handler)
            {
                this.handler = handler;
            }

            /// <summary>
            /// Shows the UI Thread. Calls the routine that shows the form.
            /// </summary>
            public void Show()
            {
                Thread uiThread = new Thread(StartUIThread);
                uiThread.IsBackground = true;
                // Windows Forms needs a single-threaded apartment; this must be set before Start
                // or it has no effect.
                uiThread.SetApartmentState(ApartmentState.STA);
                // The caller goes on at once; the form runs on the new thread until it closes.
                uiThread.Start();
            }

            void StartUIThread()
            {
                //Creates the instance of the form supplied to the class constructor
                //and runs a message loop on it.
                System.Windows.Forms.Application.Run(handler());
                // Set only after the form has closed, since Run returns only then.
                UIHelper.IsFileMenuCall = true;
            }
        }
    }
}
