// Stand-in for DevExpress, written for this project: replaces DevExpress.XtraEditors.Repository
// (the editor settings: the Properties of TextEdit, CheckEdit and ComboBoxEdit, and the
// repository items a grid column uses as its cell editor) and PersistentRepository.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>Settings of an editor: of one control (its Properties) or of a grid column's cells.</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        public string Name { get; set; } = string.Empty;

        public bool AutoHeight { get; set; } = true;

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
            OnEndInit();
        }

        internal virtual void OnEndInit()
        {
        }
    }

    /// <summary>Text editor settings; ReadOnly applies to the owning TextEdit, the colours to grid cells.</summary>
    public class RepositoryItemTextEdit : RepositoryItem
    {
        private readonly TextEdit owner;
        private bool readOnly;

        public RepositoryItemTextEdit()
        {
            Appearance = new AppearanceObject();
            AppearanceFocused = new AppearanceObject();
        }

        internal RepositoryItemTextEdit(TextEdit owner) : this()
        {
            this.owner = owner;
        }

        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                if (owner != null)
                    owner.ReadOnly = value;
            }
        }

        public bool AllowFocused { get; set; } = true;

        public AppearanceObject Appearance { get; private set; }

        public AppearanceObject AppearanceFocused { get; private set; }
    }

    /// <summary>
    /// Check box settings. As a grid column's editor it makes the column's cells check boxes;
    /// EditValueChanged is raised with the cell's editor (a CheckEdit holding the new value)
    /// as sender when the user ticks or clears a cell.
    /// </summary>
    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private readonly CheckEdit owner;
        private string caption = string.Empty;

        public RepositoryItemCheckEdit()
        {
        }

        internal RepositoryItemCheckEdit(CheckEdit owner)
        {
            this.owner = owner;
        }

        public event EventHandler EditValueChanged;

        public string Caption
        {
            get { return owner != null ? owner.Text : caption; }
            set
            {
                caption = value;
                if (owner != null)
                    owner.Text = value;
            }
        }

        internal void RaiseEditValueChanged(object editor, EventArgs e)
        {
            EventHandler handler = EditValueChanged;
            if (handler != null)
                handler(editor, e);
        }
    }

    /// <summary>Settings of a ComboBoxEdit: its items, buttons and whether its text can be typed.</summary>
    public class RepositoryItemComboBox : RepositoryItem
    {
        private readonly ComboBoxEdit owner;
        private TextEditStyles textEditStyle;

        internal RepositoryItemComboBox(ComboBoxEdit owner)
        {
            this.owner = owner;
            Buttons = new List<EditorButton>();
        }

        /// <summary>The combo box's own item list.</summary>
        public ComboBox.ObjectCollection Items { get { return owner.Items; } }

        public List<EditorButton> Buttons { get; private set; }

        public TextEditStyles TextEditStyle
        {
            get { return textEditStyle; }
            set
            {
                textEditStyle = value;
                owner.DropDownStyle = value == TextEditStyles.DisableTextEditor
                    ? ComboBoxStyle.DropDownList
                    : ComboBoxStyle.DropDown;
                owner.SyncSelection();
            }
        }

        internal override void OnEndInit()
        {
            owner.SyncSelection();
        }
    }

    /// <summary>A set of repository items shared by several grids (a component of the form).</summary>
    public class PersistentRepository : Component
    {
        public PersistentRepository(IContainer container)
        {
            Items = new List<RepositoryItem>();
            if (container != null)
                container.Add(this);
        }

        public List<RepositoryItem> Items { get; private set; }
    }
}
