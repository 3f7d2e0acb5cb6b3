/*
 * Drives ThisAddIn and InspectorWrapper with proxy fakes instead of a running Outlook. Each test
 * gets one PropertyAccessor fake whose GetProperty and SetProperty read and write its Values, and
 * Mail attaches it to a mail fake. What the add-in stores on a mail can therefore be read back by
 * property name. Private fields and handlers of ThisAddIn are reached by reflection.
 */
using System;
using System.Linq;
using System.Reflection;
using Alnovio.DataStructures;
using Alnovio.Wrappers;
using NortaVex.ApiObjects;
using Xunit;

namespace Alnovio.Tests
{
    public class ThisAddInTests
    {
        /// <summary>
        /// The property name under which the assertions expect the add-in to keep the mail's share
        /// ids as a JSON array.
        /// </summary>
        private const string SharesProperty = "http://schemas.microsoft.com/mapi/string/{00020386-0000-0000-C000-000000000046}/X-Alnovio-Shared-Files";

        private readonly Fake _properties = Fake.Of("PropertyAccessor");

        private Fake Mail(object parent = null)
        {
            // GetProperty throws KeyNotFoundException for a name that was never set.
            _properties.On("GetProperty", args => _properties.Values[(string)args[0]]).On("SetProperty", args => _properties.Values[(string)args[0]] = args[1]);
            return Fake.Of("MailItem", "Parent", parent, "PropertyAccessor", _properties);
        }

        [Fact]
        public void SelectedMailInfoTellsTheSentFolderAndItsShares()
        {
            var sentFolder = Fake.Of("MAPIFolder", "EntryID", "sent");
            // GetDefaultFolder returns the sent folder fake only for argument 5 and null for
            // anything else.
            var session = Fake.Of("NameSpace").On("GetDefaultFolder", args => (int)args[0] == 5 ? sentFolder.Object : null);
            var mail = Mail(sentFolder);
            _properties.Values[SharesProperty] = "[\"share-1\"]";
            var explorer = Fake.Of("Explorer", "Selection", Fake.Of("Selection", "Count", 1).On("get_Item", args => (int)args[0] == 1 ? mail.Object : null));
            var addIn = new ThisAddIn(null, null);
            // The add-in is built with null arguments, and its private Application and Explorer
            // fields are filled by reflection.
            typeof(ThisAddIn).GetField("Application", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(addIn, Fake.Of("Application", "Session", session).Object);
            typeof(ThisAddIn).GetField("Explorer", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(addIn, explorer.Object);

            MailItemInfo info = addIn.GetSelectedItemInfo();
            Assert.True(info.IsSentFolder);
            Assert.Equal(new[] { "share-1" }, info.ShareGuids);

            // Parent is set to a raw proxy because Of's unwrapping of Fake values does not apply
            // to later writes; a folder with a different EntryID must not count as the sent
            // folder.
            mail.Values["Parent"] = Fake.Of("MAPIFolder", "EntryID", "inbox").Object;
            Assert.False(addIn.GetSelectedItemInfo().IsSentFolder);
        }

        [Fact]
        public void InlineReplysWrapperIsUnhookedFromItsMailWhenTheReplyCloses()
        {
            var mail = Mail();
            var addIn = new ThisAddIn(null, null);
            // Invoked through reflection because the handler is private; afterwards the mail must
            // hold a BeforeAttachmentAdd handler.
            typeof(ThisAddIn).GetMethod("Explorer_InlineResponse", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(addIn, new[] { mail.Object });
            Assert.NotNull(mail.Events["BeforeAttachmentAdd"]);

            typeof(ThisAddIn).GetMethod("Explorer_InlineResponseClose", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(addIn, null);
            // Delegate.Remove leaves null once the last handler is removed, which is what this
            // checks.
            Assert.Null(mail.Events["BeforeAttachmentAdd"]);
        }

        [Fact]
        public void ShareLinkGoesToTheEndOfANewMailAndItsIdOnTheMail()
        {
            var mail = Mail();
            var document = new FakeWordDocument { FullName = "Untitled Message", Text = "Hello" };
            // The editor type is made with Enum.ToObject because the enum exists only in the
            // add-in's assembly; the Word document object is stored as is because it is not a
            // Fake.
            var inspector = Fake.Of("Inspector", "CurrentItem", mail, "WordEditor", document, "EditorType", Enum.ToObject(Fake.OutlookType("OlEditorType"), 4));
            // The constructor's parameter is an Outlook interface this assembly cannot name, so it
            // is called through Activator.
            var wrapper = (InspectorWrapper)Activator.CreateInstance(typeof(InspectorWrapper), inspector.Object);
            Assert.True(mail.Events.ContainsKey("BeforeAttachmentAdd"));
            Assert.True(inspector.Events.ContainsKey("Close"));

            wrapper.AddLinkToEmail(new ShareInfo { ShareGuid = "share-1", DocumentPath = "docs/report.pdf", LinkMessage = "http://127.0.0.1/s/share-1" }, true);

            // Expects a paragraph mark after the existing text, then only the file name from
            // DocumentPath, linked to LinkMessage.
            Assert.Equal("Hello\rreport.pdf", document.Text);
            Assert.Equal(Tuple.Create("report.pdf", "http://127.0.0.1/s/share-1"), document.Links.Single());
            Assert.Equal("[\"share-1\"]", _properties.Values[SharesProperty]);
        }
    }
}
