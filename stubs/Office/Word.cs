// Stand-in for Word as Outlook's mail editor (Microsoft.Office.Interop.Word): the document of a
// compose window, saved as HTML, and Application.Run for the add-in's toolbar macro. Only the
// members the add-in calls.
using System;
using System.IO;
using System.Linq;

namespace Microsoft.Office.Interop.Word
{
    public enum WdSaveFormat { wdFormatDocument = 0, wdFormatHTML = 8, wdFormatFilteredHTML = 10 }
    public enum WdLineEndingType { wdCRLF = 0, wdCROnly = 1, wdLFOnly = 2 }

    public class Document
    {
        private readonly Microsoft.Office.Interop.Outlook.MailItem item;
        internal Document(Microsoft.Office.Interop.Outlook.MailItem item)
        {
            this.item = item;
            Application = new Application(item);
        }

        public Application Application { get; private set; }

        /// <summary>Writes the message body to FileName as HTML (the format and encoding the
        /// add-in asks for).</summary>
        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts,
            ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding,
            ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks)
        {
            string path = ((string)FileName).Replace('\\', Path.DirectorySeparatorChar);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, item.HTMLBody, new System.Text.UTF8Encoding(false));
        }
    }

    public class Application
    {
        private readonly Microsoft.Office.Interop.Outlook.MailItem item;
        internal Application(Microsoft.Office.Interop.Outlook.MailItem item) { this.item = item; }

        /// <summary>Runs a macro. The one the add-in ships, UpdateButtonImage(toolbar, button
        /// caption, picture file, mask file), puts the picture on that toolbar button.</summary>
        public object Run(string MacroName, object Varg1, object Varg2, object Varg3, object Varg4)
        {
            if (MacroName != "UpdateButtonImage") throw new ArgumentException("Unable to run the specified macro " + MacroName);
            var bar = item.GetInspector.CommandBars[(string)Varg1];
            var button = bar.Controls.OfType<Microsoft.Office.Core.CommandBarButton>().FirstOrDefault(b => b.Caption == (string)Varg2);
            string picture = ((string)Varg3).Replace('\\', Path.DirectorySeparatorChar);
            if (button != null && File.Exists(picture))
            {
                using (var image = System.Drawing.Image.FromFile(picture)) button.Picture = new System.Drawing.Bitmap(image);
            }
            return null;
        }
    }
}
