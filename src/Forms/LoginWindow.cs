using System.Drawing;
using System.Windows.Forms;
using cysaLin.Objects;

namespace cysaLin.Forms
{
    /// <summary>
    /// Asks for the username, password and e-mail address to sign in with.
    /// </summary>
    public class LoginWindow : BaseForm
    {
        private readonly TextBox txtUsername;
        private readonly TextBox txtPassword;
        private readonly TextBox txtEmail;
        private readonly Button btnOk;
        private readonly Button btnCancel;

        public LoginWindow()
        {
            this.Text = Common.MessageBoxTitle + " Login";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = this.MinimizeBox = false;
            this.ClientSize = new Size(340, 150);
            // The fields are spaced 30 px apart.
            this.txtUsername = this.AddField("Username:", "txtUsername", 12);
            this.txtPassword = this.AddField("Password:", "txtPassword", 42);
            // Masks what is typed.
            this.txtPassword.UseSystemPasswordChar = true;
            this.txtEmail = this.AddField("E-mail:", "txtEmail", 72);
            // DialogResult OK ends ShowDialog with OK, and AcceptButton lets Enter do the same.
            this.btnOk = new Button { Name = "btnOk", Text = "Login", DialogResult = DialogResult.OK, Location = new Point(160, 110), Size = new Size(80, 26) };
            this.btnCancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(248, 110), Size = new Size(80, 26) };
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
        }

        private TextBox AddField(string label, string name, int top)
        {
            // The label sits 3 px below the box's top so its text lines up with the box's text.
            this.Controls.Add(new Label { Text = label, Location = new Point(12, top + 3), Size = new Size(80, 20) });
            TextBox box = new TextBox { Name = name, Location = new Point(96, top), Size = new Size(232, 22) };
            this.Controls.Add(box);
            return box;
        }

        public string Username
        {
            // Username and Email are trimmed. Password is returned as typed, so leading or
            // trailing spaces stay part of it.
            get { return this.txtUsername.Text.Trim(); }
            set { this.txtUsername.Text = value; }
        }

        public string Password
        {
            get { return this.txtPassword.Text; }
            set { this.txtPassword.Text = value; }
        }

        public string Email
        {
            get { return this.txtEmail.Text.Trim(); }
            set { this.txtEmail.Text = value; }
        }
    }
}
