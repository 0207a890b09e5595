/*
 * Persists a login result as an XML file of individually encrypted values and restores it later.
 * SaveAutoLoginInfo builds an AutoLoginDetails document with one child element per login field. It
 * passes each value's string form through Common.Encrypt and writes the file under Config.LogPath.
 * GetLoginResult, Load and the string constructor fill the shared document field, then ParseXml
 * reads each element back through Common.Decrypt and converts it into the matching private field.
 * GetLoginResult copies those fields into a new LoginResult, so both it and the properties reflect
 * whatever was last parsed.
 */
using System;
using System.IO;
using System.Xml;
using cysaLin.LoginService;

namespace cysaLin.Objects
{
    /// <summary>
    /// Auto Login class
    /// </summary>
    class AutoLogin
    {
        #region Private Variable

        //User variables
        int loginSession_ID;
        /// <summary>
        /// These fields keep their defaults (0, false, null) until a setter or ParseXml assigns
        /// them. ParseXml assigns them in order and stops at the first element that fails, leaving
        /// the later ones unchanged.
        /// </summary>
        int user_ID;
        int reseller_ID;
        int resellerUser_ID;
        int parentCompany_ID;
        int defaultPromotion_ID;
        bool isInternalUser;
        bool isExpired;
        bool isInvalid;
        bool isReseller;
        bool isManualResellerNS; //Manual NS Setup - FALSE means automatic - TRUE means manual
        string parentCompanyName;

        #endregion

        #region Public Property

        //The Login
        public int LoginSession_ID
        {
            get { return loginSession_ID; }
            set { loginSession_ID = value; }
        }
        
        //The Login
        public int User_ID
        {
            get { return user_ID; }
            set { user_ID = value; }
        }

        /// <summary>
        /// Application Reseller_ID
        /// </summary>
        public int Reseller_ID
        {
            get { return reseller_ID; }
            set { reseller_ID = value; }
        }

        /// <summary>
        /// Gets or Sets Application ResellerUser_ID
        /// </summary>
        public int ResellerUser_ID
        {
            get { return resellerUser_ID; }
            set { resellerUser_ID = value; }
        }

        /// <summary>
        /// Gets or Sets Application ParentCompany_ID
        /// </summary>
        public int ParentCompany_ID
        {
            get { return parentCompany_ID; }
            set { parentCompany_ID = value; }
        }

        /// <summary>
        /// Gets or Sets Application DefaultPromotion_ID
        /// </summary>
        public int DefaultPromotion_ID
        {
            get { return defaultPromotion_ID; }
            set { defaultPromotion_ID = value; }
        }

        /// <summary>
        /// Gets or Sets User Status - (True - Internal User, False - Normal User)
        /// </summary>
        public bool IsInternalUser
        {
            get { return isInternalUser; }
            set { isInternalUser = value; }
        }
        /// <summary>
        /// Gets or Sets whether the user's account is expired
        /// </summary>
        public bool IsExpired
        {
            get { return isExpired; }
            set { isExpired = value; }
        }
        /// <summary>
        /// Gets or Sets whether the user's login is invalid
        /// </summary>
        public bool IsInvalid
        {
            get { return isInvalid; }
            set { isInvalid = value; }
        }
        /// <summary>
        /// Gets or Sets whether the user is a reseller
        /// </summary>
        public bool IsReseller
        {
            get { return isReseller; }
            set { isReseller = value; }
        }
        /// <summary>
        /// Gets or Sets whether the reseller NS setup is manual
        /// </summary>
        public bool IsManualResellerNS
        {
            get { return isManualResellerNS; }
            set { isManualResellerNS = value; }
        }
        /// <summary>
        /// Gets or Sets the parent company's name
        /// </summary>
        public string ParentCompanyName
        {
            get { return parentCompanyName; }
            set { parentCompanyName = value; }
        }

        #endregion

        #region Private Variable

        /// <summary>
        /// Shared by the string constructor, Load and ParseXml. Each load replaces the content, and
        /// ParseXml reads from this instance rather than from a parameter.
        /// </summary>
        XmlDocument document = new XmlDocument();

        #endregion

        #region Constructor

        /// <summary>
        /// Leaves every field at its default until Load or GetLoginResult parses a file, or the
        /// setters are used.
        /// </summary>
        public  AutoLogin()
        {
            // default constructor
        }

        /// <summary>
        /// Parses the text immediately. Malformed XML makes LoadXml throw XmlException, and a
        /// missing or unconvertible element makes ParseXml throw, with nothing caught here.
        /// </summary>
        public AutoLogin(string xml)
        {
            document.LoadXml(xml);
            ParseXml();
        }

        #endregion

        #region Private method

        /// <summary>
        /// Parse Auto Login Details
        /// </summary>
        private void ParseXml()
        {
            //Read the Login session id
            XmlNode LoginSession_IDNode = document.SelectSingleNode("/AutoLoginDetails/LoginSession_ID");
            // SelectSingleNode returns null when the element is absent, so InnerText then throws
            // NullReferenceException; every read below follows this pattern. Convert.ToInt32
            // throws FormatException for non-numeric text and OverflowException for values outside
            // the Int32 range.
            loginSession_ID = Convert.ToInt32(Common.Decrypt(LoginSession_IDNode.InnerText));

            //Read the User's id
            XmlNode User_IDNode = document.SelectSingleNode("/AutoLoginDetails/User_ID");
            user_ID = Convert.ToInt32(Common.Decrypt(User_IDNode.InnerText));

            //Read the Reseller's id
            XmlNode Reseller_IDNode = document.SelectSingleNode("/AutoLoginDetails/Reseller_ID");
            reseller_ID = Convert.ToInt32(Common.Decrypt(Reseller_IDNode.InnerText));

            //Read the Reseller User's Id
            XmlNode resellerUser_IDNode = document.SelectSingleNode("/AutoLoginDetails/ResellerUser_ID");
            resellerUser_ID = Convert.ToInt32(Common.Decrypt(resellerUser_IDNode.InnerText));

            //Read the Parent Company's Id
            XmlNode parentCompany_IDNode = document.SelectSingleNode("/AutoLoginDetails/ParentCompany_ID");
            parentCompany_ID = Convert.ToInt32(Common.Decrypt(parentCompany_IDNode.InnerText));

            //Read the Default Promotion's Id
            XmlNode defaultPromotion_IDNode = document.SelectSingleNode("/AutoLoginDetails/DefaultPromotion_ID");
            defaultPromotion_ID = Convert.ToInt32(Common.Decrypt(defaultPromotion_IDNode.InnerText));

            //Read the isInternalUser
            XmlNode isInternalUserNode = document.SelectSingleNode("/AutoLoginDetails/IsInternalUser");
            // Convert.ToBoolean accepts "True" or "False" in any letter case, with surrounding
            // whitespace allowed, which is the form bool.ToString produces before encryption in
            // SaveAutoLoginInfo. Any other text throws FormatException.
            isInternalUser = Convert.ToBoolean(Common.Decrypt(isInternalUserNode.InnerText));

            //Read the isExpired
            XmlNode isExpiredNode = document.SelectSingleNode("/AutoLoginDetails/IsExpired");
            isExpired = Convert.ToBoolean(Common.Decrypt(isExpiredNode.InnerText));

            //Read the isInvalid
            XmlNode isInvalidNode = document.SelectSingleNode("/AutoLoginDetails/IsInvalid");
            isInvalid = Convert.ToBoolean(Common.Decrypt(isInvalidNode.InnerText));

            //Read the isReseller
            XmlNode isResellerNode = document.SelectSingleNode("/AutoLoginDetails/IsReseller");
            isReseller = Convert.ToBoolean(Common.Decrypt(isResellerNode.InnerText));

            //Read the isManualResellerCompanyNS
            XmlNode isManualResellerCompanyNSNode = document.SelectSingleNode("/AutoLoginDetails/IsManualResellerNS");
            isManualResellerNS = Convert.ToBoolean(Common.Decrypt(isManualResellerCompanyNSNode.InnerText));


            //Read the Parent's Name
            XmlNode parentCompanyNameNode = document.SelectSingleNode("/AutoLoginDetails/ParentCompanyName");
            // Convert.ToString hands back the decrypted string as it is, so the name is stored
            // with no parsing step.
            parentCompanyName = Convert.ToString(Common.Decrypt(parentCompanyNameNode.InnerText));

        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Load an XML File
        /// </summary>
        /// <param name="filename">Name of the file to load</param>
        public void Load(string filename)
        {
            //Load XML File
            document.Load(filename);
            // Load replaces the document content first, so ParseXml sees only this file. An
            // XmlException or IO error from Load, or any parse failure, propagates to the caller.
            ParseXml();
        }

        /// <summary>
        /// Reads the saved file from Config.LogPath into this instance and returns a new
        /// LoginResult, or null when the file is absent or cannot be parsed.
        /// </summary>
        public cysaLin.LoginService.LoginResult GetLoginResult()
        {
            // The file name is fixed, so one folder holds at most one saved login. Path.Combine
            // inserts a separator when LogPath lacks one, e.g. "Logs" becomes "Logs" plus a
            // separator plus "AutoLogin.xml".
            String fileName = "AutoLogin.xml";
            String fullPath = Path.Combine( Config.LogPath, fileName);

            try
            {
                // A missing file returns null without touching the fields, so callers must treat
                // null as meaning there is no saved login.
                if (File.Exists(fullPath))
                {
                    Load(fullPath);


                    // Copies the freshly parsed values into a new LoginResult. ResellerUser_ID
                    // reads the field directly, which holds the same value its property returns.
                    return new LoginResult()
                    {
                        LoginSession_ID = this.LoginSession_ID
                        , User_ID = this.User_ID
                        , Reseller_ID = this.Reseller_ID
                        , ResellerUser_ID = this.resellerUser_ID
                        , ParentCompany_ID = this.ParentCompany_ID
                        , DefaultPromotion_ID = this.DefaultPromotion_ID
                        , IsInternalUser = this.IsInternalUser
                        , IsExpired = this.IsExpired
                        , IsInvalid = this.IsInvalid
                        , IsReseller = this.IsReseller
                        , IsManualResellerNS = this.IsManualResellerNS
                        , ParentCompanyName = this.ParentCompanyName
                    
                    };
                }
                else
                    return null; 
            }
            catch
            {
                // Any failure from loading, decrypting or converting is swallowed and reported as
                // null, the same result as a missing file. Fields parsed before the failure stay
                // changed on this instance.
                return null;
            }
        }

        public void SaveAutoLoginInfo(cysaLin.LoginService.LoginResult loginResult )
        {   
            // Builds a separate document rather than reusing the shared field, so saving leaves
            // the last parsed state untouched.
            XmlDocument xmlDoc = new XmlDocument();
            // The declaration is appended first so it takes index 0 of ChildNodes. The root
            // appended next becomes index 1, which every later Item(1) call relies on.
            XmlNode docNode = xmlDoc.CreateNode( XmlNodeType.XmlDeclaration, "", "");
            xmlDoc.AppendChild(docNode);

            // create root node AutoLoginDetails
            XmlElement autoLoginDetailsElement = xmlDoc.CreateElement("", "AutoLoginDetails", "");
            xmlDoc.AppendChild( autoLoginDetailsElement); 

            // create login session node
            XmlElement LoginSession_IDElement = xmlDoc.CreateElement("", "LoginSession_ID", "");
            XmlText LoginSession_IDText = xmlDoc.CreateTextNode(Common.Encrypt(loginResult.LoginSession_ID.ToString()) );
            LoginSession_IDElement.AppendChild(LoginSession_IDText); 
            // Item(1) is the AutoLoginDetails root. Without the declaration at index 0, index 1
            // would not exist, Item would return null and AppendChild would throw.
            xmlDoc.ChildNodes.Item(1).AppendChild(LoginSession_IDElement);

            // create user_ID node
            LoginSession_IDElement = xmlDoc.CreateElement("", "User_ID", "");
            // The two variables are reused for each element, but every step creates fresh nodes,
            // so elements already appended are not affected. Each value goes through ToString and
            // then Common.Encrypt, e.g. a User_ID of 42 is encrypted from the text "42".
            LoginSession_IDText = xmlDoc.CreateTextNode(Common.Encrypt(loginResult.User_ID.ToString()) );
            LoginSession_IDElement.AppendChild(LoginSession_IDText); 
            xmlDoc.ChildNodes.Item(1).AppendChild(LoginSession_IDElement);

            // create Reseller_ID node
            LoginSession_IDElement = xmlDoc.CreateElement("", "Reseller_ID", "");
            LoginSession_IDText = xmlDoc.CreateTextNode(Common.Encrypt(loginResult.Reseller_ID.ToString()) );
            LoginSession_IDElement.AppendChild(LoginSession_IDText); 
            xmlDoc.ChildNodes.Item(1).AppendChild(LoginSession_IDElement);

            // create ResellerUser_ID node
            LoginSession_IDElement = xmlDoc.CreateElement("", "ResellerUser_ID", "");
            LoginSession_IDText = xmlDoc.CreateTextNode(Common.Encrypt(loginResult.ResellerUser_ID.ToString()) );
            LoginSession_IDElement.AppendChild(LoginSession_IDText); 
            xmlDoc.ChildNodes.Item(1).AppendChild(LoginSession_IDElement);

            // create ParentCompany_ID node
            LoginSession_IDElement = xmlDoc.CreateElement("", "ParentCompany_ID", "");
            LoginSession_IDText = xmlDoc.CreateTextNode(Common.Encrypt(loginResult.ParentCompany_ID.ToString()) );
            LoginSession_IDElement.AppendChild(LoginSession_IDText); 
            xmlDoc.ChildNodes.Item(1).AppendChild(LoginSession_IDElement);

            // create DefaultPromotion_ID node
            LoginSession_IDElement = xmlDoc.CreateElement("", "DefaultPromotion_ID", "");
            LoginSession_IDText = xmlDoc.CreateTextNode(Common.Encrypt(loginResult.DefaultPromotion_ID.ToString()) );
            LoginSession_IDElement.AppendChild(LoginSession_IDText); 
            xmlDoc.ChildNodes.Item(1).AppendChild(LoginSession_IDElement);

            // create IsInternalUser node
            LoginSession_IDElement = xmlDoc.CreateElement("", "IsInternalUser", "");
            // bool.ToString yields "True" or "False", the form that Convert.ToBoolean accepts when
            // ParseXml reads this element back.
            LoginSession_IDText = xmlDoc.CreateTextNode(Common.Encrypt(loginResult.IsInternalUser.ToString()) );
            LoginSession_IDElement.AppendChild(LoginSession_IDText); 
            xmlDoc.ChildNodes.Item(1).AppendChild(LoginSession_IDElement);

            // create IsExpired node
            LoginSession_IDElement = xmlDoc.CreateElement("", "IsExpired", "");
            LoginSession_IDText = xmlDoc.CreateTextNode(Common.Encrypt(loginResult.IsExpired.ToString()) );
            LoginSession_IDElement.AppendChild(LoginSession_IDText); 
            xmlDoc.ChildNodes.Item(1).AppendChild(LoginSession_IDElement);

            // create IsInvalid node
            LoginSession_IDElement = xmlDoc.CreateElement("", "IsInvalid", "");
            LoginSession_IDText = xmlDoc.CreateTextNode(Common.Encrypt(loginResult.IsInvalid.ToString()) );
            LoginSession_IDElement.AppendChild(LoginSession_IDText); 
            xmlDoc.ChildNodes.Item(1).AppendChild(LoginSession_IDElement);

            // create IsReseller node
            LoginSession_IDElement = xmlDoc.CreateElement("", "IsReseller", "");
            LoginSession_IDText = xmlDoc.CreateTextNode(Common.Encrypt(loginResult.IsReseller.ToString()) );
            LoginSession_IDElement.AppendChild(LoginSession_IDText); 
            xmlDoc.ChildNodes.Item(1).AppendChild(LoginSession_IDElement);

            // create isManualResellerCompanyNS node
            LoginSession_IDElement = xmlDoc.CreateElement("", "IsManualResellerNS", "");
            LoginSession_IDText = xmlDoc.CreateTextNode(Common.Encrypt(loginResult.IsManualResellerNS.ToString()));
            LoginSession_IDElement.AppendChild(LoginSession_IDText); 
            xmlDoc.ChildNodes.Item(1).AppendChild(LoginSession_IDElement);

            // create ParentCompanyName node
            LoginSession_IDElement = xmlDoc.CreateElement("", "ParentCompanyName", "");
            // ParentCompanyName.ToString() throws NullReferenceException when the name is null.
            // This happens before the try block, so the exception reaches the caller instead of
            // being logged.
            LoginSession_IDText = xmlDoc.CreateTextNode(Common.Encrypt(loginResult.ParentCompanyName.ToString()) );
            LoginSession_IDElement.AppendChild(LoginSession_IDText); 
            xmlDoc.ChildNodes.Item(1).AppendChild(LoginSession_IDElement);

            try
            {
                String path = Config.LogPath;
                String fileName = "AutoLogin.xml";


                // Writes only when LogPath is a non-empty path to an existing directory. Otherwise
                // the method returns without writing or reporting anything.
                if (path != null && path.Length > 0  && (new System.IO.DirectoryInfo(path)).Exists == true)
                {
                    // The path is built by plain concatenation, so LogPath must end with a
                    // directory separator for the file to land inside that folder. For example,
                    // "Logs\" gives "Logs\AutoLogin.xml", while "Logs" gives "LogsAutoLogin.xml".
                    xmlDoc.Save(Config.LogPath + fileName);
                }
            }
            catch ( Exception e )
            {
                // A save failure is passed to Common.ShowException and its message to
                // ApplicationLog.Add, then swallowed, so callers cannot tell from this method
                // whether the file was written.
                Common.ShowException("Unable to save user's updates info in Xml File", e);
                ApplicationLog.Add(this, LogSource.Method, e.Message);
            }
        }
        #endregion
    }
}
