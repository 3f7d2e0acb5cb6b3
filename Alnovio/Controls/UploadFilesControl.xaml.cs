/*
 * Shows a list of files being uploaded to AWS storage and tracks each upload's progress. Once
 * every upload is done, the user can hand the uploaded links, with the chosen share options, to a
 * listener. UploadFile adds a view model to FilesItemsControl, starts an asynchronous upload and
 * keeps its cancel action in _cancelActions. The upload's result callback either records the
 * remote path or removes the entry. IsUploading, UpdateInsertButtonState and CheckOnEmpty keep the
 * insert button and the empty-list event in step with the list. List changes made from upload
 * callbacks go through CallUiAction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using Alnovio.DataStructures;
using Alnovio.Helpers;
using Alnovio.ViewModels;
using Shared.Extensions;
using Shared.Helpers;
using Shared.UITemplates.Controls;
using Button = System.Windows.Controls.Button;
using UserControl = System.Windows.Controls.UserControl;
using Shared.Dialogs;
using Shared.Constants;

namespace Alnovio.Controls
{
    public partial class UploadFilesControl : ControlBase
    {
        private AWSApi.AWSApiClient _awsClient;

        public event EventHandler OnFilesListEmpty;
        public event EventHandler<GenericEventArgs<UploadFilesData>> OnInsertLinksButtonClick;
        public event EventHandler OnAddMoreClick;

        /// <summary>
        /// Maps each file with an upload in progress to the action that cancels it. Entries leave
        /// when the upload reports a result, when the file is removed, or when Reset runs.
        /// </summary>
        private readonly Dictionary<UploadedFileViewModel, Action> _cancelActions = new Dictionary<UploadedFileViewModel, Action>();

        /// <summary>
        /// Starts collapsed, so the remember button appears only after the user changes the options
        /// away from a preset.
        /// </summary>
        private Visibility _rememberSettingsButtonVisibility = Visibility.Collapsed;
        public Visibility RememberSettingsButtonVisibility 
        { 
            get
            {
                return _rememberSettingsButtonVisibility;
            } 
            set 
            {
                _rememberSettingsButtonVisibility = value;
                NotifyPropertyChanged("RememberSettingsButtonVisibility");
            } 
        }

        public bool IsUploading 
        { 
            get 
            {
                var count = FilesItemsControl.Items.Count;
                // True while any listed file is below 100 percent, and also when the list is
                // empty. For example, with three files and two at 100, 2 != 3 gives true. The
                // insert button stays hidden in both cases.
                return FilesItemsControl.Items.OfType<UploadedFileViewModel>().Count(x => x.UploadPercent == 100) != count || count <= 0;
            } 
        }

        private string _loadingStatus = "";
        public string LoadingStatus 
        { 
            get 
            {
                return _loadingStatus;
            }
            set 
            {
                _loadingStatus = value;
                // A non-empty status hides the main view and shows the loading page with this
                // text. Setting the status back to empty swaps them again.
                LoadingPage.LoadingText = _loadingStatus;
                NotifyPropertyChanged("MainWindowVisibility", "LoadingPageVisibility");
            } 
        }

        public Visibility MainWindowVisibility
        {
            get { return string.IsNullOrEmpty(LoadingStatus) ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Visibility LoadingPageVisibility
        {
            get { return !string.IsNullOrEmpty(LoadingStatus) ? Visibility.Visible : Visibility.Collapsed; }
        }

        public UploadFilesControl()
        {
            InitializeComponent();
            DataContext = this;

            _awsClient = new AWSApi.AWSApiClient("example-dropfile-bucket", "us-east-1:YOUR-IDENTITY-POOL-ID");
            // Saved security settings are loaded before the change handlers below are attached, so
            // this load does not show the remember button.
            FileShareOptions.LoadShareSettings(Settings.Instance.ShareSecuritySettings);

            // Any change makes the remember button visible unless IsPresetSelected reports a
            // preset; picking a preset hides it again.
            FileShareOptions.OptionsChanged += (s, e) => RememberSettingsButtonVisibility = FileShareOptions.IsPresetSelected ? Visibility.Collapsed : Visibility.Visible;
            FileShareOptions.PresetSelected += (s, e) => RememberSettingsButtonVisibility = Visibility.Collapsed;
        }

        private void RemoveFileButtonClick(object sender, RoutedEventArgs e)
        {
            DoWithViewModel<UploadedFileViewModel>(sender, (uploadFileModel) =>
            {
                // If a cancel action is still recorded, the running upload is stopped through it
                // and the entry is dropped before the file leaves the list.
                if(_cancelActions.ContainsKey(uploadFileModel))
                {
                    _cancelActions[uploadFileModel].Invoke();
                    _cancelActions.Remove(uploadFileModel);
                }

                FilesItemsControl.Items.Remove(uploadFileModel);
                UpdateInsertButtonState();
                CheckOnEmpty();
            });
        }

        public void UploadFile(UploadedFileViewModel uploadFileModel, bool deleteAfterUpload = false)
        {
            // Files are matched by name only. On a match the user must confirm; any result other
            // than true, including closing the dialog, leaves the file out of the list and does
            // not upload it.
            if (FilesItemsControl.Items.OfType<UploadedFileViewModel>().Any(x => x.FileName == uploadFileModel.FileName))
            {
                var dialog = new ConfirmationDialog((string)null, "You’re trying to upload a file with the same name as another you’ve already uploaded.");
                dialog.ShowDialog();

                if (dialog.DialogResult != true)
                    return;
            }

            FilesItemsControl.Items.Add(uploadFileModel);
            // Adding an unfinished file makes IsUploading true, which hides the insert button
            // until every upload reaches 100 percent.
            UpdateInsertButtonState();

            // This callback can be raised off the UI thread, so list, cancel action and button
            // changes are marshalled through CallUiAction. The setting of AWSPath is not marshalled.
            Action<bool, string> resultAction = (resultSuccess, fileURL) => 
            {
                CallUiAction(() =>
                {
                    if (_cancelActions.ContainsKey(uploadFileModel))
                    {
                        _cancelActions.Remove(uploadFileModel);
                    }
                });

                if (resultSuccess)
                {
                    uploadFileModel.AWSPath = fileURL;
                    // Passing afterUpload makes the view scroll to the end once the last upload
                    // finishes and the button reappears.
                    UpdateInsertButtonState(true);
                }
                else
                {
                    CallUiAction(() =>
                    {
                        // A failed file leaves the list, so if it was the only one, CheckOnEmpty
                        // raises OnFilesListEmpty.
                        FilesItemsControl.Items.Remove(uploadFileModel);
                        SimpleDialog.ShowInfo("Failed to upload file \"{0}\"".Apply(uploadFileModel.FileName), true, 300, 300);
                        UpdateInsertButtonState();
                        CheckOnEmpty();
                    });
                }

                // The local file is deleted whether the upload succeeded or failed, and a failed
                // delete is ignored.
                if (deleteAfterUpload && File.Exists(uploadFileModel.FilePath))
                {
                    try
                    {
                        File.Delete(uploadFileModel.FilePath);
                    }
                    catch { }
                }

            };

            // Converts bytes to a whole percent with integer division. For example, 512 of 2048
            // bytes gives 100 * 512 / 2048 = 25. Multiplying before dividing keeps the fraction;
            // dividing first would give 0 until the very end.
            Action<long, long> progressAction = (transferred, total) => uploadFileModel.UploadPercent = (Int32)( 100 * transferred / total);

            Action cancelAction = null;
            // The cancel action comes back through an out parameter, so it is stored only after
            // the call returns. resultAction runs on the upload's thread and queues its removal
            // on the UI thread, so the removal comes after this entry is stored.
            _awsClient.UploadFileAsync(uploadFileModel.FilePath, resultAction, out cancelAction, uploadFileModel.FileName, progressAction, (ex) => Settings.WriteExceptionLogFile(ex));
            _cancelActions.AddUpdateValue(uploadFileModel, cancelAction);
        }

        public void UploadFiles(IEnumerable<UploadedFileViewModel> fileModels, bool deleteAfterUpload = false)
        {
            // A null sequence is ignored. Each file goes through UploadFile, so each duplicate
            // name prompts separately.
            if (fileModels != null)
                foreach (var file in fileModels)
                    UploadFile(file, deleteAfterUpload);
        }

        public override void Reset()
        {
            CallUiAction(() =>
            {
                FilesItemsControl.Items.Clear();
                _cancelActions.Clear();
            });

        }

        private void UpdateInsertButtonState(bool afterUpload = false)
        {
            CallUiAction(() =>
            {
                InsertLinksButton.Visibility = IsUploading ? Visibility.Hidden : Visibility.Visible;
                
                if (afterUpload && InsertLinksButton.Visibility == Visibility.Visible)
                    FilesScrollViewer.ScrollToEnd();

                // The share options are refreshed from the current file list on every state
                // update.
                FileShareOptions.UpdateOptions(FilesItemsControl.Items.OfType<UploadedFileViewModel>());
            });
        }

        private void InsertLinksButtonClick(object sender, RoutedEventArgs e)
        {
            InsertLinks();
        }

        private void InsertLinks(Action successfullCallback = null, bool insertToTheEnd = false)
        {
            // With no subscriber, nothing is built or sent, and successfullCallback is not called.
            if (OnInsertLinksButtonClick != null)
            {
                var shareOptions = FileShareOptions.GetShareOptions();
                // ToList hands over a new list, so later changes to the control's items do not
                // change it; the view models themselves are shared.
                shareOptions.Files = FilesItemsControl.Items.OfType<UploadedFileViewModel>().ToList();
                shareOptions.SuccessCallback = successfullCallback;
                shareOptions.InsertToMailEnd = insertToTheEnd;
                OnInsertLinksButtonClick(this, new GenericEventArgs<UploadFilesData>(shareOptions));
            }
        }

        private void AddMoreClick(object sender, RoutedEventArgs e)
        {
            if (OnAddMoreClick != null)
            {
                OnAddMoreClick(this, EventArgs.Empty);
            }
        }

        public FileShareSecuritySettings GetSecuritySettings()
        {
            return FileShareOptions.GetSecuritySettings();
        }

        public void CheckBeforeClose(Action successfullCallback = null)
        {
            CallUiAction(() =>
            {
                // Closing is blocked while a file is unfinished or while the list is empty, since
                // IsUploading is true in both cases; the callback is not called then.
                if (IsUploading)
                {
                    SimpleDialog.ShowInfo("Not all files are uploaded", true, 300, 300);
                    return;
                }

                // With NeverAsk stored, links are inserted at the end of the mail at once, without
                // a prompt.
                if (Settings.Instance.InsertLinksIntoEmail == EnumInsertLinksIntoEmail.NeverAsk)
                {
                    InsertLinks(successfullCallback, true);
                    return;
                }

                var dlg = new ConfirmationDialog(new InsertBeforeSendMessage(FileShareOptions.GetSecuritySettings()),
                                                 yesString: "Insert & send",
                                                 noString: "Go back",
                                                 checkBoxText: "Skip this confirmation in future",
                                                maxWidth: 400);
                dlg.ShowDialog();
                // Only a true result inserts. "Go back" or closing the dialog changes nothing. The
                // check box takes effect only with a true result; after that, later calls skip the
                // prompt through the NeverAsk branch.
                if (dlg.DialogResult == true)
                {
                    if (dlg.CheckBoxChecked == true)
                    {
                        Settings.Instance.InsertLinksIntoEmail = EnumInsertLinksIntoEmail.NeverAsk;
                    }

                    InsertLinks(successfullCallback, true);
                }
            });
        }

        private void RememberSettingsClick(object sender, RoutedEventArgs e)
        {
            // Stores the current security choices, which the constructor loads the next time the
            // control is created. The button stays hidden until the options change again.
            Settings.Instance.ShareSecuritySettings = FileShareOptions.GetSecuritySettings();
            RememberSettingsButtonVisibility = Visibility.Collapsed;
            SimpleDialog.ShowInfo("Settings Saved", false, 300, 200);
        }
        
        private void CheckOnEmpty()
        {
            if (FilesItemsControl.Items.Count == 0 && OnFilesListEmpty != null)
                OnFilesListEmpty(this, EventArgs.Empty);
        }
    }
}
