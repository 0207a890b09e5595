/*
 * Sends a mail-merge campaign from an Outlook compose window, and manages that window's recipients
 * and tracking data. HandleMailMerge starts ThreadStartMailMergeSend on a background thread behind
 * a wait window. For each template, the thread builds the campaign HTML once, copies mailItem for
 * each resolved recipient or for each member of an expanded contact group, and sends or defers the
 * copies in batches. It then mails a summary to the logged-in user, clears the shared composer
 * state and disposes the composer. SaveTrackingInfo, ToEmailString and GetPreparedHtml gather
 * subject, marked-up body, template and signature sessions and recipients for the tracking
 * service. The other methods add or remove recipients, store contacts whose details come from
 * Outlook contact folders or from the address itself, and build encrypted preview links.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;
using Microsoft.Office.Interop.Outlook;
using Office = Microsoft.Office.Tools.Outlook;
using DM =  cysaLin.Forms;

using System.Threading;
using System.Net;

using System.Runtime.InteropServices;

using cysaLin.Forms;

namespace cysaLin.Objects
{
    /// <summary>
    /// Interop object for mail editor window
    /// This object is associated with an istance of Outlook'ssend message windows (InspectorWrapper)
    /// </summary>
    public partial class MailComposer : IWindowStatus, IDisposable
    {
        /// <summary>
        /// The thread start object for sending professional mail Merge.
        /// </summary>
        private void ThreadStartMailMergeSend()
        {
            try
            {
                // Nothing is sent when validation fails, but the finally block still closes and
                // disposes the composer, so the window is gone either way.
                if (ValidateEmailForMailMerge(""))
                {
                    Thread.Sleep(200);
                    
                    // The parser starts from the composer's current HTML after
                    // Common.CleanWiredCharacter, and every later step builds on the source it
                    // holds.
                    HtmlParser hp = new HtmlParser(Common.CleanWiredCharacter(mailItem.HTMLBody));
                    // Reloads the saved settings so the banner option is read as last stored, not
                    // as cached when the add-in loaded.
                    cysaLin.Properties.Settings.Default.Reload();
                    if (cysaLin.Properties.Settings.Default.IncludeSignatureBanner)
                    {
                        // ThreadUpdateSignature works on mailItem.HTMLBody, so the parser's source
                        // is written to the item first and read back after the call; skipping
                        // either step would lose the banner or the cleaned body.
                        mailItem.HTMLBody = hp.Source;

                        // isReply is cleared before ThreadUpdateSignature runs, which puts the
                        // banner in use (lastUsedSign) back with its link.
                        isReply = false;

                        // The flag is lowered only around ThreadUpdateSignature and restored right
                        // after, so the wait window keeps being handled by HandleWaitWindow in the
                        // finally block.
                        HandleWaitWindowFlag = false;
                        ThreadUpdateSignature();
                        HandleWaitWindowFlag = true;

                        hp.Source = mailItem.HTMLBody;

                    }

                    // Marker 1 in the body is replaced by the selected campaign template's body,
                    // which becomes the shared HTML for every template pass below.
                    hp.ReplaceTemplate(1, _selectedCampaignTemplateWithContacts.Template.CampaignTemplateBody);

                    // xHTML is taken once and reused for every template, so each pass resolves
                    // sessions from the same starting HTML and not from the previous pass's
                    // output.
                    string xHTML = hp.GetSource();

                    // Each entry in addedMailmergeTemplateList gives a full pass: new tracking
                    // info, a full send to all recipients and one summary mail, so two entries
                    // send every recipient two messages.
                    foreach (MailMergeTemplateDetail mailtemplate in addedMailmergeTemplateList)
                    {
                        // The tracking save uses campaignTemplatesselected and not the loop
                        // variable; a null result skips the pass and shows an error instead.
                        campaignParameters = SaveNewsLetterTrackingInfo(campaignTemplatesselected);
                        if (campaignParameters != null)
                        {
                            int pcid = 0;
                            // The parent company id is the part before the first '#' of the first
                            // contact id entry, e.g. "42#7" gives 42; if that part isn't a number
                            // TryParse leaves pcid at 0.
                            Int32.TryParse(campaignParameters.ContactIdList[0].Split('#')[0], out pcid);
                            // The resolved HTML replaces hp, so from here on hp holds the
                            // per-campaign source with tracking parameters and image id applied.
                            hp = new HtmlParser(RealNewsLetterSessionResolver(pcid, xHTML, 0, 0, campaignParameters.ParameterList,
                                campaignParameters.imgTrackId, true, false));

                            // oHTML is the body template passed to GetMailMergeBody for every
                            // recipient of this pass, both direct and group members.
                            string oHTML = Common.Dirty(hp.GetSource());

                            // isGroupMember goes true after the first group address is expanded,
                            // so any later group address in the same pass is skipped.
                            bool isGroupMember = false;
                            List<string> noPreviewCreated = new List<string>();
                            List<string> previewGenerated = new List<string>();

                            // Counts messages in the current batch; it is shared by direct and
                            // group recipients and restarts with each template pass.
                            int deferredMailBatchCounter = 0;

                            // Each recipient of the composed mail gets its own copy; recipients
                            // that fail Resolve are skipped silently.
                            foreach (Recipient r in mailItem.Recipients)
                            {
                                if (r.Resolve())
                                {
                                    string email = OutlookConnector.GetRecipientAddress(r);
                                    // Addresses containing "@GroupContacts" stand for a stored
                                    // contact group and are expanded below; every other address
                                    // gets one personal copy.
                                    if (!email.Contains("@GroupContacts"))
                                    {
                                        // The copy keeps the composer's body and attachments; each
                                        // field that must differ per recipient is overwritten
                                        // next.
                                        MailItem tmpMailItem = mailItem.Copy();

                                        tmpMailItem.BodyFormat = OlBodyFormat.olFormatHTML;

                                        tmpMailItem.Subject = campaignSubject;

                                        // Each copy goes only to this one address; CC and BCC are
                                        // cleared so no other recipient sees it.
                                        tmpMailItem.To = email;
                                        tmpMailItem.CC = "";
                                        tmpMailItem.BCC = "";


                                        // Immediate sending with a batch size N pauses the thread
                                        // DeferredMailInterval minutes before message N+1. With
                                        // N=50 and an interval of 5, messages 1–50 go out, the
                                        // counter reaches 50, and the thread sleeps 5 minutes
                                        // before message 51.
                                        if (ThisAddIn.SendNow && ThisAddIn.DeferredMailBunch > 0 && deferredMailBatchCounter == ThisAddIn.DeferredMailBunch)
                                        {
                                            deferredMailBatchCounter = 0;
                                            System.Threading.Thread.Sleep(ThisAddIn.DeferredMailInterval * 1000 * 60);
                                        }

                                        // Deferred sending without batches gives every copy the
                                        // same delivery time.
                                        if (!ThisAddIn.SendNow && ThisAddIn.DeferredMailBunch <= 0)
                                            tmpMailItem.DeferredDeliveryTime = ThisAddIn.DeferredTime;
                                        // Deferred sending with batches moves the shared
                                        // ThisAddIn.DeferredTime forward by the interval each time
                                        // a batch fills. With N=50, interval 10 and start T,
                                        // messages 1–50 get T and 51–100 get T+10 minutes. The
                                        // advanced time stays in ThisAddIn after this send ends.
                                        if (!ThisAddIn.SendNow && ThisAddIn.DeferredMailBunch > 0)
                                        {
                                            if (deferredMailBatchCounter == ThisAddIn.DeferredMailBunch)
                                            {
                                                deferredMailBatchCounter = 0;
                                                ThisAddIn.DeferredTime = ThisAddIn.DeferredTime.AddMinutes(ThisAddIn.DeferredMailInterval);
                                            }

                                            tmpMailItem.DeferredDeliveryTime = ThisAddIn.DeferredTime;
                                        }

                                        // Incremented after the batch check, so the check for the
                                        // next message sees how many went into the current batch.
                                        deferredMailBatchCounter++;

                                        // The merge fields are filled for this address using the
                                        // campaign's contact id list.
                                        string BodyWithMergeData = GetMailMergeBody(email, oHTML, campaignParameters.ContactIdList.ToList<string>());

                                        if (email == "tester@mail.example")
                                        {
                                            BodyWithMergeData = BodyWithMergeData.Replace("/detector_here", "/detect.aspx");
                                        }

                                        tmpMailItem.HTMLBody = BodyWithMergeData;

                                        tmpMailItem.Importance = OlImportance.olImportanceNormal;
                                        RemoveUnusedAttachments(tmpMailItem, true);

                                        // A body that still holds a "/detect.aspx" link is listed
                                        // under noPreviewCreated and not sent; only bodies without
                                        // it are sent and listed under previewGenerated.
                                        if (BodyWithMergeData.IndexOf("/detect.aspx") != -1)
                                        {
                                            noPreviewCreated.Add(tmpMailItem.To);
                                        }
                                        else
                                        {
                                            previewGenerated.Add(tmpMailItem.To);
                                            ((_MailItem)tmpMailItem).Send();
                                        }

                                        // Dropping the reference lets the COM copy be released
                                        // before the next recipient.
                                        tmpMailItem = null;
                                    }
                                    else if (!isGroupMember)//group contacts
                                    {
                                        ContactsService.ContactsRecordTransport[] arrContacts = null;

                                        // A cached group member array, when present and non-empty,
                                        // is used as it is; otherwise the members are fetched by
                                        // group id.
                                        if (GroupContactsRecordTransport == null || GroupContactsRecordTransport.Count() == 0)
                                        {
                                            arrContacts = ContactsManager
                                                .GetContactsByGroupID(Convert.ToInt32(email.Split('@')[1].Replace("GroupContacts", "").Split('.')[0]));
                                        }
                                        else
                                        {
                                            arrContacts = GroupContactsRecordTransport;
                                        }


                                        // Each member gets its own copy, with merge fields filled
                                        // from the member's stored name, title, address, phone,
                                        // company and contact id and not from the campaign contact
                                        // list.
                                        foreach (ContactsService.ContactsRecordTransport cr in arrContacts)
                                        {
                                            // The member's first email replaces the group address,
                                            // and it is used for the To line and the merge.
                                            email = cr.Email1;

                                            MailItem newMessage1 = mailItem.Copy();

                                            newMessage1.BodyFormat = OlBodyFormat.olFormatHTML;


                                            newMessage1.Subject = campaignSubject;

                                            newMessage1.To = email;
                                            newMessage1.CC = "";
                                            newMessage1.BCC = "";

                                            string oHTML1 = hp.GetSource();

                                            //FIRST_NAME#LAST_NAME#BUSINESSTITLE#ADDRESSLINE1#PHONE1#COMPANY
                                            string BodyWithMergeData = GetMailMergeBody(email, cr.First_Name, cr.Last_Name, cr.BusinessTitle, cr.AddressLine1
                                                , cr.Phone1, cr.Company, cr.Contact_ID, oHTML);

                                            newMessage1.HTMLBody = BodyWithMergeData;

                                            newMessage1.Importance = OlImportance.olImportanceNormal;
                                            RemoveUnusedAttachments(newMessage1, true);

                                            // Batch pausing for group members matches the
                                            // direct-recipient rule, and uses the same counter.
                                            if (ThisAddIn.SendNow)
                                            {
                                                if (ThisAddIn.DeferredMailBunch > 0 && deferredMailBatchCounter == ThisAddIn.DeferredMailBunch)
                                                {
                                                    deferredMailBatchCounter = 0;
                                                    System.Threading.Thread.Sleep(ThisAddIn.DeferredMailInterval * 1000 * 60);
                                                }



                                            }

                                            // Deferred delivery times follow the same two rules as
                                            // for direct recipients, including moving the shared
                                            // DeferredTime forward each time a batch fills.
                                            if (!ThisAddIn.SendNow && ThisAddIn.DeferredMailBunch <= 0)
                                                newMessage1.DeferredDeliveryTime = ThisAddIn.DeferredTime;
                                            if (!ThisAddIn.SendNow && ThisAddIn.DeferredMailBunch > 0)
                                            {
                                                if (deferredMailBatchCounter == ThisAddIn.DeferredMailBunch)
                                                {
                                                    deferredMailBatchCounter = 0;
                                                    ThisAddIn.DeferredTime = ThisAddIn.DeferredTime.AddMinutes(ThisAddIn.DeferredMailInterval);
                                                }

                                                newMessage1.DeferredDeliveryTime = ThisAddIn.DeferredTime;
                                            }

                                            // Group members skip the "/detect.aspx" check, so
                                            // every member copy is sent.
                                            deferredMailBatchCounter++;

                                            ((_MailItem)newMessage1).Send();
                                            newMessage1 = null;
                                        }

                                        isGroupMember = true;

                                    } // end isGrup == false
                                }
                            }
                            // The summary is built as HTML: a list of addresses whose body kept a
                            // preview link and were not sent, then a list of those that were sent,
                            // each numbered from 1 or shown as "None".
                            string StatusMessage = "Here is the summary<br>\n<BR>\n";
                            int ctr = 1;

                            StatusMessage += "<B>Preview Links Found For Following Contacts, No Demo Mail Was Sent To Them. Please Try Again</B><BR>\n";
                            if (noPreviewCreated.Count == 0)
                                StatusMessage += "None<BR>\n";
                            else
                            {
                                foreach (string s in noPreviewCreated)
                                {
                                    StatusMessage += ctr.ToString() + ") " + s + "<BR>\n";
                                    ctr++;
                                }
                            }

                            StatusMessage += "<BR>\n";

                            ctr = 1;
                            // The counter restarts so the second list is numbered from 1 again.
                            StatusMessage += "<B>Preview Links Were Not Found For Following Contacts, Demo Mail Sent To Them</B><BR>\n";
                            if (previewGenerated.Count == 0)
                                StatusMessage += "None<BR>\n";
                            else
                            {
                                foreach (string s in previewGenerated)
                                {
                                    StatusMessage += ctr.ToString() + ") " + s + "<BR>\n";
                                    ctr++;
                                }
                            }

                            // The summary is itself a copy of the composed mail, so it keeps its
                            // attachments, while body, subject and recipient are overwritten for
                            // the logged-in user.
                            MailItem noPreviewMailItem = mailItem.Copy();
                            noPreviewMailItem.BodyFormat = OlBodyFormat.olFormatHTML;
                            noPreviewMailItem.Importance = OlImportance.olImportanceNormal;
                            noPreviewMailItem.To = LoginManager.Instance.Email_ID;
                            noPreviewMailItem.Subject = "SolvoMex Mail Merge Summary For Tracking Links ( non-group contacts )";
                            noPreviewMailItem.HTMLBody = StatusMessage;
                            ((_MailItem)noPreviewMailItem).Send();
                        }
                        else
                        {
                            // Shown once for each template whose tracking info could not be saved;
                            // the remaining templates are still tried.
                            MessageWindow.Show("Error in sending Campaign!");
                        }
                    } // Template Parsing ends


                    // Set once all template passes finish, whether or not any single pass failed
                    // to save tracking info.
                    isSent = true;

                    // Clear data
                    if (Config.MailComposerConfigrationList.Count > 0 && Config.QueueMailComposerIds.Count > 0)
                    {
                        // Per-composer settings are cleared only when this composer's guid is at
                        // the head of the queue; Peek leaves the queue unchanged.
                        Guid guid = Config.QueueMailComposerIds.Peek();
                        if (guid == ComposerGuid)
                        {
                            // The saved configuration for this composer has its template and
                            // newsletter flags reset and its selection lists and session
                            // dictionary emptied, so a later composer doesn't inherit them.
                            MailComposerConfigration mailComposerConfigration = Config.MailComposerConfigrationList.Find(i => { return i.MailComposerGuid == guid; });
                            if (mailComposerConfigration != null)
                            {
                                mailComposerConfigration.IsTemplateInComposer = false;
                                mailComposerConfigration.IsNewsLetterInComposer = false;

                                if (mailComposerConfigration.SelectedListItem != null)
                                    mailComposerConfigration.SelectedListItem.Clear();

                                if (mailComposerConfigration.SelectedVendorSessionListItem != null)
                                    mailComposerConfigration.SelectedVendorSessionListItem.Clear();

                                if (mailComposerConfigration.RemoveSessionDict != null)
                                    mailComposerConfigration.RemoveSessionDict.Clear();

                            }
                        }

                    }

                    mailItem = null;

                    // Emptying the template list keeps a second run from sending the same campaign
                    // again.
                    addedMailmergeTemplateList.Clear();

                    // The campaign selection window is closed and disposed when it is still open.
                    if (SelectcampaignWindow != null)
                    {
                        SelectcampaignWindow.Close();
                        SelectcampaignWindow.Dispose();
                        SelectcampaignWindow = null;
                        Common.ReleaseReference(SelectcampaignWindow);
                    }
                }
            }
            catch (System.Threading.ThreadAbortException exThread)
            {
                // A ThreadAbortException is only logged here; the runtime raises it again after
                // this block, but the finally block still runs.
                ApplicationLog.AddFlat(this, LogSource.Exception, "Error in WebRequest call ThreadAbortException  :  " + Common.GetFirstException(exThread));
            }
            catch (System.Exception ex)
            {
                // Any other failure is kept in invocationException and logged; it is not rethrown,
                // because this method runs as the body of a background thread.
                invocationException = ex;
                ApplicationLog.AddFlat(this, LogSource.Exception, "Error in WebRequest call   :  " + Common.GetFirstException(invocationException));
            }
            finally
            {
                // The cleanup runs on every path: the wait window is handled, the send flag is
                // reset, and the composer is closed and disposed, so this object must not be used
                // after the thread ends.
                HandleWaitWindow();

                mailItem = null;
                IsSendMailMergeClicked = false;

                CloseComposer();

                this.Dispose();
            }
        }


        
        private void HandleMailMerge(MailItem oMailItem)
        {
            // If the session is not connected, an automatic login is tried before the send thread
            // needs the services.
            if (!LoginManager.Instance.IsConnected)
                LoginManager.Instance.AutoLogin(true);

            // The subject is read here, before the thread starts, and every merge copy uses it.
            campaignSubject = oMailItem.Subject;


            // Sending runs off the calling thread so the wait window can be shown; IsBackground
            // keeps the thread from holding the process open at exit.
            Thread thread = new System.Threading.Thread(ThreadStartMailMergeSend);
            thread.IsBackground = true;
            thread.Start();


            // The wait window is given the thread it waits on and is shown after the thread has
            // started.
            waitWindow = new DM.WaitWindow(thread);
            this.waitWindow.Message = "Sending Mail Merge, Please wait..";
            this.waitWindow.Show();
        }

        /// <summary>
        /// Save tracking infomation
        /// </summary>
        /// <returns></returns>
        private TrackingService.TemplateParameters SaveTrackingInfo()
        {
            // Builds the tracking record from the current mail: subject, prepared HTML, template
            // sessions, signature sessions and the To, CC and BCC lists.
            string subject = mailItem.Subject;

            int templateCount = 0;
            int.TryParse(addedTemplates.Count.ToString(), out templateCount);
            string[] templateList = new string[templateCount];
            for (int itemforloop = 0; itemforloop < addedTemplates.Count; itemforloop++)
            {
                // For manual resellers a template's Session_ID has extra parts after '#', and only
                // the first part is recorded, e.g. "15#3" gives "15".
                if (isManualReseller)
                {
                    string[] sessionIdParts = addedTemplates[itemforloop].Session_ID.ToString().Split('#');
                    templateList[itemforloop] = sessionIdParts[0].ToString();
                }
                else
                {
                    templateList[itemforloop] = addedTemplates[itemforloop].Session_ID;
                }
            }

            // With no templates the template list stays an empty string; otherwise the session ids
            // are joined by commas, e.g. "15,16".
            string templates = string.Empty;

            if (templateList.Count() > 0)
            {
                templates = string.Join(",", templateList);
            }

            string signatures = string.Empty;

            int signatureId = 0;
            // Signature data is sent only when the mail has a signature and one was last used;
            // otherwise signatures is empty and signatureId stays 0.
            if (hasSignature && lastUsedSign != null)
            {
                if (lastUsedSign.Sessions.Length > 0)
                {
                    foreach (SignatureService.SignatureSession session in lastUsedSign.Sessions)
                    {
                        if (String.IsNullOrEmpty(signatures))
                        {
                            // Each session becomes "SessionID|ParentCompanyID", and the pairs are
                            // joined by commas. Sessions 10 and 11 with parent 3 give "10|3,11|3".
                            signatures = string.Format("{0}|{1}", session.SessionID.ToString(), session.ParentCompanyID.ToString());
                        }
                        else
                        {
                            signatures = string.Format("{0},{1}", signatures, string.Format("{0}|{1}", session.SessionID.ToString(), session.ParentCompanyID.ToString()));
                        }
                    }
                }

                signatureId = lastUsedSign.SignatureId;
            }




            // Recipients are sorted by their Outlook type into To, CC and BCC lists; a recipient
            // of any other type is left out.
            ArrayList toRecipients = new ArrayList();
            ArrayList ccRecipients = new ArrayList();
            ArrayList bccRecipients = new ArrayList();

            // to receipts
            foreach (Recipient recipient in mailItem.Recipients)
            {
                string email = OutlookConnector.GetRecipientAddress(recipient);

                if (recipient.Type == (int)OlMailRecipientType.olTo)
                {
                    toRecipients.Add(email);
                }
                else if (recipient.Type == (int)OlMailRecipientType.olCC)
                {
                    ccRecipients.Add(email);
                }
                else if (recipient.Type == (int)OlMailRecipientType.olBCC)
                {
                    bccRecipients.Add(email);
                }
            }

            // Each list becomes a semicolon-separated string, and an empty list becomes an empty
            // string.
            string toRecipientEmail = ToEmailString(toRecipients);
            string ccRecipientEmail = ToEmailString(ccRecipients);
            string bccRecipientEmail = ToEmailString(bccRecipients);

            // The last argument is always an empty string here; the service call's result is
            // returned as is.
            return TrackingManager.SaveTrackingInfo(subject, GetPreparedHtml(), templates, signatures, toRecipientEmail, ccRecipientEmail, bccRecipientEmail, signatureId, string.Empty);
        }
        /// <summary>
        /// Return comma seperate emails.
        /// </summary>
        /// <param name="emails"></param>
        /// <callsite>
        /// SaveTrackingInfo()
        /// </callsite>
        /// <returns></returns>
        private string ToEmailString(ArrayList emails)
        {
            string toEmails = string.Empty;

            // A null or empty list returns an empty string. ["a@x", "b@y"] gives "a@x;b@y".
            if (emails != null && emails.Count > 0)
            {
                string[] toRecipientsStrings = new string[emails.Count];
                emails.CopyTo(toRecipientsStrings);

                toEmails = string.Join(";", toRecipientsStrings);
            }

            return toEmails;
        }
        /// <summary>
        /// Get mail body html with image url. [session_id]
        /// </summary>
        /// <returns></returns>
        /// <callsite>
        /// SaveTrackingInfo()
        /// </callsite>
        private string GetPreparedHtml()
        {
            // Each template's marker in the body is swapped for a "[session_<id>]" placeholder, so
            // the saved HTML names sessions and not the composer's marker elements.
            HtmlParser hp = new HtmlParser(mailItem.HTMLBody);

            //!now we have only one type of marker [session_(session_id)]
            for (int i = 0; i < addedTemplates.Count; i++)
            {
                // Session 15 gives "[session_15]".
                string actualTemplateImg = "[session_" + addedTemplates[i].Session_ID + "]";
                hp.ReplaceTemplate(addedTemplates[i].TemplateMarker, actualTemplateImg);
            }

            return hp.GetSource();
        }
        /// <summary>
        /// Get mail body html with image url. 
        /// </summary>
        /// <returns></returns>
        /// <callsite>
        /// SaveNewsLetterTrackingInfo()
        /// </callsite>
        private string GetNewsLetterHtml()
        {
            // Returns an empty string when the composer has no mail item, so callers need not
            // check for null.
            if (mailItem == null)
            {
                return string.Empty;
            }

            // The body passes through HtmlParser unchanged, so the result is the parser's form of
            // the current HTML.
            HtmlParser hp = new HtmlParser(mailItem.HTMLBody);


            return hp.GetSource();
        }
        /// <summary>
        /// Add recipient (after validation) into mail body windows.
        /// </summary>
        /// <param name="contactInfos"></param>
        private void AddRecipients(ContactInfo[] contactInfos)
        {
            // Each contact is added as a "Full Name <email>" string, and Outlook resolves the
            // address from that text.
            for (int i = 0; i < contactInfos.Length; i++)
            {
                ContactInfo c = contactInfos[i];
                string fullname = GetFullName(c.First_Name, c.Last_Name);
                string recipient = GetRecipientString(fullname, c.Email);
                mailItem.Recipients.Add(recipient);
            }
        }
        /// <summary>
        /// Return formated full name.
        /// </summary>
        /// <param name="first_Name">first anem</param>
        /// <param name="last_Name">last name</param>
        /// <returns>formated full name</returns>
        /// <callsite>
        /// AddRecipients()
        /// GetRecipientString()
        /// </callsite>
        private string GetFullName(string first_Name, string last_Name)
        {
            // The parts are joined with a space and trimmed, so a missing first name leaves no
            // leading space: (null, "Lee") gives "Lee", ("Ann", "") gives "Ann", and two nulls
            // give "".
            string fullname = string.Empty;
            if (first_Name != null && first_Name.Length > 0)
            {
                fullname += first_Name;
            }
            if (last_Name != null && last_Name.Length > 0)
            {
                fullname += " " + last_Name;
            }

            return fullname.Trim();
        }
        /// <summary>
        /// Return formated recipient with email id. [full_name] <email>
        /// </summary>
        /// <param name="full_Name">Full anem</param>
        /// <param name="email">email</param>
        /// <returns>formated emial details</returns>
        /// <callsite>
        /// AddRecipients()
        /// </callsite>
        private string GetRecipientString(string full_Name, string email)
        {
            string recipient = string.Empty;
            if (full_Name != null && full_Name.Length > 0)
            {
                recipient += full_Name + " ";
            }

            recipient += "<" + email + ">";

            return recipient;
        }
        /// <summary>
        /// Add recipient to database
        /// </summary>
        /// <param name="email">email address for contact</param>
        private bool AddContactToDatabase(string email)
        {
            // The result is true only when the chosen save call reports success; cancelling the
            // dialog or any error leaves it false.
            bool success = false;
            try
            {
                ContactInfo c = new ContactInfo();
                c.Email = email;
                bool email_AddedToOutlook = false;
                // The dialog starts from a contact that has only the email set and returns the
                // edited contact through ContactInfo.
                Forms.AddDMContactWindow contactWindow = new Forms.AddDMContactWindow(c, email_AddedToOutlook);
                DialogResult result = contactWindow.ShowDialog();
                // OK saves the contact as edited in the dialog; Yes instead builds the name and
                // company from Outlook or from the address, as below.
                if (result == DialogResult.OK)
                {
                    c = contactWindow.ContactInfo;

                    if (email_AddedToOutlook && contactWindow.AddAllInfo == true)
                    {
                        success = true;
                    }
                    else
                    {
                        // Reseller accounts save the contact together with the comma-joined
                        // session ids of the added templates; other accounts save the contact
                        // alone.
                        if (LoginManager.Instance.IsReseller)
                        {
                            string[] templateIdList = new string[addedTemplates.Count];
                            for (int itemforloop = 0; itemforloop < addedTemplates.Count; itemforloop++)
                            {
                                templateIdList[itemforloop] = addedTemplates[itemforloop].Session_ID;
                            }
                            string templateIds = string.Join(",", templateIdList);
                            success = ContactsManager.AddResellerContactToSolvoMex(c, templateIds);
                        }
                        else
                        {
                            success = ContactsManager.AddContactToSolvoMex(c);
                        }
                    }
                }
                // This path fills the contact's name and company itself, keeping whatever else the
                // dialog returned.
                if (result == DialogResult.Yes)
                {
                    c = contactWindow.ContactInfo;
                    // Errors inside this block are shown, and success stays false.
                    try
                    {
                        c.Email = email;
                        c.Email = email;
                        bool checkDetails = false;
                        ContactItem contactitem = null;
                        try
                        {
                            // Outlook contacts are searched in order, and the first match wins:
                            // the default Contacts folder, then "Suggested Contacts" under the
                            // default store root, then every folder from
                            // OutlookConnector.GetContactFolders. The whole search runs only when
                            // the default Contacts folder holds items.
                            Microsoft.Office.Interop.Outlook.Application _Application = new Microsoft.Office.Interop.Outlook.Application();

                            MAPIFolder oFolder = _Application.Session.GetDefaultFolder(OlDefaultFolders.olFolderContacts) as MAPIFolder;



                            if (oFolder != null && oFolder.Items.Count > 0)
                            {
                                contactitem = Common.FindFromContactFolder(oFolder, email);
                                if (contactitem == null)
                                {

                                    Folders oRootfolder = _Application.GetNamespace("MAPI").DefaultStore.GetRootFolder().Folders;
                                    MAPIFolder oFolder1 = null;
                                    if (Common.CheckIfFolderExists(oRootfolder, "Suggested Contacts"))
                                    {
                                        oFolder1 = oRootfolder["Suggested Contacts"];
                                        if (oFolder1 != null && oFolder1.Items.Count > 0)
                                        {
                                            contactitem = Common.FindFromContactFolder(oFolder1, email);
                                        }
                                    }
                                }

                                if (contactitem == null)
                                {
                                    MAPIFolder[] objContactFolders = OutlookConnector.GetContactFolders();
                                    if (objContactFolders.Length > 0)
                                    {
                                        for (int iContactFolders = 0; iContactFolders < objContactFolders.Length; iContactFolders++)
                                        {
                                            if (contactitem == null)
                                            {
                                                contactitem = Common.FindFromContactFolder(objContactFolders[iContactFolders], email);
                                            }
                                        }
                                    }
                                }

                                // A match with a non-empty full name supplies the names and
                                // company, and checkDetails marks that the address-based fallback
                                // is not needed.
                                if (contactitem != null && contactitem.FullName != null)
                                {
                                    string fullName = Convert.ToString(contactitem.FullName).Trim();
                                    if (fullName != "")
                                    {
                                        fullName = Common.ToCapitalFirstLetter(fullName);
                                        // The name is split at spaces, and only the first two
                                        // words are used: "Mary Ann Lee" gives first name "Mary"
                                        // and last name "Ann".
                                        string[] nameArr = fullName.Split(' ');
                                        if (nameArr[0] != null)
                                        {
                                            c.First_Name = nameArr[0];
                                        }
                                        if (nameArr.Length > 1)
                                        {
                                            c.Last_Name = nameArr[1];
                                        }
                                        else
                                        {
                                            c.Last_Name = "";
                                        }

                                        if (contactitem.CompanyName != null)
                                        {
                                            c.Company = Common.ToCapitalFirstLetter(contactitem.CompanyName);
                                        }
                                        else
                                        {
                                            string[] emailArr = Common.ToCapitalFirstLetter(c.Email).Split('@')[1].Split('.');
                                            if (emailArr.Length > 0)
                                            {
                                                c.Company = emailArr[0];
                                            }
                                            else
                                            {
                                                c.Company = "Unknown";
                                            }
                                        }
                                        checkDetails = true;
                                    }

                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            ApplicationLog.AddFlat(null, LogSource.Method, "Error from method AddContactToDatabase() Error: " + ex.Message);
                        }
                        // Runs when no Outlook contact matched, when its name was empty, or when
                        // the lookup threw, since that error is only logged.
                        if (!checkDetails)
                        {
                            string[] emailArr = Common.ToCapitalFirstLetter(c.Email).Split('@');
                            string namePart = emailArr[0];
                            if (namePart.Contains("."))
                            {
                                string[] name = namePart.Split('.');
                                if (name.Length > 0)
                                {
                                    c.First_Name = name[0];
                                    if (name.Length > 1)
                                    {
                                        c.Last_Name = name[1];
                                    }
                                    else
                                    {
                                        c.Last_Name = "";
                                    }
                                }
                                else
                                {
                                    c.First_Name = "Unknown";
                                    c.Last_Name = "Unknown";
                                }
                            }
                            else if (namePart.Contains("_"))
                            {
                                string[] name = namePart.Split('_');
                                if (name.Length > 0)
                                {
                                    c.First_Name = name[0];
                                    if (name.Length > 1)
                                    {
                                        c.Last_Name = name[1];
                                    }
                                    else
                                    {
                                        c.Last_Name = "";
                                    }
                                }
                                else
                                {
                                    c.First_Name = "Unknown";
                                    c.Last_Name = "Unknown";
                                }
                            }
                            else
                            {
                                c.First_Name = "Unknown";
                                c.Last_Name = "Unknown";
                            }
                            // The company is the first label after '@', e.g. "acme" for
                            // "acme.com".
                            string[] companyArr = emailArr[1].Split('.');
                            if (companyArr.Length > 0)
                            {
                                c.Company = companyArr[0];
                            }
                            else
                            {
                                c.Company = "Unknown";
                            }
                        }
                        // Same save rule as the OK path: resellers pass the comma-joined template
                        // session ids along with the contact.
                        if (LoginManager.Instance.IsReseller)
                        {
                            string[] templateIdList = new string[addedTemplates.Count];
                            for (int itemforloop = 0; itemforloop < addedTemplates.Count; itemforloop++)
                            {
                                templateIdList[itemforloop] = addedTemplates[itemforloop].Session_ID;
                            }
                            string templateIds = string.Join(",", templateIdList);
                            success = ContactsManager.AddResellerContactToSolvoMex(c, templateIds);
                        }
                        else
                        {
                            success = ContactsManager.AddContactToSolvoMex(c);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Any failure in this path shows the localized add-contact error; success
                        // stays false.
                        Common.ShowException(AddinResourceManager.GetString("msg_AddContactToDB"), ex);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Failures outside the inner blocks, such as in the dialog or the OK save, are
                // shown the same way and return false.
                Common.ShowException(AddinResourceManager.GetString("msg_AddContactToDB"), ex);
                success = false;
            }

            return success;
        }
        /// <summary>
        /// Add recipient to database
        /// </summary>
        /// <param name="email">email address for contact</param>
        private bool AddUnknownContactsToDatabase(string email)
        {
            // Works like the Yes path of AddContactToDatabase, without a dialog: the details come
            // only from Outlook contacts or the address.
            bool success = false;
            try
            {
                ContactInfo c = new ContactInfo();
                c.Email = email;
                c.Email = email;
                bool checkDetails = false;
                ContactItem contactitem = null;
                try
                {
                    // The search order is the same: default Contacts folder, then "Suggested
                    // Contacts", then all contact folders, and the first match wins; nothing is
                    // searched when the default Contacts folder is empty.
                    Microsoft.Office.Interop.Outlook.Application _Application = new Microsoft.Office.Interop.Outlook.Application();

                    MAPIFolder oFolder = _Application.Session.GetDefaultFolder(OlDefaultFolders.olFolderContacts) as MAPIFolder;



                    if (oFolder != null && oFolder.Items.Count > 0)
                    {
                        contactitem = Common.FindFromContactFolder(oFolder, email);
                        if (contactitem == null)
                        {

                            Folders oRootfolder = _Application.GetNamespace("MAPI").DefaultStore.GetRootFolder().Folders;
                            MAPIFolder oFolder1 = null;
                            if (Common.CheckIfFolderExists(oRootfolder, "Suggested Contacts"))
                            {
                                oFolder1 = oRootfolder["Suggested Contacts"];
                                if (oFolder1 != null && oFolder1.Items.Count > 0)
                                {
                                    contactitem = Common.FindFromContactFolder(oFolder1, email);
                                }
                            }
                        }

                        if (contactitem == null)
                        {
                            MAPIFolder[] objContactFolders = OutlookConnector.GetContactFolders();
                            if (objContactFolders.Length > 0)
                            {
                                for (int iContactFolders = 0; iContactFolders < objContactFolders.Length; iContactFolders++)
                                {
                                    if (contactitem == null)
                                    {
                                        contactitem = Common.FindFromContactFolder(objContactFolders[iContactFolders], email);
                                    }
                                }
                            }
                        }

                        // Only a match with a non-empty full name is used; its first two words
                        // become the names, and its company or the domain's first label becomes
                        // the company.
                        if (contactitem != null && contactitem.FullName != null)
                        {
                            string fullName = Convert.ToString(contactitem.FullName).Trim();
                            if (fullName != "")
                            {
                                fullName = Common.ToCapitalFirstLetter(fullName);
                                string[] nameArr = fullName.Split(' ');
                                if (nameArr[0] != null)
                                {
                                    c.First_Name = nameArr[0];
                                }
                                if (nameArr.Length > 1)
                                {
                                    c.Last_Name = nameArr[1];
                                }
                                else
                                {
                                    c.Last_Name = "";
                                }

                                if (contactitem.CompanyName != null)
                                {
                                    c.Company = Common.ToCapitalFirstLetter(contactitem.CompanyName);
                                }
                                else
                                {
                                    string[] emailArr = Common.ToCapitalFirstLetter(c.Email).Split('@')[1].Split('.');
                                    if (emailArr.Length > 0)
                                    {
                                        c.Company = emailArr[0];
                                    }
                                    else
                                    {
                                        c.Company = "Unknown";
                                    }
                                }
                                checkDetails = true;
                            }

                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // Lookup errors are only logged, so the contact is still saved with details
                    // taken from the address.
                    ApplicationLog.AddFlat(null, LogSource.Method, "Error from method AddUnknownContactToDatabase() Error: " + ex.Message);
                }
                // "first.last" or "first_last" in the local part gives the two names, and any
                // other local part gives "Unknown" for both.
                if (!checkDetails)
                {
                    string[] emailArr = Common.ToCapitalFirstLetter(c.Email).Split('@');
                    string namePart = emailArr[0];
                    if (namePart.Contains("."))
                    {
                        string[] name = namePart.Split('.');
                        if (name.Length > 0)
                        {
                            c.First_Name = name[0];
                            if (name.Length > 1)
                            {
                                c.Last_Name = name[1];
                            }
                            else
                            {
                                c.Last_Name = "";
                            }
                        }
                        else
                        {
                            c.First_Name = "Unknown";
                            c.Last_Name = "Unknown";
                        }
                    }
                    else if (namePart.Contains("_"))
                    {
                        string[] name = namePart.Split('_');
                        if (name.Length > 0)
                        {
                            c.First_Name = name[0];
                            if (name.Length > 1)
                            {
                                c.Last_Name = name[1];
                            }
                            else
                            {
                                c.Last_Name = "";
                            }
                        }
                        else
                        {
                            c.First_Name = "Unknown";
                            c.Last_Name = "Unknown";
                        }
                    }
                    else
                    {
                        c.First_Name = "Unknown";
                        c.Last_Name = "Unknown";
                    }
                    string[] companyArr = emailArr[1].Split('.');
                    if (companyArr.Length > 0)
                    {
                        c.Company = companyArr[0];
                    }
                    else
                    {
                        c.Company = "Unknown";
                    }
                }
                // Resellers save with the comma-joined template session ids; other accounts save
                // the contact alone.
                if (LoginManager.Instance.IsReseller)
                {
                    string[] templateIdList = new string[addedTemplates.Count];
                    for (int itemforloop = 0; itemforloop < addedTemplates.Count; itemforloop++)
                    {
                        templateIdList[itemforloop] = addedTemplates[itemforloop].Session_ID;
                    }
                    string templateIds = string.Join(",", templateIdList);
                    success = ContactsManager.AddResellerContactToSolvoMex(c, templateIds);
                }
                else
                {
                    success = ContactsManager.AddContactToSolvoMex(c);
                }
            }
            catch (System.Exception ex)
            {
                // Shows the unknown-contact error message, and the method returns false.
                Common.ShowException(AddinResourceManager.GetString("msg_AddUnknownContactToDB"), ex);
                success = false;
            }

            return success;
        }
        /// <summary>
        /// Remove receipt detail from mail send page.
        /// </summary>
        /// <param name="email">contact email</param>
        private void RemoveRecipient(string email)
        {
            // The Outlook Recipients collection is indexed from 1, so the loop runs from 1 to
            // Count inclusive.
            int count = mailItem.Recipients.Count;
            for (int i = 1; i <= count; i++)
            {
                Recipient recipient = mailItem.Recipients[i];
                string recAddress = OutlookConnector.GetRecipientAddress(recipient);
                if (recAddress == email)
                {
                    // Only the first recipient whose address equals the email exactly is deleted;
                    // returning at once also avoids reading indexes that shift after a delete.
                    recipient.Delete();
                    return;
                }
            }
        }


        /// <summary>
        /// Builds a preview link for a newsletter session; its path is the same "/detect.aspx" the
        /// merge loop looks for in outgoing bodies.
        /// </summary>
        public string BuildPreviewNewsLetterURI(int sessionId)
        {
            string tempURI = string.Empty;
            if (LoginManager.Instance.IsReseller)
            {
                // Reseller links add Reseller_ID to the parameters. The contact is always
                // Common.AnonymousContact_ID and sentMailId is 0, because a preview is tied to no
                // real recipient or sent mail.
                tempURI += "pcid=" + LoginManager.Instance.ParentCompany_ID.ToString()
                    + "&cid=" + Common.AnonymousContact_ID.ToString()
                    + "&uid=" + LoginManager.Instance.User_ID.ToString()
                    + "&promotion_id=" + LoginManager.Instance.DefaultPromotion_ID.ToString()
                    + "&Reseller_ID=" + LoginManager.Instance.Reseller_ID.ToString()
                    + "&sessID=" + sessionId.ToString() + "&sentMailId=0";

                // The whole parameter string is encrypted and passed as a single "params" value.
                tempURI = "params=" + Common.Encrypt(tempURI);

                // For resellers only, the session id is also added in plain text after the
                // encrypted block.
                tempURI += "&uniqueid_sessionid=" + sessionId.ToString();
            }
            else
            {
                tempURI +=
                    "pcid=" + LoginManager.Instance.ParentCompany_ID.ToString()
                    + "&cid=" + Common.AnonymousContact_ID.ToString()
                    + "&uid=" + LoginManager.Instance.User_ID.ToString()
                    + "&promotion_id=" + LoginManager.Instance.DefaultPromotion_ID.ToString()
                    + "&sessID=" + sessionId.ToString() + "&sentMailId=0";

                tempURI = "params=" + Common.Encrypt(tempURI);
            }

            string port = String.Empty;
            // The port is written into the link only when it differs from "80", e.g. "8080" gives
            // ":8080".
            if (Common.Port != "80") port = ":" + Common.Port;

            tempURI = "http://www.mailpreview.example" + port + "/mailHandler/detect.aspx?" + tempURI;

            return tempURI;
        }

        /// <summary>
        /// Expects text like "id=123_half": the part after the first '=' is split at '_', giving
        /// session 123 and type "half". Without a '_' the type stays "full". Text without '=' makes
        /// the index throw.
        /// </summary>
        public string BuildPreviewURI(string sessionID)
        {
            int sessionId = 0;
            string[] sessionIDSplit = sessionID.Split('=')[1].Split('_');
            // For manual resellers and resellers the session part can carry "#" extras, and only
            // the part before the first '#' is used, e.g. "123#4" gives 123.
            if (isManualReseller)
            {
                sessionId = Common.String2Int32(sessionIDSplit[0].Split('#')[0]);
            }
            else if (isReseller)
            {
                sessionId = Common.String2Int32(sessionIDSplit[0].Split('#')[0]);
            }
            else
            {
                sessionId = Common.String2Int32(sessionIDSplit[0]);
            }

            string type = "full";
            if (sessionIDSplit.Length > 1)
            {
                type = sessionIDSplit[1];
            }

            string tempURI = string.Empty;
            // The parameter set depends on the logged-in account type: only resellers that are not
            // manual resellers add Reseller_ID, and the other two branches build the same string.
            if (LoginManager.Instance.IsManualReseller)
            {
                tempURI +=
                    "pcid=" + LoginManager.Instance.ParentCompany_ID.ToString()
                    + "&cid=" + Common.AnonymousContact_ID.ToString()
                    + "&uid=" + LoginManager.Instance.User_ID.ToString()
                    + "&promotion_id=" + LoginManager.Instance.DefaultPromotion_ID.ToString()
                    + "&sessID=" + sessionId.ToString() + "&sentMailId=0";

                tempURI = "params=" + Common.Encrypt(tempURI);
            }
            else if (LoginManager.Instance.IsReseller)
            {
                tempURI +=
                    "pcid=" + LoginManager.Instance.ParentCompany_ID.ToString()
                    + "&cid=" + Common.AnonymousContact_ID.ToString()
                    + "&uid=" + LoginManager.Instance.User_ID.ToString()
                    + "&promotion_id=" + LoginManager.Instance.DefaultPromotion_ID.ToString()
                    + "&Reseller_ID=" + LoginManager.Instance.Reseller_ID.ToString()
                    + "&sessID=" + sessionId.ToString() + "&sentMailId=0";

                tempURI = "params=" + Common.Encrypt(tempURI);
            }
            else
            {
                tempURI +=
                    "pcid=" + LoginManager.Instance.ParentCompany_ID.ToString()
                    + "&cid=" + Common.AnonymousContact_ID.ToString()
                    + "&uid=" + LoginManager.Instance.User_ID.ToString()
                    + "&promotion_id=" + LoginManager.Instance.DefaultPromotion_ID.ToString()
                    + "&sessID=" + sessionId.ToString() + "&sentMailId=0";

                tempURI = "params=" + Common.Encrypt(tempURI);
            }

            // The session type is added in plain text after the encrypted parameters.
            tempURI += "&sessType=" + type;

            string port = String.Empty;
            if (Common.Port != "80") port = ":" + Common.Port;

            // The link uses the fixed preview host with the optional port and the
            // "/mailHandler/detect.aspx" path.
            tempURI = "http://www.mailpreview.example" + port + "/mailHandler/detect.aspx?" + tempURI;


            return tempURI;
        }
    }
}
