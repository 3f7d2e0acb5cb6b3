using Microsoft.Office.Interop.Outlook;

namespace Alnovio.Helpers
{
    /// <summary>
    /// The running Outlook, as handed to the add-in at start-up.
    /// </summary>
    public static class OutlookInfo
    {
        private const string SupportEmail = "support@alnovio.com";

        public static Application Application
        {
            get { return Globals.ThisAddIn.Application; }
        }

        /// <summary>
        /// Each Outlook profile keeps its own settings folder under this name.
        /// </summary>
        public static string CurrentProfileFolderName
        {
            get { return Application.Session.CurrentProfileName; }
        }

        /// <summary>
        /// Opens a new mail to support for the user to write and send.
        /// </summary>
        public static void CreateSupportMailItem()
        {
            var mailItem = (MailItem)Application.CreateItem(OlItemType.olMailItem);
            mailItem.To = SupportEmail;
            mailItem.Display();
        }
    }
}
