/*
 * Saves the Word editor document of an Outlook message as UTF-8 HTML into a temp folder named
 * after the hash code of the composer or mail item, and keeps a "_working" twin of that folder.
 * Callers read and write only the working file through GetContent and SetContent. GetContent with
 * resync first runs SaveDocument again. When there is no composer or its isDocumentFormat flag is
 * set, SaveDocument saves from Word and copies the original folder over the working one. Otherwise
 * it sets the flag and copies the working folder back over the original one.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Outlook;

namespace cysaLin.Objects
{
    public class PersistMessageStore
    {
        /// <summary>
        /// Root under the user's temp folder; each message gets its own subfolder below it.
        /// </summary>
        public static readonly string StorePath =
            Path.Combine(Path.GetTempPath(), "SolvoMex\\PersistMessageStore");

        /// <summary>
        /// Folder that Word's HTML export lands in; documentWorkingStorePath is its copy, which is
        /// the one handed to callers.
        /// </summary>
        private readonly string documentStorePath;
        private readonly string documentWorkingStorePath;
        private readonly MailComposer mailComposer;
        private readonly string originalFilename;
        private readonly string workingFilename;
        /// <summary>
        /// Hash-code key as text, used both for folder and file names and as the prefix of the
        /// "_files" folder Word writes next to the HTML.
        /// </summary>
        private string documentTagFindname = string.Empty;
        private string documentFindStorePath = string.Empty;
        private static bool isNoMediapopWin = false;

        /// <summary>
        /// Throws ArgumentException unless the composer's inspector edits through a Word document.
        /// </summary>
        public PersistMessageStore(MailComposer mailComposer)
        {
            this.mailComposer = mailComposer;
            var document = GetDocument();
            if (document == null)
            {
                throw new ArgumentException("Must be WordMail.");
            }

            // For a key "1234" this gives <StorePath>\1234\1234.htm and
            // <StorePath>\1234_working\1234.htm.
            string storeKey = mailComposer.GetHashCode().ToString();
            this.documentTagFindname = storeKey.ToString();

            this.documentStorePath = PersistMessageStore.StorePath + Path.DirectorySeparatorChar + storeKey;
            this.documentWorkingStorePath = PersistMessageStore.StorePath + Path.DirectorySeparatorChar + storeKey + "_working";                                   

            // Only the original folder is made here; the working folder is created by
            // CopyDirectory inside SaveDocument.
            if (!Directory.Exists(documentStorePath)) Directory.CreateDirectory(documentStorePath);
            this.originalFilename = documentStorePath + Path.DirectorySeparatorChar + storeKey + ".htm";
            this.workingFilename = documentWorkingStorePath + Path.DirectorySeparatorChar + storeKey + ".htm";

            // Which way the copy runs depends on the composer's isDocumentFormat flag; see
            // SaveDocument.
            SaveDocument(document);
        }

        /// <summary>
        /// The document is not checked for null here, and mailComposer stays null for this
        /// instance.
        /// </summary>
        public PersistMessageStore(MailItem oMail, bool isCreate)
        {
            var document = GetInspectorDocument(oMail);

            // The paths follow from the mail either way; only with isCreate is the store's folder
            // created here.
            string storeKey = oMail.GetHashCode().ToString();
            this.documentTagFindname = storeKey.ToString();                

            this.documentStorePath = PersistMessageStore.StorePath + Path.DirectorySeparatorChar + storeKey;
            this.documentWorkingStorePath = PersistMessageStore.StorePath + Path.DirectorySeparatorChar + storeKey + "_working";                                                 

            if (isCreate && !Directory.Exists(documentStorePath)) Directory.CreateDirectory(documentStorePath);
            this.originalFilename = documentStorePath + Path.DirectorySeparatorChar + storeKey + ".htm";
            this.workingFilename = documentWorkingStorePath + Path.DirectorySeparatorChar + storeKey + ".htm";

            // With no composer here, SaveDocument saves the mail's document.
            SaveDocument(document);

        }

        /// <summary>
        /// Yields null when the inspector's WordEditor is not a Word Document, because of the "as"
        /// cast.
        /// </summary>
        private Microsoft.Office.Interop.Word.Document GetInspectorDocument(MailItem oMail)
        {
            Microsoft.Office.Interop.Outlook.Inspector inspector;

            inspector = oMail.GetInspector;
            return inspector.WordEditor as Microsoft.Office.Interop.Word.Document;
        }

        /// <summary>
        /// The inspector is activated before WordEditor is read.
        /// </summary>
        private Microsoft.Office.Interop.Word.Document GetDocument()
        {
            this.mailComposer.ActivateInspector();
            return this.mailComposer.Inspector.WordEditor as Microsoft.Office.Interop.Word.Document;
        }

        public Microsoft.Office.Interop.Word.Document GetDocumentNew()
        {
            this.mailComposer.ActivateInspector();
            return this.mailComposer.Inspector.WordEditor as Microsoft.Office.Interop.Word.Document;
        }

        /// <summary>
        /// The direction of the sync is chosen by the composer's flag; with a null composer, Word's
        /// content always wins.
        /// </summary>
        private void SaveDocument(Microsoft.Office.Interop.Word.Document document)
        {            
            if (this.mailComposer == null || this.mailComposer.isDocumentFormat)
            {
                object filename = this.originalFilename;
                object fileFormat = Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatHTML;
                object missing = System.Reflection.Missing.Value;
                object encoding = Microsoft.Office.Core.MsoEncoding.msoEncodingUTF8;
                object lineEndings = Microsoft.Office.Interop.Word.WdLineEndingType.wdCRLF;

                // Positional Word SaveAs arguments: the 2nd is the HTML format, the 12th the UTF-8
                // encoding and the 15th CRLF line endings; the rest are left at their defaults.
                document.SaveAs(ref filename, ref fileFormat, ref missing, ref missing,
                ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                ref missing, ref encoding, ref missing, ref missing, ref lineEndings, ref missing);                

                // Word's companion folder for images and the like, e.g.
                // <StorePath>\1234\1234_files.
                this.documentFindStorePath = PersistMessageStore.StorePath + Path.DirectorySeparatorChar + documentTagFindname + Path.DirectorySeparatorChar + documentTagFindname + "_files";
              
                // The link rewrite only happens when Word wrote such a folder.
                if (Directory.Exists(documentFindStorePath))
                {
                    string content;
                    using (var sr = new StreamReader(originalFilename, System.Text.Encoding.UTF8)) 
                    {
                        content = sr.ReadToEnd();
                    }
                    // Every link to the "_files" folder is replaced with the full path of that
                    // folder, so relative links become absolute. For key 1234 a link
                    // "1234_files/image001.png" becomes
                    // "<StorePath>\1234\1234_files/image001.png".
                    var result = content.Replace(documentTagFindname + "_files", documentFindStorePath);
                    using (StreamWriter sw = File.CreateText(originalFilename))
                    {
                        sw.Write(result);
                    }
                }
                
                // The whole original folder, the "_files" folder included, replaces the matching
                // entries in the working folder.
                CopyDirectory(this.documentStorePath, this.documentWorkingStorePath);
            }
            else
            {
                // The flag is set so that the next SaveDocument saves from Word again; this call
                // pushes the working copy, with any SetContent edits, back into the original
                // folder.
                this.mailComposer.isDocumentFormat = true;
                CopyDirectory(this.documentWorkingStorePath, this.documentStorePath);
            }

        }

        /// <summary>
        /// Recursive copy: the destination is created if needed and files with the same name are
        /// overwritten. Entries found only in the destination are left in place.
        /// </summary>
        private void CopyDirectory(string source, string destination)
        {

            if (destination[destination.Length - 1] != Path.DirectorySeparatorChar)
                destination += Path.DirectorySeparatorChar;

            if (!Directory.Exists(destination))
                Directory.CreateDirectory(destination);

            foreach (var fs in Directory.GetFileSystemEntries(source))
            {
                if (Directory.Exists(fs))
                    CopyDirectory(fs, destination + Path.GetFileName(fs));
                else
                    CopyFile(fs, destination + Path.GetFileName(fs));
                             
            }
        }

        /// <summary>
        /// Copies in 10 KB blocks; any exception is rethrown after both streams are closed in
        /// finally.
        /// </summary>
        private void CopyFile(string source, string destination)
        {
            // The old file is deleted first, so a failed copy leaves no file at all rather than
            // the old one; the failure reaches the caller.
            if (File.Exists(destination))
                File.Delete(destination);

            FileStream sourceStream = null;
            FileStream destinationStream = null;
            try
            {
                int bufferSize = 1024 * 10;
                byte[] buffer = new byte[bufferSize];
                sourceStream = File.OpenRead(source);
                destinationStream = File.Create(destination);
                int realSize = 0;
                do
                {
                    realSize = sourceStream.Read(buffer, 0, bufferSize);
                    if (realSize > 0)
                        destinationStream.Write(buffer, 0, realSize);
                } while (realSize == bufferSize);

                return;
            }
            catch { throw; }
            finally
            {
                if (sourceStream != null) sourceStream.Close();
                if (destinationStream != null) { destinationStream.Flush(); destinationStream.Close(); }
            }
        }

        public string GetContent(bool resync)
        {
            return this.GetContent(resync, null);
        }

        /// <summary>
        /// With resync, the file is saved again from oMail's inspector when oMail is given, else
        /// from the composer's. It always reads the working file.
        /// </summary>
        public string GetContent(bool resync, Microsoft.Office.Interop.Outlook.MailItem oMail)
        {
            if (resync)
            {
                if (oMail != null)
                    SaveDocument(GetInspectorDocument(oMail));
                else
                    SaveDocument(GetDocument());
            }

            StreamReader rd = new StreamReader(this.workingFilename ,Encoding.UTF8);    
            // None of the patterns hold regex metacharacters, so each is replaced as literal text.
            // "Â" is removed, the two quote sequences become an apostrophe, "â€¦" becomes "…", and
            // "ï¿½" becomes a non-breaking space.
            string content = Regex.Replace(
                Regex.Replace(
                Regex.Replace(
                Regex.Replace(
                Regex.Replace(rd.ReadToEnd(), "Â", string.Empty), "â€™", "'"), "â€˜", "'"), "â€¦", "…"), "ï¿½", "\xA0");

            rd.Close();

            return content;
        }

        /// <summary>
        /// Overwrites only the working file. The edit reaches the original folder only through
        /// SaveDocument's copy-back branch.
        /// </summary>
        public void SetContent(string newContent)
        {
            StreamWriter sw = new StreamWriter(this.workingFilename,false, Encoding.UTF8);
            sw.Write(newContent);
            sw.Close();
        }

        /// <summary>
        /// Path of the working copy, not of Word's original export.
        /// </summary>
        public string Filename
        {
            get
            {
                return this.workingFilename;
            }
        }
    }
}
