// Stand-in for Salesforce's SOAP API (the cysaLin.sforce proxy classes), written for this project
// from the add-in's calls: login, search (the SOSL AddEmailWindow sends), retrieve,
// describeSObject and create, over one small store of its own. The store is read from the working
// file (SOLVOMEX_SALESFORCE_DATA, else <LocalApplicationData>/SolvoMexHost/SalesforceData.xml) when
// that exists, else from salesforce-seed.xml next to Server.dll; created records (the tasks the
// add-in records) are written to the working file. Sign-in is a plain stand-in: a known username
// with its password gets a session id, which every other call needs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;
using cysaLin.ServerStandIn;

namespace cysaLin.sforce
{
    public class SforceService : ServiceProxy
    {
        private static readonly HashSet<string> sessions = new HashSet<string>();
        private static readonly Regex Sosl = new Regex(@"^\s*find\s*\{((?:\\.|[^\\}])*)\}\s*in\s+all\s+fields\s+returning\s+(.+?)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex Returning = new Regex(@"\G\s*(\w+)\s*(?:\(([^)]*)\))?\s*(?:,|$)");

        public SessionHeader SessionHeaderValue { get; set; }

        public LoginResult login(string username, string password)
        {
            // The password is compared as given, with no security token appended as Salesforce
            // asks from untrusted networks. The session id never expires here, unlike a real
            // Salesforce session.
            SalesforceUser user = SalesforceData.Use(d => d.Users.FirstOrDefault(u => string.Equals(u.Username, username, StringComparison.OrdinalIgnoreCase) && u.Password == password), false);
            if (user == null) throw Fault("INVALID_LOGIN", "Invalid username, password, security token; or user locked out.");
            string id = Guid.NewGuid().ToString("N");
            lock (sessions) sessions.Add(id);
            return new LoginResult { sessionId = id, userId = user.Id, serverUrl = "http://localhost/services/Soap/c/" };
        }

        /// <summary>find {text} in all fields returning type(field, ...), ...: the records of the
        /// types named whose text fields match (* any characters, ? one), with the fields named.</summary>
        public SearchResult search(string searchString)
        {
            CheckSession();
            // Only "find {...} in all fields returning ..." is understood, and a trimmed text
            // field must match the whole term. Real SOSL matches words within a field and accepts
            // more clauses.
            Match m = Sosl.Match(searchString ?? "");
            if (!m.Success) throw Fault("MALFORMED_SEARCH", "Malformed search: " + searchString);
            Regex text = Pattern(m.Groups[1].Value);
            var types = new List<KeyValuePair<string, string>>();
            string list = m.Groups[2].Value;
            Match t = Returning.Match(list);
            int end = 0;
            for (; t.Success && t.Length > 0; t = t.NextMatch())
            {
                types.Add(new KeyValuePair<string, string>(t.Groups[1].Value, t.Groups[2].Value));
                end = t.Index + t.Length;
            }
            if (types.Count == 0 || end != list.Length) throw Fault("MALFORMED_SEARCH", "Malformed RETURNING: " + list);
            var found = new List<SearchRecord>();
            SalesforceData.Use(d =>
            {
                foreach (var type in types)
                {
                    CheckType(d, type.Key);
                    foreach (sObject r in d.Records.Where(x => Is(x, type.Key) && Matches(x, text)))
                        found.Add(new SearchRecord { record = Copy(r, type.Value) });
                }
                return 0;
            }, false);
            return new SearchResult { searchRecords = found.ToArray() };
        }

        /// <summary>The records of the type with these ids, with the fields named; null where there is none.</summary>
        public sObject[] retrieve(string fieldList, string sObjectType, string[] ids)
        {
            CheckSession();
            return SalesforceData.Use(d =>
            {
                CheckType(d, sObjectType);
                return ids.Select(id => d.Records.FirstOrDefault(r => id != null && r.Id == id && Is(r, sObjectType)))
                    .Select(r => r == null ? null : Copy(r, fieldList)).ToArray();
            }, false);
        }

        public DescribeSObjectResult describeSObject(string sObjectType)
        {
            CheckSession();
            return SalesforceData.Use(d =>
            {
                SObjectTypeRecord type = CheckType(d, sObjectType);
                // Only the name and the searchable flag are filled in, while Salesforce also
                // describes the fields, labels and much more.
                return new DescribeSObjectResult { name = type.Name, searchable = type.Searchable };
            }, false);
        }

        /// <summary>Stores the records with new ids.</summary>
        public SaveResult[] create(sObject[] sObjects)
        {
            CheckSession();
            // The caller's own objects are stored and given their Id, and no required field is
            // checked, so every record succeeds. Over SOAP, Salesforce leaves the sent objects
            // unchanged and reports failures per record.
            return SalesforceData.Use(d => sObjects.Select(o =>
            {
                SObjectTypeRecord type = CheckType(d, o.GetType().Name);
                o.Id = type.Prefix + (d.Records.Count + 1).ToString("D12");
                d.Records.Add(o);
                return new SaveResult { id = o.Id, success = true, errors = new Error[0] };
            }).ToArray(), true);
        }

        private void CheckSession()
        {
            bool open;
            lock (sessions) open = SessionHeaderValue != null && SessionHeaderValue.sessionId != null && sessions.Contains(SessionHeaderValue.sessionId);
            if (!open) throw Fault("INVALID_SESSION_ID", "Invalid Session ID found in SessionHeader: Illegal Session");
        }

        private static SObjectTypeRecord CheckType(SalesforceDataSet d, string name)
        {
            SObjectTypeRecord type = d.Types.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            if (type == null) throw Fault("INVALID_TYPE", "sObject type '" + name + "' is not supported.");
            return type;
        }

        private static bool Is(sObject r, string type)
        {
            return string.Equals(r.GetType().Name, type, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>SOSL text to a pattern: backslash escapes, * and ? wildcards; at least two other characters.</summary>
        private static Regex Pattern(string sosl)
        {
            var p = new StringBuilder("^");
            int plain = 0;
            for (int i = 0; i < sosl.Length; i++)
            {
                char c = sosl[i];
                if (c == '\\' && i + 1 < sosl.Length) { p.Append(Regex.Escape(sosl[++i].ToString())); plain++; }
                else if (c == '*') p.Append(".*");
                else if (c == '?') p.Append('.');
                else { p.Append(Regex.Escape(c.ToString())); plain++; }
            }
            if (plain < 2) throw Fault("MALFORMED_SEARCH", "search term must be longer than one character: " + sosl);
            return new Regex(p.Append('$').ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        /// <summary>"All fields": the record's text fields, ids left out.</summary>
        private static bool Matches(sObject r, Regex text)
        {
            return r.GetType().GetProperties().Where(p => p.PropertyType == typeof(string) && !p.Name.EndsWith("Id"))
                .Select(p => (string)p.GetValue(r)).Any(v => v != null && text.IsMatch(v.Trim()));
        }

        /// <summary>A copy with the Id and the fields listed ("Name, Site").</summary>
        private static sObject Copy(sObject r, string fieldList)
        {
            var copy = (sObject)Activator.CreateInstance(r.GetType());
            copy.Id = r.Id;
            foreach (string field in (fieldList ?? "").Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                PropertyInfo p = r.GetType().GetProperty(field, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (p == null) throw Fault("INVALID_FIELD", "No such column '" + field + "' on entity '" + r.GetType().Name + "'.");
                p.SetValue(copy, p.GetValue(r));
            }
            return copy;
        }

        private static SoapException Fault(string code, string message)
        {
            return new SoapException(code + ": " + message, new XmlQualifiedName(code));
        }
    }

    public class SessionHeader { public string sessionId; }
    public class LoginResult { public string sessionId; public string serverUrl; public string userId; }
    public class SearchResult { public SearchRecord[] searchRecords; }
    public class SearchRecord { public sObject record; }
    public class DescribeSObjectResult { public string name; public bool searchable; }
    public class SaveResult { public string id; public bool success; public Error[] errors; }
    public class Error { public string statusCode; public string message; }

    public abstract class sObject { [XmlAttribute] public string Id { get; set; } }

    public class Contact : sObject
    {
        [XmlAttribute] public string FirstName { get; set; }
        [XmlAttribute] public string LastName { get; set; }
        [XmlAttribute] public string AccountId { get; set; }
        [XmlAttribute] public string Email { get; set; }
    }

    public class Lead : sObject
    {
        [XmlAttribute] public string FirstName { get; set; }
        [XmlAttribute] public string LastName { get; set; }
        [XmlAttribute] public string Email { get; set; }
    }

    public class Account : sObject
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public string Phone { get; set; }
        [XmlAttribute] public string Site { get; set; }
    }

    public class Asset : sObject
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public string AccountId { get; set; }
    }

    public class Campaign : sObject { [XmlAttribute] public string Name { get; set; } }

    public class Case : sObject
    {
        [XmlAttribute] public string CaseNumber { get; set; }
        [XmlAttribute] public string ContactId { get; set; }
        [XmlAttribute] public string AccountId { get; set; }
        [XmlAttribute] public string Status { get; set; }
    }

    public class Contract : sObject
    {
        [XmlAttribute] public string ContractNumber { get; set; }
        [XmlAttribute] public string AccountId { get; set; }
        [XmlAttribute] public string Status { get; set; }
    }

    public class Opportunity : sObject
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public string AccountId { get; set; }
        [XmlAttribute] public string StageName { get; set; }
        [XmlAttribute(DataType = "date")] public DateTime CloseDate { get; set; }
    }

    /// <summary>An activity; the add-in records a sent mail as one.</summary>
    public class Task : sObject
    {
        [XmlAttribute] public string WhoId { get; set; }
        [XmlAttribute] public string WhatId { get; set; }
        [XmlAttribute] public string Subject { get; set; }
        [XmlAttribute] public string Status { get; set; }
        [XmlAttribute(DataType = "date")] public DateTime ActivityDate { get; set; }
        [XmlText] public string Description { get; set; }
    }
}

namespace cysaLin.ServerStandIn
{
    using cysaLin.sforce;

    [XmlRoot("SalesforceData")]
    public class SalesforceDataSet
    {
        [XmlArrayItem("User")] public List<SalesforceUser> Users = new List<SalesforceUser>();
        [XmlArrayItem("Type")] public List<SObjectTypeRecord> Types = new List<SObjectTypeRecord>();
        [XmlArrayItem(typeof(Contact)), XmlArrayItem(typeof(Lead)), XmlArrayItem(typeof(Account)), XmlArrayItem(typeof(Asset)), XmlArrayItem(typeof(Campaign)),
         XmlArrayItem(typeof(Case)), XmlArrayItem(typeof(Contract)), XmlArrayItem(typeof(Opportunity)), XmlArrayItem(typeof(Task))]
        public List<sObject> Records = new List<sObject>();
    }

    public class SalesforceUser
    {
        [XmlAttribute] public string Id;
        [XmlAttribute] public string Username;
        [XmlAttribute] public string Password;
    }

    public class SObjectTypeRecord
    {
        [XmlAttribute] public string Name;
        [XmlAttribute] public string Prefix;
        [XmlAttribute] public bool Searchable;
    }

    public static class SalesforceData
    {
        private static readonly object sync = new object();
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(SalesforceDataSet));
        private static SalesforceDataSet data;

        public static string WorkingFile
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("SOLVOMEX_SALESFORCE_DATA");
                return string.IsNullOrEmpty(path)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SolvoMexHost", "SalesforceData.xml")
                    : path;
            }
        }

        /// <summary>The tasks recorded so far, for tests.</summary>
        public static List<Task> Tasks { get { return Use(d => d.Records.OfType<Task>().ToList(), false); } }

        internal static T Use<T>(Func<SalesforceDataSet, T> work, bool save)
        {
            lock (sync)
            {
                if (data == null)
                {
                    string file = File.Exists(WorkingFile) ? WorkingFile : Path.Combine(Path.GetDirectoryName(new Uri(typeof(SalesforceData).Assembly.CodeBase).LocalPath), "salesforce-seed.xml");
                    using (var stream = File.OpenRead(file)) data = (SalesforceDataSet)serializer.Deserialize(stream);
                }
                T result = work(data);
                if (save)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(WorkingFile)));
                    using (XmlWriter writer = XmlWriter.Create(WorkingFile, new XmlWriterSettings { Indent = true, NewLineHandling = NewLineHandling.Entitize }))
                        serializer.Serialize(writer, data);
                }
                return result;
            }
        }
    }
}
