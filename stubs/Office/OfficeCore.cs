// Stand-in for Office's CommandBars (Microsoft.Office.Core): the toolbars of an Outlook compose
// window as plain objects. The host program draws them and calls Execute/Choose when the user
// clicks; Changed tells it to draw again. Only the members the add-in and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Core
{
    public enum MsoControlType { msoControlButton = 1, msoControlEdit = 2, msoControlDropdown = 3, msoControlComboBox = 4, msoControlPopup = 10 }
    public enum MsoBarPosition { msoBarLeft = 0, msoBarTop = 1, msoBarRight = 2, msoBarBottom = 3, msoBarFloating = 4 }
    public enum MsoButtonStyle { msoButtonAutomatic = 0, msoButtonIcon = 1, msoButtonCaption = 2, msoButtonIconAndCaption = 3 }
    public enum MsoComboStyle { msoComboNormal = 0, msoComboLabel = 1 }
    public enum MsoEncoding { msoEncodingUTF8 = 65001 }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);
    public delegate void _CommandBarComboBoxEvents_ChangeEventHandler(CommandBarComboBox Ctrl);

    public class CommandBars : IEnumerable
    {
        private readonly List<CommandBar> bars = new List<CommandBar>();

        /// <summary>For the host: something on a bar changed.</summary>
        public event EventHandler Changed;

        internal void NotifyChanged()
        {
            var handler = Changed;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        public int Count { get { return bars.Count; } }

        /// <summary>By name or 1-based position; an unknown one throws, as in Office.</summary>
        public CommandBar this[object Index]
        {
            get
            {
                var bar = Index is int ? bars[(int)Index - 1] : bars.FirstOrDefault(b => b.Name == (string)Index);
                if (bar == null) throw new ArgumentException("Invalid procedure call or argument: " + Index);
                return bar;
            }
        }

        public CommandBar Add(object Name, object Position, object MenuBar, object Temporary)
        {
            var bar = new CommandBar(this) { Name = Name as string ?? "Custom " + (bars.Count + 1) };
            if (Position is MsoBarPosition) bar.Position = (MsoBarPosition)Position;
            bars.Add(bar);
            NotifyChanged();
            return bar;
        }

        internal void Remove(CommandBar bar)
        {
            bars.Remove(bar);
            NotifyChanged();
        }

        public IEnumerator GetEnumerator() { return bars.ToList().GetEnumerator(); }
    }

    public class CommandBar
    {
        private readonly CommandBars owner;
        private bool visible;
        internal CommandBar(CommandBars owner)
        {
            this.owner = owner;
            Controls = new CommandBarControls(this);
            Position = MsoBarPosition.msoBarTop;
            Enabled = true;
        }

        internal void NotifyChanged() { owner.NotifyChanged(); }

        public string Name { get; set; }
        public MsoBarPosition Position { get; set; }
        public bool Enabled { get; set; }
        public bool Visible { get { return visible; } set { visible = value; NotifyChanged(); } }
        public CommandBarControls Controls { get; private set; }

        /// <summary>The first control, here or in its popups when Recursive, that matches every
        /// given criterion (Type.Missing matches all).</summary>
        public CommandBarControl FindControl(object Type, object Id, object Tag, object Visible, object Recursive)
        {
            bool recursive = Recursive is bool && (bool)Recursive;
            // Id is ignored, so a search by a built-in control's ID matches the first control
            // meeting the other criteria; Office also matches Id.
            return Find(Controls, Type, Tag, Visible, recursive);
        }

        private static CommandBarControl Find(CommandBarControls controls, object type, object tag, object visible, bool recursive)
        {
            foreach (CommandBarControl c in controls)
            {
                if ((type is MsoControlType ? c.Type == (MsoControlType)type : true)
                    && (tag is string ? c.Tag == (string)tag : true)
                    && (visible is bool && (bool)visible ? c.Visible : true))
                    return c;
                var popup = c as CommandBarPopup;
                if (recursive && popup != null)
                {
                    var found = Find(popup.Controls, type, tag, visible, true);
                    if (found != null) return found;
                }
            }
            return null;
        }

        public void Delete() { owner.Remove(this); }
    }

    public class CommandBarControls : IEnumerable
    {
        private readonly List<CommandBarControl> list = new List<CommandBarControl>();
        private readonly CommandBar bar;
        internal CommandBarControls(CommandBar bar) { this.bar = bar; }

        public int Count { get { return list.Count; } }

        /// <summary>By caption or 1-based position; an unknown one throws.</summary>
        public CommandBarControl this[object Index]
        {
            get
            {
                var c = Index is int ? list[(int)Index - 1] : list.FirstOrDefault(x => x.Caption == (string)Index);
                if (c == null) throw new ArgumentException("Invalid procedure call or argument: " + Index);
                return c;
            }
        }

        public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
        {
            // Id is ignored: the control is always a custom one, where Office adds the built-in
            // control whose Id is given.
            MsoControlType type = Type is MsoControlType ? (MsoControlType)Type : MsoControlType.msoControlButton;
            CommandBarControl c;
            switch (type)
            {
                case MsoControlType.msoControlComboBox:
                case MsoControlType.msoControlDropdown:
                    c = new CommandBarComboBox(); break;
                case MsoControlType.msoControlPopup:
                    c = new CommandBarPopup(); break;
                default:
                    c = new CommandBarButton(); break;
            }
            c.Type = type;
            c.bar = bar;
            c.owner = this;
            if (Parameter is string) c.Parameter = (string)Parameter;
            if (Before is int && (int)Before >= 1 && (int)Before <= list.Count) list.Insert((int)Before - 1, c);
            else list.Add(c);
            bar.NotifyChanged();
            return c;
        }

        internal void Remove(CommandBarControl c)
        {
            list.Remove(c);
            bar.NotifyChanged();
        }

        public IEnumerator GetEnumerator() { return list.ToList().GetEnumerator(); }
    }

    public class CommandBarControl
    {
        internal CommandBar bar;
        internal CommandBarControls owner;
        private string caption;
        private bool visible = true;
        private bool enabled = true;

        internal void NotifyChanged() { if (bar != null) bar.NotifyChanged(); }

        public MsoControlType Type { get; internal set; }
        public string Caption { get { return caption; } set { caption = value; NotifyChanged(); } }
        public string Tag { get; set; }
        public string TooltipText { get; set; }
        public string DescriptionText { get; set; }
        public string Parameter { get; set; }
        public int Width { get; set; }
        public bool BeginGroup { get; set; }
        public bool Visible { get { return visible; } set { visible = value; NotifyChanged(); } }
        public bool Enabled { get { return enabled; } set { enabled = value; NotifyChanged(); } }

        public void Delete(object Temporary) { if (owner != null) owner.Remove(this); }

        /// <summary>What a click does.</summary>
        public virtual void Execute() { }
    }

    public class CommandBarButton : CommandBarControl
    {
        private System.Drawing.Image picture;
        public MsoButtonStyle Style { get; set; }
        public int FaceId { get; set; }

        /// <summary>The button's image (an IPictureDisp in Office).</summary>
        public System.Drawing.Image Picture { get { return picture; } set { picture = value; NotifyChanged(); } }

        public event _CommandBarButtonEvents_ClickEventHandler Click;

        public override void Execute()
        {
            var handler = Click;
            bool cancel = false;
            if (handler != null && Enabled) handler(this, ref cancel);
        }
    }

    public class CommandBarComboBox : CommandBarControl
    {
        private readonly List<string> items = new List<string>();
        private int listIndex;

        public MsoComboStyle Style { get; set; }
        public int DropDownWidth { get; set; }
        public int DropDownLines { get; set; }
        public int ListCount { get { return items.Count; } }

        /// <summary>Office's accessibility child count; for a combo box, its entries.</summary>
        public int accChildCount { get { return items.Count; } }

        /// <summary>1-based; 0 is no selection.</summary>
        public int ListIndex
        {
            get { return listIndex; }
            set
            {
                if (value < 0 || value > items.Count) throw new ArgumentException("Invalid procedure call or argument");
                listIndex = value;
                NotifyChanged();
            }
        }

        public string Text
        {
            get { return listIndex > 0 ? items[listIndex - 1] : ""; }
            // Text that is not an entry is dropped, leaving ListIndex 0 and Text empty; an Office
            // combo box keeps typed text.
            set { listIndex = items.IndexOf(value) + 1; NotifyChanged(); }
        }

        public string get_List(int Index) { return items[Index - 1]; }

        public void AddItem(string Text, object Index)
        {
            if (Index is int && (int)Index >= 1 && (int)Index <= items.Count) items.Insert((int)Index - 1, Text);
            else items.Add(Text);
            NotifyChanged();
        }

        public void RemoveItem(int Index)
        {
            items.RemoveAt(Index - 1);
            if (listIndex > items.Count || listIndex == Index) listIndex = 0;
            else if (listIndex > Index) listIndex--;
            NotifyChanged();
        }

        public void Clear()
        {
            items.Clear();
            listIndex = 0;
            NotifyChanged();
        }

        public event _CommandBarComboBoxEvents_ChangeEventHandler Change;

        /// <summary>For the host: the user picked entry listIndex (1-based).</summary>
        public void Choose(int listIndex)
        {
            ListIndex = listIndex;
            var handler = Change;
            if (handler != null) handler(this);
        }
    }

    public class CommandBarPopup : CommandBarControl
    {
        private CommandBarControls controls;
        public CommandBarControls Controls
        {
            get
            {
                if (controls == null) controls = new CommandBarControls(bar);
                return controls;
            }
        }
    }
}
