// The host program's compose window (Outlook's inspector window): To, CC, Subject and the HTML
// body of the mail, the toolbars the add-in put into the inspector's CommandBars, the add-in's
// compose ribbon, and Send.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Ribbon;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookHost
{
    public class ComposeWindow : Form
    {
        private readonly Outlook.Application outlook;
        private readonly Outlook.Inspector inspector;
        private readonly Outlook.MailItem mail;
        private readonly TextBox to = new TextBox { Name = "txtTo" }, cc = new TextBox { Name = "txtCC" }, subject = new TextBox { Name = "txtSubject" };
        /// <summary>
        /// The body is edited as raw HTML text, while Outlook shows the mail rendered.
        /// </summary>
        private readonly TextBox body = new TextBox { Name = "txtBody", Multiline = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, WordWrap = true };
        private readonly Panel toolbars = new Panel { Dock = DockStyle.Top, AutoSize = true };
        private bool syncing, reading, toolbarPending;

        public ComposeWindow(Outlook.Application outlook, Outlook.Inspector inspector)
        {
            this.outlook = outlook;
            this.inspector = inspector;
            mail = (Outlook.MailItem)inspector.CurrentItem;
            Text = inspector.Caption;
            Size = new Size(1100, 700);

            var ribbon = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            var send = new Button { Text = "Send", Name = "btnSend", Height = 60 };
            send.Click += delegate { Write(); mail.Send(); };
            ribbon.Controls.Add(send);
            RibbonView.Add(ribbon, RibbonRuntime.RibbonsFor(inspector));

            var fields = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2 };
            fields.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            fields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            foreach (var f in new[] { Tuple.Create("To...", to), Tuple.Create("Cc...", cc), Tuple.Create("Subject:", subject) })
            {
                fields.Controls.Add(new Label { Text = f.Item1, AutoSize = true });
                f.Item2.Dock = DockStyle.Fill;
                f.Item2.TextChanged += delegate { if (!reading) Write(); };
                fields.Controls.Add(f.Item2);
            }
            body.TextChanged += delegate { if (!reading) Write(); };

            Controls.Add(body);
            Controls.Add(fields);
            Controls.Add(toolbars);
            Controls.Add(ribbon);

            Read();
            ShowToolbars();
            mail.PropertyChange += name => { if (!syncing) RibbonView.Later(this, Read); };
            inspector.CommandBars.Changed += delegate
            {
                if (toolbarPending) return;
                toolbarPending = true;
                RibbonView.Later(this, ShowToolbars);
            };
            inspector.Closed += delegate { RibbonView.Later(this, Close); };
            Activated += delegate { inspector.Activate(); };
            // Closing this window always discards the mail, without the prompt to save that
            // Outlook gives for a changed item.
            FormClosed += delegate { inspector.Close(Outlook.OlInspectorClose.olDiscard); };
        }

        /// <summary>The window's fields into the mail.</summary>
        private void Write()
        {
            syncing = true;
            if (mail.To != to.Text) mail.To = to.Text;
            if (mail.CC != cc.Text) mail.CC = cc.Text;
            mail.Subject = subject.Text;
            if (mail.HTMLBody != body.Text) mail.HTMLBody = body.Text;
            syncing = false;
        }

        /// <summary>The mail into the window's fields.</summary>
        private void Read()
        {
            if (syncing) return;
            reading = true;
            to.Text = mail.To;
            cc.Text = mail.CC;
            subject.Text = mail.Subject ?? "";
            body.Text = mail.HTMLBody;
            reading = false;
        }

        private void ShowToolbars()
        {
            toolbarPending = false;
            toolbars.SuspendLayout();
            toolbars.Controls.Clear();
            foreach (CommandBar bar in inspector.CommandBars)
            {
                if (!bar.Visible) continue;
                var strip = new ToolStrip { Name = bar.Name, GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.Top, LayoutStyle = ToolStripLayoutStyle.Flow };
                foreach (CommandBarControl control in bar.Controls) Add(strip.Items, control);
                toolbars.Controls.Add(strip);
            }
            toolbars.ResumeLayout();
        }

        private static void Add(ToolStripItemCollection items, CommandBarControl control)
        {
            if (!control.Visible) return;
            if (control.BeginGroup && items.Count > 0) items.Add(new ToolStripSeparator());
            var button = control as CommandBarButton;
            var combo = control as CommandBarComboBox;
            var popup = control as CommandBarPopup;
            ToolStripItem item;
            if (combo != null)
            {
                var box = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList, AutoSize = false, Width = Math.Max(combo.Width, 200) };
                for (int i = 1; i <= combo.ListCount; i++) box.Items.Add(combo.get_List(i));
                box.SelectedIndex = combo.ListIndex - 1;
                box.SelectedIndexChanged += delegate { combo.Choose(box.SelectedIndex + 1); };
                item = box;
            }
            else if (popup != null)
            {
                var drop = new ToolStripDropDownButton(popup.Caption);
                foreach (CommandBarControl child in popup.Controls) Add(drop.DropDownItems, child);
                item = drop;
            }
            else
            {
                item = new ToolStripButton(control.Caption, button != null ? button.Picture : null, delegate { control.Execute(); })
                {
                    DisplayStyle = ToolStripItemDisplayStyle.ImageAndText
                };
            }
            item.Name = control.Tag ?? control.Caption;
            item.Enabled = control.Enabled;
            item.ToolTipText = control.TooltipText;
            items.Add(item);
        }
    }
}
