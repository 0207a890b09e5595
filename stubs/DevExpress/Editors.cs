// Stand-in for DevExpress, written for this project: replaces the DevExpress.XtraEditors
// controls the add-in uses (XtraForm, SimpleButton, TextEdit, MemoEdit, CheckEdit,
// ComboBoxEdit) and the DevExpress.XtraEditors.Controls enums and editor button.
// Each control is the nearest Windows Forms control plus the members the add-in calls.
using System;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>A form with look-and-feel settings and an appearance (its back and fore colour).</summary>
    public class XtraForm : Form
    {
        public XtraForm()
        {
            LookAndFeel = new UserLookAndFeel();
            Appearance = new AppearanceObject();
            Appearance.Changed += delegate { ApplyAppearance(); };
        }

        public UserLookAndFeel LookAndFeel { get; private set; }

        public AppearanceObject Appearance { get; private set; }

        private void ApplyAppearance()
        {
            if (Appearance.Options.UseBackColor && !Appearance.BackColor.IsEmpty)
                BackColor = Appearance.BackColor;
            if (Appearance.Options.UseForeColor && !Appearance.ForeColor.IsEmpty)
                ForeColor = Appearance.ForeColor;
        }
    }

    /// <summary>A push button with look-and-feel, appearance, border style and a tooltip.</summary>
    public class SimpleButton : Button
    {
        private readonly ToolTipHolder toolTip = new ToolTipHolder();

        public SimpleButton()
        {
            LookAndFeel = new UserLookAndFeel();
            Appearance = new AppearanceObject();
            Appearance.Changed += delegate { ApplyAppearance(); };
        }

        public UserLookAndFeel LookAndFeel { get; private set; }

        public AppearanceObject Appearance { get; private set; }

        public BorderStyles ButtonStyle { get; set; }

        public string ToolTip
        {
            get { return toolTip.Text; }
            set { toolTip.Set(this, value); }
        }

        private static readonly System.Reflection.FieldInfo FormIsModal =
            typeof(Form).GetField("is_modal", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

        /// <summary>
        /// As on Windows: the dialog's result is set before the Click handlers and the dialog
        /// closes after them, so a handler may take the result back (Mono would close at once).
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            Form form = FindForm();
            DialogResult result = DialogResult;
            if (form == null || result == DialogResult.None || !form.Modal || FormIsModal == null)
            {
                base.OnClick(e);
                return;
            }
            FormIsModal.SetValue(form, false);
            DialogResult = DialogResult.None;
            try
            {
                form.DialogResult = result;
                base.OnClick(e);
            }
            finally
            {
                DialogResult = result;
                FormIsModal.SetValue(form, true);
            }
            if (form.DialogResult != DialogResult.None)
            {
                form.DialogResult = form.DialogResult;
            }
        }

        private void ApplyAppearance()
        {
            if (Appearance.Options.UseForeColor && !Appearance.ForeColor.IsEmpty)
                ForeColor = Appearance.ForeColor;
            if (Appearance.Options.UseBackColor && !Appearance.BackColor.IsEmpty)
                BackColor = Appearance.BackColor;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                toolTip.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>A single-line text box whose Properties hold ReadOnly.</summary>
    public class TextEdit : TextBox
    {
        public TextEdit()
        {
            Properties = new RepositoryItemTextEdit(this);
        }

        public RepositoryItemTextEdit Properties { get; private set; }
    }

    /// <summary>A multi-line text box with a vertical scroll bar.</summary>
    public class MemoEdit : TextEdit
    {
        public MemoEdit()
        {
            Multiline = true;
            AcceptsReturn = true;
            WordWrap = true;
            ScrollBars = ScrollBars.Vertical;
        }
    }

    /// <summary>A check box whose value is EditValue (a bool) and whose caption is Properties.Caption.</summary>
    public class CheckEdit : CheckBox
    {
        private readonly ToolTipHolder toolTip = new ToolTipHolder();

        public CheckEdit()
        {
            Properties = new RepositoryItemCheckEdit(this);
        }

        public RepositoryItemCheckEdit Properties { get; private set; }

        public object EditValue
        {
            get { return Checked; }
            set { Checked = value is bool && (bool)value; }
        }

        public string ToolTip
        {
            get { return toolTip.Text; }
            set { toolTip.Set(this, value); }
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            Properties.RaiseEditValueChanged(this, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                toolTip.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A combo box whose value is EditValue. Properties.Items are the combo box's own items;
    /// Properties.TextEditStyle = DisableTextEditor makes it a drop-down list. An EditValue set
    /// before its item is added is selected once the item is there (at the latest when the
    /// designer ends the initialisation of Properties).
    /// </summary>
    public class ComboBoxEdit : ComboBox
    {
        private object editValue;

        public ComboBoxEdit()
        {
            Properties = new RepositoryItemComboBox(this);
        }

        public RepositoryItemComboBox Properties { get; private set; }

        public object EditValue
        {
            get { return editValue; }
            set
            {
                editValue = value;
                SyncSelection();
            }
        }

        /// <summary>Selects the item equal to EditValue, or shows it as text where typing is allowed.</summary>
        internal void SyncSelection()
        {
            int index = editValue == null ? -1 : Items.IndexOf(editValue);
            if (index >= 0)
            {
                if (SelectedIndex != index)
                    SelectedIndex = index;
            }
            else if (DropDownStyle != ComboBoxStyle.DropDownList)
            {
                Text = editValue == null ? string.Empty : editValue.ToString();
            }
            else if (SelectedIndex != -1)
            {
                SelectedIndex = -1;
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (SelectedIndex >= 0)
                editValue = SelectedItem;
            base.OnSelectedIndexChanged(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (DropDownStyle != ComboBoxStyle.DropDownList && SelectedIndex < 0 && Focused)
                editValue = Text;
            base.OnTextChanged(e);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            SyncSelection();
        }
    }

    /// <summary>The grid's record navigator; the add-in only names it, and it is never shown.</summary>
    public class ControlNavigator
    {
        internal ControlNavigator()
        {
        }

        public string Name { get; set; } = string.Empty;
    }

    /// <summary>Holds the Windows Forms tooltip of one control.</summary>
    internal sealed class ToolTipHolder : IDisposable
    {
        private System.Windows.Forms.ToolTip tip;

        public string Text { get; private set; }

        public void Set(Control control, string text)
        {
            Text = text;
            if (tip == null)
                tip = new System.Windows.Forms.ToolTip();
            tip.SetToolTip(control, text);
        }

        public void Dispose()
        {
            if (tip != null)
            {
                tip.Dispose();
                tip = null;
            }
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    /// <summary>Kinds of editor button; the add-in uses the combo box arrow.</summary>
    public enum ButtonPredefines
    {
        Combo
    }

    /// <summary>Whether the text of an editor can be typed in.</summary>
    public enum TextEditStyles
    {
        Standard,
        DisableTextEditor
    }

    /// <summary>Border style of a button; the add-in uses the default.</summary>
    public enum BorderStyles
    {
        Default
    }

    /// <summary>A button of an editor (the combo box arrow, which the Windows Forms combo box draws itself).</summary>
    public class EditorButton
    {
        public EditorButton(ButtonPredefines kind)
        {
            Kind = kind;
        }

        internal ButtonPredefines Kind { get; private set; }
    }
}
