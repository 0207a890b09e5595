using System.Drawing;
using System.Windows.Forms;
using cysaLin.Objects;

namespace cysaLin.Forms
{
    /// <summary>
    /// The add-in's error message: the text and OK.
    /// </summary>
    public class MessageWindow : BaseForm
    {
        private readonly Label lblMessage;
        private readonly Button btnOk;

        /// <summary>
        /// Private, so windows are only made through Show.
        /// </summary>
        private MessageWindow(string message)
        {
            this.Text = Common.MessageBoxTitle;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = this.MinimizeBox = false;
            this.ClientSize = new Size(380, 130);
            this.lblMessage = new Label { Name = "lblMessage", Text = message, Location = new Point(12, 12), Size = new Size(356, 70) };
            this.btnOk = new Button { Name = "btnOk", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(150, 92), Size = new Size(80, 26) };
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnOk);
            this.AcceptButton = this.btnOk;
        }

        public static void Show(string message)
        {
            // A modal form is only hidden when it closes, so the using block disposes it after
            // ShowDialog returns.
            using (MessageWindow window = new MessageWindow(message))
            {
                window.ShowDialog();
            }
        }
    }
}
