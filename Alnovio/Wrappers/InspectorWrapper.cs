/*
 * Wraps one Outlook mail being composed, either in its own window or as a reply inside the main
 * window, and lets the add-in act on that mail. When the user attaches a local file, the handler
 * can stop the attachment and upload the file in its place, asking for a login first if needed.
 * Share links are inserted into the Word editor of the mail, either at the cursor or at the end of
 * the letter, and the share's guid is recorded on the mail. The static helpers find the wrapper
 * for a given window through the add-in's wrapper dictionary, where a null window means the inline
 * reply.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using Alnovio.DataStructures;
using Alnovio.Extensions;
using Alnovio.ViewModels;
using NortaVex.ApiObjects;
using Microsoft.Office.Interop.Outlook;
using Shared.Constants;
using Shared.Extensions;
using ContactItem = Microsoft.Office.Interop.Outlook.ContactItem;
using Exception = System.Exception;
using Attachment = Microsoft.Office.Interop.Outlook.Attachment;
using MailItem = Microsoft.Office.Interop.Outlook.MailItem;
using WdCollapseDirection = Alnovio.Wrappers.WdCollapseDirection;
using WdGoToItem = Alnovio.Wrappers.WdGoToItem;
using WdUnits = Alnovio.Wrappers.WdUnits;

namespace Alnovio.Wrappers
{
    public class InspectorWrapper
    {
        /// <summary>
        /// Exactly one of _inspector and _explorer is set, depending on the constructor used; the
        /// other stays null, and later code uses that to tell the two cases apart.
        /// </summary>
        private Inspector _inspector;
        private MailItem _mailItem;
        private Explorer _explorer;

        /// <summary>
        /// Wraps the mail of an Outlook mail window; the wrapper is dropped and its pane hidden
        /// when the window closes.
        /// </summary>
        public InspectorWrapper(Inspector inspector)
        {
            _inspector = inspector;
            // The cast throws if the window holds anything other than a MailItem.
            _mailItem = (MailItem)inspector.CurrentItem;
            _mailItem.BeforeAttachmentAdd += _mailItem_BeforeAttachmentAdd;
            // Only windowed mails get a Close hook; an inline reply is unhooked through
            // InlineResponseClose instead.
            _inspector.Close += _inspector_Close;
        }

        /// <summary>
        /// Wraps a reply written inside the main window.
        /// </summary>
        public InspectorWrapper(Explorer explorer, MailItem inlineResponse)
        {
            _explorer = explorer;
            _mailItem = inlineResponse;
            _mailItem.BeforeAttachmentAdd += _mailItem_BeforeAttachmentAdd;
        }

        internal MailItem MailItem
        {
            get { return _mailItem; }
        }

        private void _inspector_Close()
        {
            // Both handlers are removed, so that events raised after closing no longer reach this
            // wrapper.
            _mailItem.BeforeAttachmentAdd -= _mailItem_BeforeAttachmentAdd;
            _inspector.Close -= _inspector_Close;
            // Removing the wrapper from the add-in's dictionary means lookups for this window find
            // nothing from now on.
            Globals.ThisAddIn.InspectorWrappers.Remove(_inspector);
            Helpers.PanelHelper.HidePanel(_inspector);
        }

        /// <summary>
        /// Unhooks the wrapper of an inline response from its mail when the response closes.
        /// </summary>
        internal void InlineResponseClose()
        {
            // An inline reply has no Close event of its own and no dictionary entry, so only the
            // attachment handler is removed here.
            _mailItem.BeforeAttachmentAdd -= _mailItem_BeforeAttachmentAdd;
        }

        private object PanelWindow
        {
            // The window object passed to the panel helpers: the main window for an inline reply,
            // otherwise the mail window.
            get { return _explorer == null ? ((object) _inspector) : _explorer; }
        }

        private void _mailItem_BeforeAttachmentAdd(Attachment attachment, ref bool cancel)
        {
            // Files are intercepted only with the NoAsk setting; with other settings the handler
            // does nothing and Outlook attaches the file as usual.
            if (Helpers.Settings.Instance.UseAlnovioForLocalFiles == EnumUseAlnovioForLocalFiles.NoAsk)
            {
                var fileName = attachment.FileName;
                var filePath = Helpers.FileUtilities.GetTempFileName();
                // The file is copied to a temp path on this thread, while the attachment can still
                // be read; the upload works from that copy.
                attachment.SaveAsFile(filePath);
                // Run through DoSafe, so a COM error on this thread is logged and shown rather
                // than ending Outlook.
                var backgroundThread = new Thread(() => Helpers.Settings.DoSafe(() =>
                                                      {
                                                          // A user who is not logged in gets the login panel
                                                          // on the UI thread, and the upload runs as its
                                                          // continuation.
                                                          if (Helpers.Settings.Instance.IsUserLoggedIn())
                                                              UploadAttachment(fileName, filePath);
                                                          else
                                                              Globals.ThisAddIn.CallUiAction(
                                                                  () => Helpers.PanelHelper.ShowLogin(PanelWindow,
                                                                       () => this.UploadAttachment(fileName, filePath)),
                                                                  true);
                                                          // The attachment object is deleted and its COM
                                                          // reference released once the upload has been
                                                          // started or deferred.
                                                          attachment.Delete();
                                                          Helpers.MarshalHelper.FinalReleaseComObject(ref attachment);
                                                      }));

                // Setting cancel before the handler returns keeps Outlook from adding the file to
                // the mail.
                cancel = true;
                backgroundThread.Start();
            }
        }

        private void UploadAttachment(string fileName, string filePath)
        {
            // The upload is queued on the UI thread, since the add-in's panels and view models are
            // used there.
            Globals.ThisAddIn.CallUiAction(
                () => Helpers.AlnovioActionsHelper.UploadFilesAction(
                          new UploadedFileViewModel(filePath, fileName),
                          PanelWindow, true), true);
        }

        public void AddLinkToEmail(ShareInfo sharedFile, bool insertToMailEnd)
        {
            var fileName = Path.GetFileName(sharedFile.DocumentPath);
            var fileURL = sharedFile.LinkMessage;

            // A null inspector means this wraps an inline reply, whose editor is taken from the
            // main window.
            if (_inspector != null)
            {
                if (_inspector.EditorType == OlEditorType.olEditorWord)
                {
                    AddLinkToEmail(_inspector.WordEditor, fileName, fileURL, insertToMailEnd);
                }
                else if (_inspector.EditorType == OlEditorType.olEditorHTML)
                {
                    var htmlEditor = _inspector.HTMLEditor;
                }
                else if (_inspector.EditorType == OlEditorType.olEditorRTF)
                {

                }
                else
                {
                    if (_inspector.EditorType == OlEditorType.olEditorText)
                    {
                        
                    }
                }
            }
            else
            {
                AddLinkToEmail(_explorer.ActiveInlineResponseWordEditor, fileName, fileURL, insertToMailEnd);
            }

            // The share guid is recorded on the mail on every path, even when no link text was
            // inserted.
            _mailItem.AddShareGuid(sharedFile.ShareGuid);
        }

        private void AddLinkToEmail(dynamic editor, string fileName, string fileURL, bool insertToMailEnd)
        {
            // An empty link message inserts nothing.
            if (string.IsNullOrEmpty(fileURL)) return;

            if (insertToMailEnd)
            {
                InsertAtTheEndOfLetter(editor, fileName, fileURL);
            }
            else
            {
                InsertAtCurrentPosition(editor, fileName, fileURL);
            }
        }

        private void InsertAtCurrentPosition(dynamic editor, string fileName, string fileURL)
        {
            //we should have text in any case to complete the hyperlink
            var selection = editor.Application.Selection.Range;
            // Word's InsertAfter widens the range to cover the new text, so the hyperlink spans
            // the file name.
            selection.InsertAfter(fileName);
            var hyperlink = editor.Hyperlinks.Add(selection, fileURL);
            // A failure while adding the paragraph break or moving the cursor is ignored, leaving
            // the inserted link in place.
            try
            {
                hyperlink.Range.InsertParagraphAfter();
                editor.Application.Selection.GoToNext(WdGoToItem.wdGoToLine);
            }
            catch (Exception)
            {

            }
        }

        private string FillAttachmentTemplate(string fileName, string fileURL)
        {
            // Builds an HTML snippet whose header holds four ten-digit character offsets, filled
            // in from where the tags fall in the filled template.
            var template = Properties.Resources.attachment_template;
            var attachment = template.Apply(fileName, fileURL);
            var headerValues = new List<Tuple<string, string, bool>>();
            headerValues.Add(Tuple.Create("StartHTML:", "<html>", false));
            headerValues.Add(Tuple.Create("EndHTML:", "</html>", true));
            headerValues.Add(Tuple.Create("StartFragment:", "<!--StartFragment-->", true));
            headerValues.Add(Tuple.Create("EndFragment:", "<!--EndFragment-->", false));

            foreach (var headerValue in headerValues)
            {
                var tagPos = attachment.IndexOf(headerValue.Item2);
                // For EndHTML and StartFragment the offset points just past the tag, otherwise at
                // its start. If "</html>" begins at index 500, EndHTML gets 507 and is written as
                // "0000000507".
                if (headerValue.Item3)
                {
                    tagPos += headerValue.Item2.Length;
                }

                var toReplace = "${{firstPart}}{0}${{secondPart}}".Apply(tagPos.ToString("D10"));
                // The regex keeps everything up to the label, replaces any digits after it with
                // the padded offset, and keeps the rest of the line.
                attachment = Regex.Replace(attachment, "(?<firstPart>.*{0})\\d*(?<secondPart>.*)"
                                                           .Apply(headerValue.Item1), toReplace);
            }

            return attachment;
        }

        private void InsertAtTheEndOfLetter(dynamic editor, string fileName, string fileURL)
        {
            var documentName = editor.Application.ActiveDocument.FullName;

            // In replies and forwards the link goes above the quoted "From:" header rather than
            // after the quoted text.
            if (documentName.StartsWith("RE:") || documentName.StartsWith("FW:"))
            {
                var content = editor.Application.ActiveDocument.Content;
                // A successful Find narrows content to the matched "From:", so the next line
                // selects that match.
                if (content.Find.Execute("From:"))
                {
                    editor.Application.ActiveDocument.Range(content.Start, content.End).Select();
                    editor.Application.Selection.Collapse(WdCollapseDirection.wdCollapseStart);
                    editor.Application.Selection.GoToPrevious(WdGoToItem.wdGoToLine);
                    editor.Application.Selection.MoveEnd(WdUnits.wdParagraph, 1);
                    // If the extended selection is not empty, its last character, the paragraph
                    // mark, is dropped, so that collapsing to the end stays inside that paragraph.
                    if (editor.Application.Selection.Start < editor.Application.Selection.End)
                    {
                        editor.Application.ActiveDocument.Range(editor.Application.Selection.Start,
                                                                editor.Application.Selection.End - 1).Select();
                    }

                    editor.Application.Selection.Collapse(WdCollapseDirection.wdCollapseEnd);
                    editor.Application.Selection.Range.InsertParagraphAfter();
                    editor.Application.Selection.GoToNext(WdGoToItem.wdGoToLine);
                }
            }
            else
            {
                // Otherwise a new paragraph is added after the last character, and the new last
                // character is selected as the insertion point.
                editor.Characters.Last.Select();
                editor.Application.Selection.Range.InsertParagraphAfter();
                editor.Characters.Last.Select();
            }

            // If no "From:" is found in a reply, the link goes at the current selection.
            var range = editor.Application.Selection.Range;
            range.InsertAfter(fileName);
            editor.Hyperlinks.Add(range, fileURL);
        }

        private static InspectorWrapper GetInspectorWrapper(Inspector inspector)
        {
            // A null inspector selects the inline reply's wrapper; callers treat a null result as
            // no wrapper.
            return inspector == null
                       ? Globals.ThisAddIn.InlineInspectorWrapper
                       : Globals.ThisAddIn.InspectorWrappers.SafeGetValue(inspector);
        }

        private List<RecipientData> GetRecipients()
        {
            List<RecipientData> recipients = new List<RecipientData>();
            if (_mailItem != null)
            {
                try
                {
                    // Saving is attempted before the recipients are read, and a failure is
                    // ignored, so they are still read.
                    _mailItem.Save();
                }
                catch {}

                foreach (Recipient recipient in _mailItem.Recipients)
                {
                    if (recipient != null)
                    {
                        // When a recipient has no address, its display name is used in its place.
                        recipients.Add(new RecipientData
                                           {Email = recipient.Address ?? recipient.Name});
                    }
                }
            }
            return recipients ?? new List<RecipientData>();
        }

        public static List<RecipientData> GetAllRecipients(Inspector inspector)
        {
            var inspectorWrapper = InspectorWrapper.GetInspectorWrapper(inspector);
            // With no wrapper for the window, the result is an empty list.
            return inspectorWrapper == null ? new List<RecipientData>() : inspectorWrapper.GetRecipients();
        }

        public static void AddLinkToEmail(Inspector inspector, ShareInfo sharedFile, bool insertToMailEnd)
        {
            var inspectorWrapper = InspectorWrapper.GetInspectorWrapper(inspector);
            // With no wrapper for the window, no link is inserted and no guid is recorded.
            if (inspectorWrapper != null)
            {
                inspectorWrapper.AddLinkToEmail(sharedFile, insertToMailEnd);
            }
        }
    }
}
