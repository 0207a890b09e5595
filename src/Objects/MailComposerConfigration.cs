/*
 * Holds the state of one mail compose window in public fields: the Outlook mail item, the composer
 * object, flags for template, newsletter and signature handling, and the selected reseller and
 * vendor sessions. The collections start empty, so callers can add to them without a null check.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using cysaLin.Objects;
using cysaLin.SessionsService;

namespace cysaLin.Objects
{
    // this object contains all the properties associated with a mailcompose
    public class MailComposerConfigration
    {
        public Guid MailComposerGuid;   // Use to store the GUID of mailcomposer, remain unchanged once created
        public Microsoft.Office.Interop.Outlook.MailItem ComposerMailItem;
        public bool IsTemplateInComposer;
        public bool IsNewsLetterInComposer;
        public bool IsInsertSignBlock;
        public bool IsSignVisible;
        public MailComposer MailComposerObject;
        public bool IsRibbonDemoButtonClicked;
        public List<SessionTransportForReseller> SelectedListItem = new List<SessionTransportForReseller>();
        public List<SessionTransport> SelectedVendorSessionListItem = new List<SessionTransport>();
        /// <summary>
        /// Starts true, unlike the other flags, which default to false.
        /// </summary>
        public Boolean IsSignatureInsertRequired = true;
        public Dictionary<string, string> RemoveSessionDict = new Dictionary<string, string>();
        public List<Template> InsertedTemplatesList = new List<Template>();
    }
}
