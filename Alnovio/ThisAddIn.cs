using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Alnovio.Controls;
using Alnovio.DataStructures;
using Alnovio.Extensions;
using Alnovio.Helpers;
using Alnovio.Ribbons;
using Alnovio.Wrappers;
using Microsoft.Office.Interop.Outlook;

namespace Alnovio
{
    public sealed partial class ThisAddIn
    {
        private Thread _uiThread;
        private SynchronizationContext _uiContext;
        private Inspectors _inspectors;

        /// <summary>
        /// Outlook's main window; its task pane shows the statistics and settings pages.
        /// </summary>
        internal Explorer Explorer;

        /// <summary>
        /// One wrapper for each open mail window, and one for the reply written in the main window.
        /// </summary>
        internal Dictionary<Inspector, InspectorWrapper> InspectorWrappers = new Dictionary<Inspector, InspectorWrapper>();
        internal InspectorWrapper InlineInspectorWrapper;

        /// <summary>
        /// Raised when the selection in the main window changes.
        /// </summary>
        public event EventHandler SelectedItemChanged;

        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            _uiThread = Thread.CurrentThread;
            _uiContext = SynchronizationContext.Current ?? new WindowsFormsSynchronizationContext();

            Explorer = Application.ActiveExplorer();
            Explorer.SelectionChange += Explorer_SelectionChange;
            Explorer.InlineResponse += Explorer_InlineResponse;
            Explorer.InlineResponseClose += Explorer_InlineResponseClose;
            _inspectors = Application.Inspectors;
            _inspectors.NewInspector += Inspectors_NewInspector;
            Application.ItemSend += Application_ItemSend;

            Settings.SetCurrentProfileFolderName(OutlookInfo.CurrentProfileFolderName);
            FileUtilities.CleanTempFolder();
            AlnovioActionsHelper.DoGlobalValidation(Explorer);
        }

        protected override object CreateRibbonExtensibilityObject()
        {
            return new RibbonButtons();
        }

        /// <summary>
        /// Runs the action on Outlook's UI thread: at once when already there, otherwise queued, or
        /// waited for when wait is true.
        /// </summary>
        public void CallUiAction(Action action, bool wait = false)
        {
            if (Thread.CurrentThread == _uiThread)
                action();
            else if (wait)
                _uiContext.Send(state => action(), null);
            else
                _uiContext.Post(state => action(), null);
        }

        /// <summary>
        /// Whether the mail selected in the main window lies in the Sent folder, and the shares it
        /// carries.
        /// </summary>
        public MailItemInfo GetSelectedItemInfo()
        {
            var info = new MailItemInfo();
            var selection = Explorer.Selection;
            var mailItem = selection.Count > 0 ? selection[1] as MailItem : null;

            if (mailItem != null)
            {
                var folder = mailItem.Parent as MAPIFolder;
                var sentFolder = Application.Session.GetDefaultFolder(OlDefaultFolders.olFolderSentMail);
                info.IsSentFolder = folder != null && sentFolder != null && folder.EntryID == sentFolder.EntryID;
                info.ShareGuids = mailItem.GetShareGuids();
            }

            return info;
        }

        private void Explorer_SelectionChange()
        {
            if (SelectedItemChanged != null)
                SelectedItemChanged(this, EventArgs.Empty);
        }

        private void Explorer_InlineResponse(object item)
        {
            var mailItem = item as MailItem;
            InlineInspectorWrapper = mailItem == null ? null : new InspectorWrapper(Explorer, mailItem);
        }

        private void Explorer_InlineResponseClose()
        {
            if (InlineInspectorWrapper != null)
                InlineInspectorWrapper.InlineResponseClose();
            InlineInspectorWrapper = null;
        }

        private void Inspectors_NewInspector(Inspector inspector)
        {
            if (inspector.CurrentItem is MailItem)
            {
                InspectorWrappers[inspector] = new InspectorWrapper(inspector);
            }
        }

        /// <summary>
        /// A mail whose pane still holds uploaded files is held back: the links go in first, after
        /// the user's confirmation, and the mail is sent again once they are in.
        /// </summary>
        private void Application_ItemSend(object item, ref bool cancel)
        {
            var mailItem = item as MailItem;
            if (mailItem == null) return;

            var inspector = InspectorWrappers.FirstOrDefault(x => x.Value.MailItem == mailItem).Key;
            var uploadControl = PanelHelper.GetVisiblePanelControl<UploadFilesControl>((object)inspector ?? Explorer);

            if (uploadControl != null && uploadControl.FilesItemsControl.Items.Count > 0)
            {
                cancel = true;
                uploadControl.CheckBeforeClose(() => CallUiAction(() => mailItem.Send()));
            }
        }

        #region VSTO generated code

        private void InternalStartup()
        {
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
        }

        #endregion
    }
}
