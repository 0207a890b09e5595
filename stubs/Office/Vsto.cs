// Stand-in for the VSTO runtime (Microsoft.Office.Tools.*): the add-in base class with its
// Startup/Shutdown, the ribbon designer classes and the per-window ribbon instances that Outlook
// keeps (one set for the main window, one for each compose window). The host program calls
// OutlookAddInBase.StartUp/ShutDown and RibbonRuntime.RibbonsFor; the add-in calls the rest.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    internal static class NamespaceMarker { }
}

namespace Microsoft.Office.Tools
{
    public abstract class AddInBase
    {
        public event EventHandler Startup;
        public event EventHandler Shutdown;

        protected void OnStartup() { var h = Startup; if (h != null) h(this, EventArgs.Empty); }
        protected void OnShutdown() { var h = Shutdown; if (h != null) h(this, EventArgs.Empty); }
    }
}

namespace Microsoft.Office.Tools.Outlook
{
    using Microsoft.Office.Tools.Ribbon;
    using OutlookApp = Microsoft.Office.Interop.Outlook.Application;

    public class Factory
    {
        private readonly RibbonFactory ribbonFactory = new RibbonFactory();
        public RibbonFactory GetRibbonFactory() { return ribbonFactory; }
    }

    /// <summary>What VSTO gives an Outlook add-in: the host application, Startup/Shutdown and
    /// the ribbons of each window.</summary>
    public abstract class OutlookAddInBase : AddInBase
    {
        private OutlookApp host;

        protected OutlookAddInBase(Factory factory) { RibbonRuntime.Factory = factory.GetRibbonFactory(); }

        /// <summary>
        /// Both arguments are ignored and the application passed to StartUp is returned, whereas
        /// VSTO looks the host item up by the given type and cookie.
        /// </summary>
        protected T GetHostItem<T>(Type type, string cookie) { return (T)(object)host; }
        protected virtual void Initialize() { }
        protected virtual void InitializeDataBindings() { }
        protected virtual IRibbonExtension[] CreateRibbonObjects() { return new IRibbonExtension[0]; }

        /// <summary>For the host: load the add-in into this Outlook, as Outlook does at start.</summary>
        public void StartUp(OutlookApp application)
        {
            host = application;
            Initialize();
            RibbonRuntime.Prototypes = CreateRibbonObjects().OfType<RibbonBase>().Select(r => r.GetType()).ToArray();
            RibbonRuntime.RibbonsFor(application.ActiveExplorer());
            application.Inspectors.NewInspector += inspector => RibbonRuntime.RibbonsFor(inspector);
            OnStartup();
        }

        /// <summary>For the host: unload the add-in, as Outlook does when it closes.</summary>
        public void ShutDown() { OnShutdown(); }
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public interface IRibbonExtension { }

    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);
    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    public class RibbonControlEventArgs : EventArgs
    {
        public RibbonControlEventArgs(RibbonControl control) { Control = control; }
        public RibbonControl Control { get; private set; }
    }

    public class RibbonUIEventArgs : EventArgs { }

    /// <summary>The ribbons the runtime keeps per window (an Explorer or an Inspector).</summary>
    public static class RibbonRuntime
    {
        private static readonly Dictionary<object, List<RibbonBase>> byWindow = new Dictionary<object, List<RibbonBase>>();
        internal static RibbonFactory Factory;
        internal static Type[] Prototypes = new Type[0];

        /// <summary>The window's ribbons, made (and their Load raised) on first request for the
        /// ribbon types whose RibbonType fits the window.</summary>
        public static IList<RibbonBase> RibbonsFor(object window)
        {
            lock (byWindow)
            {
                List<RibbonBase> list;
                if (byWindow.TryGetValue(window, out list)) return list;
                list = new List<RibbonBase>();
                byWindow[window] = list;
                // Every Inspector is treated as a mail compose window in this stub, unlike
                // Outlook, which gives an inspector's ribbon an ID that depends on its item and
                // mode, such as Microsoft.Outlook.Mail.Read or Microsoft.Outlook.Contact.
                string kind = window is Microsoft.Office.Interop.Outlook.Inspector ? "Microsoft.Outlook.Mail.Compose" : "Microsoft.Outlook.Explorer";
                foreach (var type in Prototypes)
                {
                    var ribbon = (RibbonBase)Activator.CreateInstance(type, true);
                    if (!ribbon.RibbonType.Split(',').Select(s => s.Trim()).Contains(kind)) continue;
                    ribbon.Context = window;
                    list.Add(ribbon);
                }
                foreach (var ribbon in list) ribbon.RaiseLoad();
                return list;
            }
        }

        internal static T Find<T>(object window) where T : RibbonBase
        {
            lock (byWindow)
            {
                if (window != null) return RibbonsFor(window).OfType<T>().FirstOrDefault();
                return byWindow.Values.SelectMany(l => l).OfType<T>().FirstOrDefault();
            }
        }
    }

    public class RibbonFactory
    {
        public RibbonTab CreateRibbonTab() { return new RibbonTab(); }
        public RibbonGroup CreateRibbonGroup() { return new RibbonGroup(); }
        public RibbonButton CreateRibbonButton() { return new RibbonButton(); }
        public RibbonDropDown CreateRibbonDropDown() { return new RibbonDropDown(); }
        public RibbonDropDownItem CreateRibbonDropDownItem() { return new RibbonDropDownItem(); }
        public RibbonSeparator CreateRibbonSeparator() { return new RibbonSeparator(); }
    }

    public class RibbonBase : IRibbonExtension, System.ComponentModel.IComponent
    {
        public RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
            Tabs = new List<RibbonTab>();
        }

        public RibbonFactory Factory { get; private set; }
        public IList<RibbonTab> Tabs { get; private set; }
        public string Name { get; set; }
        public string RibbonType { get; set; }

        /// <summary>The window (Explorer or Inspector) this instance belongs to.</summary>
        public object Context { get; internal set; }

        public event RibbonUIEventHandler Load;
        internal void RaiseLoad() { var h = Load; if (h != null) h(this, new RibbonUIEventArgs()); }

        public System.ComponentModel.ISite Site { get; set; }
        public event EventHandler Disposed;
        public void Dispose() { var h = Disposed; if (h != null) h(this, EventArgs.Empty); }
        public void SuspendLayout() { }
        public void ResumeLayout(bool performLayout) { }
    }

    public abstract class RibbonCollectionBase
    {
        private object context;
        protected RibbonCollectionBase(RibbonFactory factory) { }

        protected T GetRibbon<T>() where T : RibbonBase { return RibbonRuntime.Find<T>(context); }

        protected T GetRibbonContextCollection<T>(object context) where T : RibbonCollectionBase
        {
            var collection = (T)Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public,
                null, new object[] { RibbonRuntime.Factory }, null);
            collection.context = context;
            return collection;
        }
    }

    public abstract class RibbonComponent
    {
        public string Name { get; set; }
        public object Tag { get; set; }

        /// <summary>For the host: something to draw changed.</summary>
        public event EventHandler Changed;
        protected void NotifyChanged() { var h = Changed; if (h != null) h(this, EventArgs.Empty); }
    }

    public class RibbonTab : RibbonComponent
    {
        public RibbonTab() { Groups = new List<RibbonGroup>(); }
        public string Label { get; set; }
        public IList<RibbonGroup> Groups { get; private set; }
        public void SuspendLayout() { }
        public void ResumeLayout(bool performLayout) { }
    }

    public class RibbonGroup : RibbonComponent
    {
        public RibbonGroup() { Items = new List<RibbonControl>(); }
        public string Label { get; set; }
        public IList<RibbonControl> Items { get; private set; }
        public void SuspendLayout() { }
        public void ResumeLayout(bool performLayout) { }
    }

    public abstract class RibbonControl : RibbonComponent
    {
        private string label;
        private bool enabled = true, visible = true;
        public string Label { get { return label; } set { label = value; NotifyChanged(); } }
        public bool Enabled { get { return enabled; } set { enabled = value; NotifyChanged(); } }
        public bool Visible { get { return visible; } set { visible = value; NotifyChanged(); } }
        public string ScreenTip { get; set; }
        public bool ShowImage { get; set; }
        public System.Drawing.Image Image { get; set; }
    }

    public class RibbonSeparator : RibbonControl { }

    public class RibbonButton : RibbonControl
    {
        public event RibbonControlEventHandler Click;

        /// <summary>For the host: the user clicked.</summary>
        public void PerformClick()
        {
            var h = Click;
            if (h != null && Enabled) h(this, new RibbonControlEventArgs(this));
        }
    }

    public class RibbonDropDownItem
    {
        public string Label { get; set; }
        public object Tag { get; set; }
    }

    public class RibbonDropDown : RibbonControl
    {
        private readonly DropDownItems items;
        private int selected;

        public RibbonDropDown() { items = new DropDownItems(this); }

        public IList<RibbonDropDownItem> Items { get { return items; } }
        public int SelectedItemIndex
        {
            get { return items.Count == 0 ? -1 : selected; }
            set { selected = value; NotifyChanged(); }
        }
        public RibbonDropDownItem SelectedItem
        {
            get { return selected >= 0 && selected < items.Count ? items[selected] : null; }
            set { selected = items.IndexOf(value); NotifyChanged(); }
        }

        public event RibbonControlEventHandler SelectionChanged;

        /// <summary>For the host: the user picked entry index (0-based).</summary>
        public void Choose(int index)
        {
            SelectedItemIndex = index;
            var h = SelectionChanged;
            if (h != null) h(this, new RibbonControlEventArgs(this));
        }

        private class DropDownItems : System.Collections.ObjectModel.Collection<RibbonDropDownItem>
        {
            private readonly RibbonDropDown owner;
            public DropDownItems(RibbonDropDown owner) { this.owner = owner; }
            protected override void InsertItem(int index, RibbonDropDownItem item) { base.InsertItem(index, item); owner.NotifyChanged(); }
            protected override void RemoveItem(int index) { base.RemoveItem(index); owner.NotifyChanged(); }
            protected override void ClearItems() { base.ClearItems(); owner.selected = 0; owner.NotifyChanged(); }
        }
    }
}
