// Stand-in for the vendor's web services, written for this project: the one data store that
// every proxy class in this library works on, in-process and shared by all threads. It is read
// from the working file (SOLVOMEX_SERVER_DATA, else <LocalApplicationData>/SolvoMexHost/
// ServerData.xml) when that exists, else from seed.xml next to Server.dll, and every change is
// written to the working file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using cysaLin.LoginService;

namespace cysaLin.ServerStandIn
{
    public static class ServerData
    {
        private static readonly object sync = new object();
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(ServerDataSet));
        private static ServerDataSet data;
        /// <summary>Line breaks written as character references, so texts read back unchanged.</summary>
        private static readonly XmlWriterSettings WriterSettings = new XmlWriterSettings { Indent = true, NewLineHandling = NewLineHandling.Entitize };

        /// <summary>The error service's private key; the add-in's Encryptor holds the public half.</summary>
        private const string PrivateKey = "<RSAKeyValue><Modulus>2OOURz/ensN2J8wkyLTojpobx+Y/0iQmvH+Cfq1pVwJvUcIVQpt7pbMUwrw2LA2Jp/ylonuC/amMK/4TtpBw6RleMt8lBauuSOOTTy8HOTZnqYym36y9hVt7FGqvVBcn8ZhJFSNdN6SQDblE4tLHlqCkCn1RGwenbWYkrUoaKn8=</Modulus><Exponent>AQAB</Exponent><P>7orcJ+JlEKjx+mOuRz3WBL4dg9yq7dlpFx9xou+E3Uvh2Eaz2AXOsDRPYJTerW3aSyT2RbVJMiMRHcrmLRrHiw==</P><Q>6MMJpdWmEgb2R3eEd7FMauZ5BKFhvHfDObKZOWd/x3vuuE6cvuJSq01SfBkXwksQP8qCvBOJIqJuhM0RVBynXQ==</Q><DP>17TL1mk8GO+dOV3wV83L/afpSrc9/i0ugdFWUg+jpvWaeZedw4ek2uPCr8SPBGclEfSPmoOPd/4L2VQEBt+Ddw==</DP><DQ>afVvjOingwlcT8heq0Yw7XEhojP9FBjI7JkbG4C8MImAcLKItHS/AXBfnlKl+DLHoOKFhSy3fubGvPnFa67nmQ==</DQ><InverseQ>4BUZCt7g3ya//TijvFGH8a+4WQCwFY/jBT7sTvJaIIrAwYt2mlD2yeQPItZn5FMoMfGV6faCJ6QDUtQZM+VwsQ==</InverseQ><D>EAfiMdH6tmlkFlT0cxFMDx48522RUgryAgS6tHpEyvWXHMfnomCzpu+xnSMkLeViQ1RdOcE/UVhyz92bv2a1saIkak3bbDkr9CB/5zoxzZ0rVgB8s/v93ib3j4lB5b1idY6ILwLitJ75vec0EIzRzM5d5lLnI9h08on9oIIUoCE=</D></RSAKeyValue>";

        public static string WorkingFile
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("SOLVOMEX_SERVER_DATA");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SolvoMexHost", "ServerData.xml");
                }
                return path;
            }
        }

        /// <summary>seed.xml beside Server.dll (its original folder when the test runner shadow-copies it).</summary>
        public static string SeedFile
        {
            get
            {
                Assembly a = typeof(ServerData).Assembly;
                foreach (string dir in new[] { Path.GetDirectoryName(a.Location), Path.GetDirectoryName(new Uri(a.CodeBase).LocalPath), AppDomain.CurrentDomain.BaseDirectory })
                {
                    string file = Path.Combine(dir, "seed.xml");
                    if (File.Exists(file)) return file;
                }
                throw new FileNotFoundException("seed.xml not found beside Server.dll");
            }
        }

        /// <summary>Starts again from the seed: the working file is replaced by a fresh copy of it.</summary>
        public static void Reset()
        {
            lock (sync)
            {
                data = Load(SeedFile);
                Save();
            }
        }

        /// <summary>Forgets the loaded data, so the next call reads the working file (or the seed) again.</summary>
        public static void Reload()
        {
            lock (sync) { data = null; }
        }

        /// <summary>A copy of everything the store holds (what was recorded included), for tests.</summary>
        public static ServerDataSet Snapshot()
        {
            lock (sync)
            {
                var text = new StringWriter();
                using (XmlWriter writer = XmlWriter.Create(text, WriterSettings))
                {
                    serializer.Serialize(writer, Data);
                }
                return (ServerDataSet)serializer.Deserialize(new StringReader(text.ToString()));
            }
        }

        public static List<InstallationRecord> Installations { get { return Snapshot().Installations; } }
        public static List<ErrorReportRecord> ErrorReports { get { return Snapshot().ErrorReports; } }
        public static List<ErrorReportRecord> RejectedReports { get { return Snapshot().RejectedReports; } }

        /// <summary>The contacts the user with this username holds.</summary>
        public static List<ContactRecord> ContactsOf(string username)
        {
            ServerDataSet d = Snapshot();
            UserRecord u = d.Users.FirstOrDefault(x => x.Username == username);
            return u == null ? new List<ContactRecord>() : d.Contacts.Where(c => c.Owner == u.Id).ToList();
        }

        /// <summary>
        /// The sign-in answer of the seeded user's open login session, as the add-in keeps it in
        /// its saved session (AutoLogin.xml). Null for an unknown user or one with no open session.
        /// </summary>
        public static LoginResult LoginResultFor(string username)
        {
            return Use(d =>
            {
                UserRecord u = d.Users.FirstOrDefault(x => x.Username == username);
                LoginSessionRecord s = u == null ? null : d.LoginSessions.FirstOrDefault(x => x.User == u.Id && x.Open);
                return s == null ? null : d.Result(u, s.Id, u.ParentCompany);
            }, false);
        }

        private static ServerDataSet Data
        {
            get
            {
                if (data == null)
                {
                    data = Load(File.Exists(WorkingFile) ? WorkingFile : SeedFile);
                }
                return data;
            }
        }

        private static ServerDataSet Load(string file)
        {
            using (var stream = File.OpenRead(file))
            {
                return (ServerDataSet)serializer.Deserialize(stream);
            }
        }

        private static void Save()
        {
            string file = WorkingFile;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            using (XmlWriter writer = XmlWriter.Create(file, WriterSettings))
            {
                serializer.Serialize(writer, data);
            }
        }

        /// <summary>Runs work on the store under its lock; with save the working file is written after.</summary>
        internal static T Use<T>(Func<ServerDataSet, T> work, bool save)
        {
            lock (sync)
            {
                T result = work(Data);
                if (save) Save();
                return result;
            }
        }

        /// <summary>
        /// Runs work for the user of an open login session. An unknown or closed session is
        /// refused: the work does not run and the answer is default(T) (null, false or 0).
        /// </summary>
        internal static T ForUser<T>(int loginSessionId, Func<ServerDataSet, UserRecord, T> work, bool save = false)
        {
            return Use(d =>
            {
                LoginSessionRecord s = d.LoginSessions.FirstOrDefault(x => x.Id == loginSessionId && x.Open);
                UserRecord u = s == null ? null : d.Users.FirstOrDefault(x => x.Id == s.User);
                return u == null ? default(T) : work(d, u);
            }, save);
        }

        /// <summary>
        /// Reads a report as the add-in's Encryptor writes it: Base64(RSA PKCS#1 v1.5 encrypted
        /// AES key) '|' Base64(IV) '|' Base64(AES-256-CBC PKCS7 of the UTF-8 text). Null when it
        /// cannot be read.
        /// </summary>
        internal static string DecryptReport(string input)
        {
            try
            {
                string[] parts = (input ?? "").Split('|');
                if (parts.Length != 3) return null;
                using (var rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(PrivateKey);
                    byte[] key = rsa.Decrypt(Convert.FromBase64String(parts[0]), false);
                    if (key.Length != 32) return null;
                    using (var aes = new RijndaelManaged { KeySize = 256, Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7 })
                    using (ICryptoTransform decryptor = aes.CreateDecryptor(key, Convert.FromBase64String(parts[1])))
                    {
                        byte[] cipher = Convert.FromBase64String(parts[2]);
                        return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>The text without the characters XML cannot hold.</summary>
        internal static string XmlSafe(string text)
        {
            return text == null ? null : new string(text.Where(c => XmlConvert.IsXmlChar(c) || char.IsSurrogate(c)).ToArray());
        }

        /// <summary>"1, 2,3" -> [1, 2, 3]; empty or null -> [].</summary>
        internal static List<int> Ids(string list)
        {
            return (list ?? "").Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
        }

        internal static string Join(IEnumerable<int> ids)
        {
            return string.Join(",", ids);
        }
    }
}
