// Stand-in for Outlook's message store: the folders and items every Application shares, read
// from and written to one XML file (SOLVOMEX_OUTLOOK_STORE, else
// <LocalApplicationData>/SolvoMexHost/OutlookStore.xml), so a try can put contacts in and read
// what the add-in wrote.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public static class OutlookStore
    {
        private static readonly object sync = new object();
        private static NameSpace ns;
        internal static ApplicationEvents_11_ItemSendEventHandler ItemSend;
        internal static readonly Inspectors Inspectors = new Inspectors();
        internal static readonly Explorer Explorer = new Explorer();

        /// <summary>The mail account of the profile (NameSpace.CurrentUser).</summary>
        public static string UserAddress { get; set; }

        /// <summary>Raised for the host after the add-in saw NewInspector: show the window.</summary>
        public static event Action<Inspector> InspectorOpened;

        public static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("SOLVOMEX_OUTLOOK_STORE");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SolvoMexHost"), "OutlookStore.xml");
                }
                return path;
            }
        }

        internal static NameSpace Namespace
        {
            get
            {
                lock (sync)
                {
                    if (ns == null) Load();
                    return ns;
                }
            }
        }

        internal static void RaiseOpened(Inspector inspector)
        {
            var handler = InspectorOpened;
            if (handler != null) handler(inspector);
        }

        /// <summary>Forgets the loaded store, so the next use reads the file again.</summary>
        public static void Reset()
        {
            lock (sync) { ns = null; }
        }

        internal static IEnumerable<ContactItem> AllContacts()
        {
            var result = new List<ContactItem>();
            Collect(Namespace.Root, result);
            return result;
        }

        private static void Collect(MAPIFolder folder, List<ContactItem> result)
        {
            result.AddRange(folder.items.OfType<ContactItem>());
            foreach (var f in folder.folders) Collect(f, result);
        }

        private static readonly string[][] DefaultFolders =
        {
            new[] { "Inbox", "olFolderInbox" }, new[] { "Drafts", "olFolderDrafts" },
            new[] { "Sent Items", "olFolderSentMail" }, new[] { "Outbox", "olFolderOutbox" },
            new[] { "Deleted Items", "olFolderDeletedItems" }, new[] { "Contacts", "olFolderContacts" },
            new[] { "Suggested Contacts", "olFolderSuggestedContacts" },
        };

        private static void Load()
        {
            var n = new NameSpace();
            n.Root = new Folder { Name = "Personal Folders" };
            XElement root = File.Exists(FilePath) ? XDocument.Load(FilePath).Root : new XElement("OutlookStore");
            if (UserAddress == null) UserAddress = (string)root.Attribute("user") ?? "";
            foreach (var x in root.Elements("Folder")) n.Root.folders.Add(ReadFolder(x, n.Root, n));
            foreach (var d in DefaultFolders)
            {
                var kind = (OlDefaultFolders)Enum.Parse(typeof(OlDefaultFolders), d[1]);
                if (n.Defaults.ContainsKey(kind)) continue;
                var f = new Folder { Name = d[0], parent = n.Root, DefaultItemType = d[0].Contains("Contacts") ? OlItemType.olContactItem : OlItemType.olMailItem };
                n.Root.folders.Add(f);
                n.Defaults[kind] = f;
            }
            ns = n;
        }

        private static Folder ReadFolder(XElement x, MAPIFolder parent, NameSpace n)
        {
            var f = new Folder
            {
                Name = (string)x.Attribute("name"),
                parent = parent,
                DefaultItemType = (string)x.Attribute("type") == "contact" ? OlItemType.olContactItem : OlItemType.olMailItem,
                ShowAsOutlookAB = (bool?)x.Attribute("addressBook") ?? false,
            };
            string kind = (string)x.Attribute("default");
            if (kind != null) n.Defaults[(OlDefaultFolders)Enum.Parse(typeof(OlDefaultFolders), kind)] = f;
            foreach (var c in x.Elements())
            {
                if (c.Name == "Folder") f.folders.Add(ReadFolder(c, f, n));
                else if (c.Name == "Contact") ReadContact(c).MoveInto(f);
                else if (c.Name == "Mail") ReadMail(c).MoveInto(f);
            }
            return f;
        }

        private static ContactItem ReadContact(XElement x)
        {
            var c = new ContactItem();
            ReadCommon(c, x);
            foreach (var p in typeof(ContactItem).GetProperties().Where(p => p.PropertyType == typeof(string) && p.CanWrite))
            {
                var e = x.Element(p.Name);
                if (e != null) p.SetValue(c, e.Value, null);
            }
            foreach (var e in x.Elements("UserProperty"))
            {
                var type = (OlUserPropertyType)Enum.Parse(typeof(OlUserPropertyType), (string)e.Attribute("type"));
                var prop = c.UserProperties.Add((string)e.Attribute("name"), type, null, null);
                prop.Value = type == OlUserPropertyType.olDateTime ? (object)DateTime.Parse(e.Value, CultureInfo.InvariantCulture)
                    : type == OlUserPropertyType.olNumber ? (object)double.Parse(e.Value, CultureInfo.InvariantCulture) : e.Value;
            }
            return c;
        }

        private static MailItem ReadMail(XElement x)
        {
            var m = new MailItem();
            ReadCommon(m, x);
            m.Subject = (string)x.Element("Subject");
            m.HTMLBody = (string)x.Element("HTMLBody");
            m.Importance = (OlImportance)Enum.Parse(typeof(OlImportance), (string)x.Attribute("importance") ?? "olImportanceNormal");
            var deferred = (string)x.Attribute("deferred");
            if (deferred != null) m.DeferredDeliveryTime = DateTime.Parse(deferred, CultureInfo.InvariantCulture);
            foreach (var r in x.Elements("Recipient"))
            {
                var rec = m.Recipients.Add((string)r.Attribute("name"));
                rec.Type = (int)r.Attribute("type");
                rec.Address = (string)r.Attribute("address");
            }
            foreach (var a in x.Elements("Attachment")) m.Attachments.Add((string)a.Attribute("name"));
            return m;
        }

        private static void ReadCommon(OutlookItem item, XElement x)
        {
            item.EntryID = (string)x.Attribute("id") ?? item.EntryID;
            var created = (string)x.Attribute("created");
            if (created != null) item.CreationTime = DateTime.Parse(created, CultureInfo.InvariantCulture);
            var modified = (string)x.Attribute("modified");
            if (modified != null) item.LastModificationTime = DateTime.Parse(modified, CultureInfo.InvariantCulture);
        }

        /// <summary>Writes the whole store to the file.</summary>
        public static void Save()
        {
            lock (sync)
            {
                if (ns == null) return;
                var root = new XElement("OutlookStore", new XAttribute("user", UserAddress ?? ""));
                foreach (var f in ns.Root.folders) root.Add(WriteFolder(f));
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                new XDocument(root).Save(FilePath);
            }
        }

        private static XElement WriteFolder(Folder f)
        {
            var x = new XElement("Folder", new XAttribute("name", f.Name),
                new XAttribute("type", f.DefaultItemType == OlItemType.olContactItem ? "contact" : "mail"));
            if (f.ShowAsOutlookAB) x.Add(new XAttribute("addressBook", true));
            foreach (var d in ns.Defaults.Where(d => d.Value == f)) x.Add(new XAttribute("default", d.Key.ToString()));
            foreach (var item in f.items) x.Add(item is ContactItem ? WriteContact((ContactItem)item) : WriteMail((MailItem)item));
            foreach (var sub in f.folders) x.Add(WriteFolder(sub));
            return x;
        }

        private static XElement WriteContact(ContactItem c)
        {
            var x = new XElement("Contact");
            WriteCommon(c, x);
            foreach (var p in typeof(ContactItem).GetProperties().Where(p => p.PropertyType == typeof(string) && p.CanWrite && p.Name != "FullName"))
            {
                var v = (string)p.GetValue(c, null);
                if (v != null) x.Add(new XElement(p.Name, v));
            }
            foreach (UserProperty p in c.UserProperties)
            {
                object v = p.Value;
                string text = v is DateTime ? ((DateTime)v).ToString("o", CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture);
                x.Add(new XElement("UserProperty", new XAttribute("name", p.Name), new XAttribute("type", p.Type.ToString()), text));
            }
            return x;
        }

        private static XElement WriteMail(MailItem m)
        {
            var x = new XElement("Mail", new XAttribute("importance", m.Importance.ToString()));
            WriteCommon(m, x);
            if (m.DeferredDeliveryTime.Year < 4501) x.Add(new XAttribute("deferred", m.DeferredDeliveryTime.ToString("o", CultureInfo.InvariantCulture)));
            x.Add(new XElement("Subject", m.Subject ?? ""));
            foreach (Recipient r in m.Recipients)
                x.Add(new XElement("Recipient", new XAttribute("type", r.Type), new XAttribute("name", r.Name ?? ""), new XAttribute("address", r.Address ?? "")));
            // Only each attachment's display name is written, so the attached data is not stored
            // in the file, whereas an Outlook store keeps the data along with the name.
            foreach (Attachment a in m.Attachments) x.Add(new XElement("Attachment", new XAttribute("name", a.DisplayName ?? "")));
            x.Add(new XElement("HTMLBody", m.HTMLBody));
            return x;
        }

        private static void WriteCommon(OutlookItem item, XElement x)
        {
            x.Add(new XAttribute("id", item.EntryID),
                new XAttribute("created", item.CreationTime.ToString("o", CultureInfo.InvariantCulture)),
                new XAttribute("modified", item.LastModificationTime.ToString("o", CultureInfo.InvariantCulture)));
        }
    }
}
