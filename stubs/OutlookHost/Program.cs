// The host program: a stand-in for Outlook's windows. It creates the stand-in Outlook, loads the
// add-in as Outlook does (ThisAddIn, started with the host application), and shows the main
// window with the add-in's main-window ribbon and New Mail, and a compose window per new mail.
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Tools.Outlook;
using Microsoft.Office.Tools.Ribbon;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookHost
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            var outlook = new Outlook.Application();
            var main = new MainWindow(outlook);
            Outlook.OutlookStore.InspectorOpened += inspector => new ComposeWindow(outlook, inspector).Show();

            var addInType = Type.GetType("cysaLin.ThisAddIn, cysaLin", true);
            var addIn = (OutlookAddInBase)Activator.CreateInstance(addInType, new Factory());
            main.Shown += delegate { addIn.StartUp(outlook); main.ShowRibbons(); };
            Application.Run(main);
            addIn.ShutDown();
        }
    }

    public class MainWindow : Form
    {
        private readonly Outlook.Application outlook;
        private readonly FlowLayoutPanel ribbonArea = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 90 };

        public MainWindow(Outlook.Application outlook)
        {
            this.outlook = outlook;
            Text = outlook.ActiveExplorer().Caption;
            Size = new Size(1100, 400);
            var newMail = new Button { Text = "New Mail", Name = "btnNewMail", Height = 60, Width = 90 };
            newMail.Click += delegate { ((Outlook.MailItem)outlook.CreateItem(Outlook.OlItemType.olMailItem)).Display(); };
            ribbonArea.Controls.Add(newMail);
            Controls.Add(new Label { Dock = DockStyle.Fill, Text = "Store: " + Outlook.OutlookStore.FilePath + "\r\nBrowser log: " + SHDocVw.InternetExplorer.LogPath });
            Controls.Add(ribbonArea);
        }

        public void ShowRibbons()
        {
            RibbonView.Add(ribbonArea, RibbonRuntime.RibbonsFor(outlook.ActiveExplorer()));
        }
    }

    /// <summary>Draws an add-in's ribbons as group boxes of buttons and drop-downs.</summary>
    public static class RibbonView
    {
        public static void Add(Control area, System.Collections.Generic.IEnumerable<RibbonBase> ribbons)
        {
            foreach (var ribbon in ribbons)
                foreach (var tab in ribbon.Tabs)
                    foreach (var group in tab.Groups)
                        area.Controls.Add(Group(tab.Label + ": " + group.Label, group));
        }

        private static Control Group(string label, RibbonGroup group)
        {
            var box = new GroupBox { Text = label };
            var flow = new FlowLayoutPanel { AutoSize = true, Location = new Point(4, 16), WrapContents = false };
            box.Controls.Add(flow);
            // Only buttons and drop-downs are drawn; any other ribbon control is left out, where
            // Office would show it.
            foreach (var control in group.Items)
            {
                var button = control as RibbonButton;
                var dropDown = control as RibbonDropDown;
                if (button != null) flow.Controls.Add(Button(button));
                else if (dropDown != null) flow.Controls.Add(DropDown(dropDown));
            }
            box.Size = flow.PreferredSize + new Size(10, 22);
            return box;
        }

        private static Control Button(RibbonButton ribbonButton)
        {
            var button = new Button { AutoSize = true, Name = ribbonButton.Name };
            // Only the label is shown; the button's image, which the Office ribbon draws, is left
            // out.
            Action show = () => { button.Text = ribbonButton.Label; button.Enabled = ribbonButton.Enabled; button.Visible = ribbonButton.Visible; };
            show();
            ribbonButton.Changed += delegate { Later(button, show); };
            button.Click += delegate { ribbonButton.PerformClick(); };
            return button;
        }

        private static Control DropDown(RibbonDropDown dropDown)
        {
            var combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 220, Name = dropDown.Name };
            bool filling = false;
            Action show = () =>
            {
                filling = true;
                combo.Items.Clear();
                foreach (var item in dropDown.Items) combo.Items.Add(item.Label ?? "");
                combo.SelectedIndex = dropDown.SelectedItemIndex < combo.Items.Count ? dropDown.SelectedItemIndex : -1;
                combo.Enabled = dropDown.Enabled;
                filling = false;
            };
            show();
            dropDown.Changed += delegate { Later(combo, show); };
            combo.SelectedIndexChanged += delegate { if (!filling) dropDown.Choose(combo.SelectedIndex); };
            var panel = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown };
            panel.Controls.Add(new Label { Text = dropDown.Label, AutoSize = true });
            panel.Controls.Add(combo);
            return panel;
        }

        /// <summary>Runs on the control's thread once the caller is done.</summary>
        public static void Later(Control control, Action action)
        {
            if (control.IsDisposed) return;
            if (control.IsHandleCreated) control.BeginInvoke(action);
            else action();
        }
    }
}
