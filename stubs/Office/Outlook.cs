// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook). Outlook itself
// cannot run here: this is an in-memory store of folders and items, loaded from and saved to one
// XML file (OutlookStore.FilePath), with mail items, inspectors and the Application events the
// add-in and the host program use. Only the members they call are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders
    {
        olFolderDeletedItems = 3, olFolderOutbox = 4, olFolderSentMail = 5, olFolderInbox = 6,
        olFolderContacts = 10, olFolderDrafts = 16, olFolderSuggestedContacts = 30
    }
    public enum OlItemType { olMailItem = 0, olContactItem = 2 }
    public enum OlBodyFormat { olFormatUnspecified = 0, olFormatPlain = 1, olFormatHTML = 2, olFormatRichText = 3 }
    public enum OlImportance { olImportanceLow = 0, olImportanceNormal = 1, olImportanceHigh = 2 }
    public enum OlMailRecipientType { olOriginator = 0, olTo = 1, olCC = 2, olBCC = 3 }
    public enum OlInspectorClose { olSave = 0, olDiscard = 1, olPromptForSave = 2 }
    public enum OlUserPropertyType { olText = 1, olNumber = 3, olDateTime = 5, olYesNo = 6 }
    public enum OlAddressEntryUserType
    {
        olExchangeUserAddressEntry = 0, olExchangeDistributionListAddressEntry = 1,
        olExchangeRemoteUserAddressEntry = 5, olSmtpAddressEntry = 30
    }

    public delegate void ApplicationEvents_11_ItemSendEventHandler(object Item, ref bool Cancel);
    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);
    public delegate void InspectorEvents_10_ActivateEventHandler();
    public delegate void InspectorEvents_10_CloseEventHandler();
    public delegate void ItemEvents_10_PropertyChangeEventHandler(string Name);

    /// <summary>Every instance is the same running Outlook: all share OutlookStore.</summary>
    public class Application
    {
        public NameSpace Session { get { return OutlookStore.Namespace; } }
        public NameSpace GetNamespace(string Type) { return OutlookStore.Namespace; }
        /// <summary>
        /// A fixed string; Outlook reports the version that is installed.
        /// </summary>
        public string Version { get { return "14.0.0.7015"; } }
        public Inspectors Inspectors { get { return OutlookStore.Inspectors; } }
        public Explorer ActiveExplorer() { return OutlookStore.Explorer; }
        public Inspector ActiveInspector() { return OutlookStore.Inspectors.Active; }

        public object CreateItem(OlItemType ItemType)
        {
            if (ItemType == OlItemType.olContactItem) return new ContactItem();
            return new MailItem();
        }

        public event ApplicationEvents_11_ItemSendEventHandler ItemSend
        {
            add { OutlookStore.ItemSend += value; }
            remove { OutlookStore.ItemSend -= value; }
        }
    }

    public class Explorer
    {
        public string Caption { get { return "Inbox - Outlook"; } }
    }

    public class NameSpace
    {
        internal readonly Dictionary<OlDefaultFolders, Folder> Defaults = new Dictionary<OlDefaultFolders, Folder>();
        internal Folder Root;
        private readonly Store store = new Store();

        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
        {
            Folder f;
            return Defaults.TryGetValue(FolderType, out f) ? f : null;
        }
        public Recipient CurrentUser
        {
            get { return string.IsNullOrEmpty(OutlookStore.UserAddress) ? null : new Recipient(OutlookStore.UserAddress); }
        }
        /// <summary>
        /// Always online here; Outlook reports its real connection state.
        /// </summary>
        public bool Offline { get { return false; } }
        public Store DefaultStore { get { return store; } }
        public Folders Folders { get { return Root.Folders; } }
    }

    public class Store
    {
        public MAPIFolder GetRootFolder() { return OutlookStore.Namespace.Root; }
    }

    public class MAPIFolder
    {
        internal readonly List<object> items = new List<object>();
        internal readonly List<Folder> folders = new List<Folder>();
        internal MAPIFolder parent;

        public string Name { get; set; }
        public OlItemType DefaultItemType { get; set; }
        public bool ShowAsOutlookAB { get; set; }
        public object Parent { get { return parent; } }
        public Items Items { get { return new Items(this); } }
        public Folders Folders { get { return new Folders(this); } }
        public string FolderPath { get { return parent == null ? "\\\\" + Name : parent.FolderPath + "\\" + Name; } }
    }

    public class Folder : MAPIFolder { }

    public class Folders : IEnumerable
    {
        private readonly MAPIFolder owner;
        internal Folders(MAPIFolder owner) { this.owner = owner; }

        public int Count { get { return owner.folders.Count; } }

        /// <summary>By 1-based position or by name; an unknown name throws, as in Outlook.</summary>
        public MAPIFolder this[object Index]
        {
            get
            {
                if (Index is int) return owner.folders[(int)Index - 1];
                var f = owner.folders.FirstOrDefault(x => x.Name == (string)Index);
                if (f == null) throw new ArgumentException("The folder " + Index + " does not exist.");
                return f;
            }
        }

        public MAPIFolder Add(string Name, object Type)
        {
            if (owner.folders.Any(x => x.Name == Name)) throw new InvalidOperationException("A folder named " + Name + " exists.");
            var f = new Folder { Name = Name, parent = owner };
            // Only olFolderContacts is honoured as a given type and any other becomes a mail
            // folder, where Outlook creates the folder type that was asked for.
            f.DefaultItemType = (Type is OlDefaultFolders && (OlDefaultFolders)Type == OlDefaultFolders.olFolderContacts)
                || (Type == null || Type == System.Type.Missing) && owner.DefaultItemType == OlItemType.olContactItem
                ? OlItemType.olContactItem : OlItemType.olMailItem;
            owner.folders.Add(f);
            OutlookStore.Save();
            return f;
        }

        public IEnumerator GetEnumerator() { return owner.folders.ToList().GetEnumerator(); }
    }

    public class Items : IEnumerable
    {
        private readonly MAPIFolder owner;
        internal Items(MAPIFolder owner) { this.owner = owner; }

        public int Count { get { return owner.items.Count; } }
        public object this[object Index] { get { return owner.items[Convert.ToInt32(Index) - 1]; } }

        /// <summary>A new item in this folder; it is written to the file on Save.</summary>
        public object Add(object Type)
        {
            OlItemType type = Type is OlItemType ? (OlItemType)Type : owner.DefaultItemType;
            OutlookItem item = type == OlItemType.olContactItem ? (OutlookItem)new ContactItem() : new MailItem();
            item.MoveInto(owner);
            return item;
        }

        public IEnumerator GetEnumerator() { return owner.items.ToList().GetEnumerator(); }
    }

    /// <summary>What contacts and mails share: place in a folder, times, Save, Move, Delete.</summary>
    public abstract class OutlookItem
    {
        internal MAPIFolder folder;
        public string EntryID { get; internal set; }
        public DateTime CreationTime { get; internal set; }
        public DateTime LastModificationTime { get; internal set; }
        public object Parent { get { return folder; } }

        protected OutlookItem()
        {
            EntryID = Guid.NewGuid().ToString("N");
            CreationTime = LastModificationTime = DateTime.Now;
        }

        internal void MoveInto(MAPIFolder target)
        {
            if (folder != null) folder.items.Remove(this);
            folder = target;
            if (target != null) target.items.Add(this);
        }

        public void Save()
        {
            LastModificationTime = DateTime.Now;
            if (folder == null) MoveInto(DefaultFolder());
            OutlookStore.Save();
        }

        public object Move(MAPIFolder DestFldr)
        {
            MoveInto(DestFldr);
            OutlookStore.Save();
            return this;
        }

        public void Delete()
        {
            MoveInto(null);
            OutlookStore.Save();
        }

        internal abstract MAPIFolder DefaultFolder();
    }

    public class ContactItem : OutlookItem
    {
        private string fullName;
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FullName
        {
            get { return fullName ?? ((FirstName ?? "") + " " + (LastName ?? "")).Trim(); }
            set { fullName = value; }
        }
        public string CompanyName { get; set; }
        public string JobTitle { get; set; }
        public string Department { get; set; }
        public string Body { get; set; }
        public string Email1Address { get; set; }
        public string Email2Address { get; set; }
        public string BusinessTelephoneNumber { get; set; }
        public string Business2TelephoneNumber { get; set; }
        public string BusinessFaxNumber { get; set; }
        public string BusinessAddressStreet { get; set; }
        public string BusinessAddressCity { get; set; }
        public string BusinessAddressState { get; set; }
        public string BusinessAddressPostalCode { get; set; }
        public string BusinessAddressCountry { get; set; }
        public UserProperties UserProperties { get; private set; }

        public ContactItem() { UserProperties = new UserProperties(); }

        public object Copy()
        {
            var copy = (ContactItem)MemberwiseClone();
            copy.EntryID = Guid.NewGuid().ToString("N");
            copy.UserProperties = UserProperties.Clone();
            copy.folder = null;
            copy.MoveInto(folder);
            OutlookStore.Save();
            return copy;
        }

        internal override MAPIFolder DefaultFolder() { return OutlookStore.Namespace.GetDefaultFolder(OlDefaultFolders.olFolderContacts); }
    }

    public class UserProperties : IEnumerable
    {
        internal readonly List<UserProperty> list = new List<UserProperty>();
        public int Count { get { return list.Count; } }

        public UserProperty Find(string Name, object Custom)
        {
            // Custom is ignored and only user properties are searched; Outlook, given false, looks
            // among the item's built-in properties instead.
            return list.FirstOrDefault(p => string.Equals(p.Name, Name, StringComparison.OrdinalIgnoreCase));
        }

        public UserProperty Add(string Name, OlUserPropertyType Type, object AddToFolderFields, object DisplayFormat)
        {
            if (Find(Name, null) != null) throw new InvalidOperationException("The property " + Name + " exists.");
            var p = new UserProperty(this) { Name = Name, Type = Type };
            list.Add(p);
            return p;
        }

        internal UserProperties Clone()
        {
            var c = new UserProperties();
            foreach (var p in list) c.list.Add(new UserProperty(c) { Name = p.Name, Type = p.Type, Value = p.Value });
            return c;
        }

        public IEnumerator GetEnumerator() { return list.ToList().GetEnumerator(); }
    }

    public class UserProperty
    {
        private readonly UserProperties owner;
        private object value;
        internal UserProperty(UserProperties owner) { this.owner = owner; }
        public string Name { get; internal set; }
        public OlUserPropertyType Type { get; internal set; }

        /// <summary>Stored in the property's type, as Outlook converts it.</summary>
        public object Value
        {
            get
            {
                if (value != null) return value;
                switch (Type)
                {
                    case OlUserPropertyType.olNumber: return 0d;
                    case OlUserPropertyType.olYesNo: return false;
                    case OlUserPropertyType.olDateTime: return new DateTime(4501, 1, 1);
                    default: return "";
                }
            }
            set
            {
                switch (Type)
                {
                    case OlUserPropertyType.olNumber: this.value = Convert.ToDouble(value); break;
                    case OlUserPropertyType.olYesNo: this.value = Convert.ToBoolean(value); break;
                    case OlUserPropertyType.olDateTime: this.value = Convert.ToDateTime(value); break;
                    default: this.value = value == null ? null : Convert.ToString(value); break;
                }
            }
        }

        public void Delete() { owner.list.Remove(this); }
    }

    public class _MailItem : OutlookItem
    {
        private string htmlBody = "<html><body></body></html>";
        internal Inspector inspector;

        public string Subject { get; set; }
        public OlBodyFormat BodyFormat { get; set; }
        public OlImportance Importance { get; set; }
        public DateTime DeferredDeliveryTime { get; set; }
        public bool Sent { get; private set; }
        public DateTime SentOn { get; private set; }
        public Recipients Recipients { get; private set; }
        public Attachments Attachments { get; private set; }

        public _MailItem()
        {
            BodyFormat = OlBodyFormat.olFormatHTML;
            Importance = OlImportance.olImportanceNormal;
            DeferredDeliveryTime = new DateTime(4501, 1, 1);
            Recipients = new Recipients(OnPropertyChange);
            Attachments = new Attachments();
        }

        public event ItemEvents_10_PropertyChangeEventHandler PropertyChange;

        private void OnPropertyChange(string name)
        {
            var handler = PropertyChange;
            if (handler != null) handler(name);
        }

        public string HTMLBody
        {
            get { return htmlBody; }
            set
            {
                htmlBody = value ?? "";
                OnPropertyChange("HTMLBody");
            }
        }

        /// <summary>The text of the HTML body.</summary>
        public string Body
        {
            get { return System.Net.WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(htmlBody, "<(br|/p|/tr|/div)[^>]*>", "\n", RegexOptions.IgnoreCase), "<[^>]*>", "")).Trim(); }
            set { HTMLBody = "<html><body>" + System.Net.WebUtility.HtmlEncode(value ?? "").Replace("\n", "<br>") + "</body></html>"; }
        }

        public string To { get { return Recipients.Names(OlMailRecipientType.olTo); } set { Recipients.Replace(OlMailRecipientType.olTo, value); } }
        public string CC { get { return Recipients.Names(OlMailRecipientType.olCC); } set { Recipients.Replace(OlMailRecipientType.olCC, value); } }
        public string BCC { get { return Recipients.Names(OlMailRecipientType.olBCC); } set { Recipients.Replace(OlMailRecipientType.olBCC, value); } }

        public Inspector GetInspector
        {
            get
            {
                if (inspector == null) inspector = new Inspector((MailItem)this);
                return inspector;
            }
        }

        /// <summary>Shows the item in a compose window (the host's NewInspector handler).</summary>
        public void Display(object Modal = null)
        {
            // Modal is ignored, so this never blocks, unlike a modal Display in Outlook.
            OutlookStore.Inspectors.Open(GetInspector);
        }

        public MailItem Copy()
        {
            // The copy belongs to no folder until it is saved and keeps only the attachments'
            // names; Outlook files its copy in the original's folder.
            var copy = new MailItem
            {
                Subject = Subject, BodyFormat = BodyFormat, Importance = Importance,
                DeferredDeliveryTime = DeferredDeliveryTime, htmlBody = htmlBody
            };
            foreach (Recipient r in Recipients) copy.Recipients.AddCopy(r);
            foreach (Attachment a in Attachments) copy.Attachments.Add(a.DisplayName);
            return copy;
        }

        /// <summary>Raises ItemSend, as Outlook does; unless a handler cancels, files the mail in
        /// Sent Items (Outbox while its delivery is deferred) and closes its window.</summary>
        public void Send()
        {
            // Only an empty recipient list is refused; unresolved names are sent anyway, whereas
            // Outlook refuses to send them.
            if (Recipients.Count == 0) throw new InvalidOperationException("Outlook does not recognize one or more names.");
            bool cancel = false;
            var handler = OutlookStore.ItemSend;
            if (handler != null) handler(this, ref cancel);
            if (cancel) return;
            Sent = true;
            SentOn = DateTime.Now;
            var target = DeferredDeliveryTime.Year < 4501 && DeferredDeliveryTime > DateTime.Now
                ? OlDefaultFolders.olFolderOutbox : OlDefaultFolders.olFolderSentMail;
            MoveInto(OutlookStore.Namespace.GetDefaultFolder(target));
            OutlookStore.Save();
            if (inspector != null) inspector.Close(OlInspectorClose.olDiscard);
        }

        public void Close(OlInspectorClose SaveMode)
        {
            if (inspector != null) inspector.Close(SaveMode);
        }

        internal override MAPIFolder DefaultFolder() { return OutlookStore.Namespace.GetDefaultFolder(OlDefaultFolders.olFolderDrafts); }
    }

    public class MailItem : _MailItem { }

    public class Recipients : IEnumerable
    {
        private readonly List<Recipient> list = new List<Recipient>();
        private readonly Action<string> changed;
        internal Recipients(Action<string> changed) { this.changed = changed; }
        public int Count { get { return list.Count; } }
        public Recipient this[object Index] { get { return list[Convert.ToInt32(Index) - 1]; } }

        public Recipient Add(string Name)
        {
            var r = new Recipient(Name) { owner = this };
            list.Add(r);
            changed("Recipients");
            return r;
        }

        public void Remove(int Index) { list.RemoveAt(Index - 1); changed("Recipients"); }
        public bool ResolveAll() { return list.All(r => r.Resolve()); }

        internal void AddCopy(Recipient r)
        {
            list.Add(new Recipient(r.Name) { owner = this, Type = r.Type, Address = r.Address });
        }

        internal void Delete(Recipient r) { list.Remove(r); changed("Recipients"); }

        internal string Names(OlMailRecipientType type)
        {
            return string.Join("; ", list.Where(r => r.Type == (int)type).Select(r => r.Name));
        }

        internal void Replace(OlMailRecipientType type, string value)
        {
            list.RemoveAll(r => r.Type == (int)type);
            foreach (string part in Recipient.Split(value))
            {
                Add(part).Type = (int)type;
            }
        }

        public IEnumerator GetEnumerator() { return list.ToList().GetEnumerator(); }
    }

    public class Recipient
    {
        internal Recipients owner;
        private static readonly Regex Angle = new Regex(@"^\s*""?([^""<]*?)""?\s*<([^>]+)>\s*$");

        public Recipient(string name)
        {
            Name = (name ?? "").Trim();
            Type = (int)OlMailRecipientType.olTo;
            var m = Angle.Match(Name);
            if (m.Success)
            {
                Address = m.Groups[2].Value.Trim();
                Name = m.Groups[1].Value.Trim().Length > 0 ? m.Groups[1].Value.Trim() : Address;
            }
            else if (Name.Contains("@"))
            {
                Address = Name;
            }
        }

        public string Name { get; private set; }
        public string Address { get; internal set; }
        public int Type { get; set; }
        public bool Resolved { get { return Address != null && Address.Contains("@"); } }

        /// <summary>An address resolves itself; a name resolves to the contact that has it.</summary>
        public bool Resolve()
        {
            if (Resolved) return true;
            // Only contacts' full names and first addresses are searched, not the address books
            // Outlook resolves against.
            var contact = OutlookStore.AllContacts().FirstOrDefault(c => string.Equals(c.FullName, Name, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(c.Email1Address));
            if (contact != null) Address = contact.Email1Address;
            return Resolved;
        }

        public AddressEntry AddressEntry { get { return new AddressEntry(Name, Address); } }
        public PropertyAccessor PropertyAccessor { get { return new PropertyAccessor(Address); } }
        public void Delete() { if (owner != null) owner.Delete(this); }

        internal static IEnumerable<string> Split(string value)
        {
            return (value ?? "").Split(';').Select(s => s.Trim()).Where(s => s.Length > 0);
        }
    }

    public class AddressEntry
    {
        internal AddressEntry(string name, string address) { Name = name; Address = address; }
        public string Name { get; private set; }
        public string Address { get; private set; }
        /// <summary>
        /// Every entry reports itself as SMTP, so GetExchangeUser always gives null; Outlook gives
        /// Exchange entries their own user type and an ExchangeUser.
        /// </summary>
        public string Type { get { return "SMTP"; } }
        public OlAddressEntryUserType AddressEntryUserType { get { return OlAddressEntryUserType.olSmtpAddressEntry; } }
        /// <summary>
        /// This object itself, not the MAPI COM object Outlook returns.
        /// </summary>
        public object MAPIOBJECT { get { return this; } }
        public ExchangeUser GetExchangeUser() { return null; }
        public PropertyAccessor PropertyAccessor { get { return new PropertyAccessor(Address); } }
    }

    public class ExchangeUser
    {
        public string PrimarySmtpAddress { get; internal set; }
    }

    public class PropertyAccessor
    {
        public const string PR_SMTP_ADDRESS = "http://schemas.microsoft.com/mapi/proptag/0x39FE001E";
        private readonly string address;
        internal PropertyAccessor(string address) { this.address = address; }

        public object GetProperty(string SchemaName)
        {
            // Only PR_SMTP_ADDRESS is answered; Outlook's accessor reads any MAPI property the
            // entry has.
            if (SchemaName == PR_SMTP_ADDRESS && address != null) return address;
            throw new InvalidOperationException("The property " + SchemaName + " is unknown or cannot be found.");
        }
    }

    public class Attachments : IEnumerable
    {
        private readonly List<Attachment> list = new List<Attachment>();
        public int Count { get { return list.Count; } }
        public Attachment this[object Index] { get { return list[Convert.ToInt32(Index) - 1]; } }

        public Attachment Add(object Source, object Type = null, object Position = null, object DisplayName = null)
        {
            // Source is not read or checked and only a name is kept, where Outlook copies in the
            // file and fails when it is missing.
            var a = new Attachment(this) { DisplayName = DisplayName as string ?? System.IO.Path.GetFileName(Convert.ToString(Source)) };
            list.Add(a);
            return a;
        }

        internal void Remove(Attachment a) { list.Remove(a); }
        public IEnumerator GetEnumerator() { return list.ToList().GetEnumerator(); }
    }

    public class Attachment
    {
        private readonly Attachments owner;
        internal Attachment(Attachments owner) { this.owner = owner; }
        public string DisplayName { get; set; }
        public void Delete() { owner.Remove(this); }
    }

    public interface InspectorEvents_10_Event
    {
        event InspectorEvents_10_ActivateEventHandler Activate;
        event InspectorEvents_10_CloseEventHandler Close;
    }

    public class _Inspector
    {
        public virtual void Activate() { }
        public virtual void Close(OlInspectorClose SaveMode) { }
    }

    /// <summary>A compose window. The host shows it; CommandBars is its toolbar area and
    /// WordEditor the body's document.</summary>
    public class Inspector : _Inspector, InspectorEvents_10_Event
    {
        private readonly MailItem item;
        private readonly Microsoft.Office.Core.CommandBars commandBars = new Microsoft.Office.Core.CommandBars();
        private Microsoft.Office.Interop.Word.Document document;

        internal Inspector(MailItem item) { this.item = item; }

        public object CurrentItem { get { return item; } }
        public string Caption { get { return (string.IsNullOrEmpty(item.Subject) ? "Untitled" : item.Subject) + " - Message"; } }
        public Microsoft.Office.Core.CommandBars CommandBars { get { return commandBars; } }
        public bool IsClosed { get; private set; }

        public object WordEditor
        {
            get
            {
                if (document == null) document = new Microsoft.Office.Interop.Word.Document(item);
                return document;
            }
        }

        private InspectorEvents_10_ActivateEventHandler activate;
        private InspectorEvents_10_CloseEventHandler close;
        event InspectorEvents_10_ActivateEventHandler InspectorEvents_10_Event.Activate { add { activate += value; } remove { activate -= value; } }
        event InspectorEvents_10_CloseEventHandler InspectorEvents_10_Event.Close { add { close += value; } remove { close -= value; } }

        /// <summary>Raised for the host when the window must go (Close or Send).</summary>
        public event EventHandler Closed;

        public override void Activate()
        {
            OutlookStore.Inspectors.Active = this;
            var handler = activate;
            if (handler != null) handler();
        }

        public override void Close(OlInspectorClose SaveMode)
        {
            if (IsClosed) return;
            IsClosed = true;
            // olPromptForSave saves nothing here, like olDiscard, where Outlook asks the user.
            if (SaveMode == OlInspectorClose.olSave && !item.Sent) item.Save();
            var handler = close;
            if (handler != null) handler();
            OutlookStore.Inspectors.Remove(this);
            var closed = Closed;
            if (closed != null) closed(this, EventArgs.Empty);
        }
    }

    public class Inspectors : IEnumerable
    {
        private readonly List<Inspector> list = new List<Inspector>();
        internal Inspector Active;

        public int Count { get { return list.Count; } }
        public event InspectorsEvents_NewInspectorEventHandler NewInspector;

        /// <summary>Opens a compose window for the inspector, raising NewInspector first as
        /// Outlook does.</summary>
        internal void Open(Inspector inspector)
        {
            if (list.Contains(inspector)) { inspector.Activate(); return; }
            list.Add(inspector);
            Active = inspector;
            var handler = NewInspector;
            if (handler != null) handler(inspector);
            OutlookStore.RaiseOpened(inspector);
            inspector.Activate();
        }

        internal void Remove(Inspector inspector)
        {
            list.Remove(inspector);
            if (Active == inspector) Active = list.LastOrDefault();
        }

        public IEnumerator GetEnumerator() { return list.ToList().GetEnumerator(); }
    }
}
