/*
 * Shows the user's shared-file records in a paged, searchable list, with a settings panel and a
 * statistics panel for a single share. Pages are requested by raising OnNextPage and arrive
 * through ProcessResponse, which stores the response and passes its shares to AddShares. AddShares
 * fills both the raw _shareRecords list and the bound SharedFilesRecords collection. The panel
 * visibilities are computed from _previousResponse, the two current models and the record count,
 * and UpdatePanels re-notifies them together. Filtering runs on search typing (debounced), on a
 * filter combo change and on a mail selection change, and it only sets each row's IsFiltered flag.
 * Server actions go through AlnovioActionsHelper, and their callbacks return to the UI thread
 * through CallUiAction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Timers;
using NortaVex.ApiObjects;
using Alnovio.DataStructures;
using Alnovio.Helpers;
using Alnovio.ViewModels;
using Shared.Constants;
using Shared.Extensions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Shared.UITemplates.Controls;
using Microsoft.Office.Tools;

namespace Alnovio.Controls
{
    /// <summary>
    /// Interaction logic for TrackingStatisticsPage.xaml
    /// </summary>
    public partial class TrackingStatisticsPage
    {
        #region Properties

        /// <summary>
        /// Last page received. Null means no page has arrived since construction or Refresh, and an
        /// empty LastShareGuid means no further pages remain.
        /// </summary>
        private ShareRecordsResponse _previousResponse = null;

        /// <summary>
        /// Share whose settings panel is open; null closes the panel.
        /// </summary>
        public SharedFileRecordViewModel CurrentSettingsModel { get; set; }
        /// <summary>
        /// Share whose statistics panel is open; null closes it. While either model is set, the
        /// record list panel is hidden.
        /// </summary>
        private SharedFileRecordViewModel CurrentStatisticsModel { get; set; }

        /// <summary>
        /// Raw share data in arrival order. It is not reordered when a share is inserted at the top
        /// of SharedFilesRecords, and UpdateShareOptionsButtonClick searches it to update cached
        /// options.
        /// </summary>
        private List<ShareInfo> _shareRecords;

        public Visibility LoadingIndicatorVisibility
        {
            get
            {
                // OnIsEnabledChanged re-notifies this property, because it derives only from
                // IsEnabled.
                return IsEnabled ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public Visibility LoadMoreVisibility
        {
            get
            {
                // Load more is offered only when no search is active, the page is enabled and the
                // last response carries a non-empty LastShareGuid.
                return (IsInFilteringMode == false && IsEnabled) && !string.IsNullOrEmpty(_previousResponse.SafeGet(x => x.LastShareGuid)) ?
                    Visibility.Visible : Visibility.Collapsed;
            }
        }

        private bool IsAllFilesLoaded
        {
            get
            {
                // True only after at least one response whose LastShareGuid is null or empty.
                // Before the first response it is false, so scrolling may still request a page.
                return (_previousResponse != null) && string.IsNullOrEmpty(_previousResponse.LastShareGuid);
            }
        }

        public Visibility NoRecordsVisibility
        {
            get
            {
                return VisibilityForPanel("NoRecords");
            }
        }

        public Visibility RecordsStatsVisibility
        {
            get
            {
                return VisibilityForPanel("RecordsStats");
            }
        }

        public Visibility ShareRecordSettingsVisibility
        {
            get
            {
                return VisibilityForPanel("ShareRecordSettings");
            }
        }


        public Visibility ShareRecordStatisticsVisibility
        {
            get
            {
                return VisibilityForPanel("ShareRecordStatistics");
            }
        }

        public Visibility LoadingPageVisibility
        {
            get
            {
                return VisibilityForPanel("LoadingPage");
            }
        }
        #endregion

        public ObservableCollection<SharedFileRecordViewModel> SharedFilesRecords { get; set; }

        /// <summary>
        /// Maps a panel name to its visibility from the current state; an unknown name gives
        /// Hidden. Example: after a response with no shares and no panel open, NoRecords is
        /// Visible, RecordsStats is Collapsed because the count is 0, and LoadingPage is Collapsed
        /// because a response exists.
        /// </summary>
        private Visibility VisibilityForPanel(string panelName)
        {
            Func<bool, Visibility> toVisibility = (bool condition) => { return condition ? Visibility.Visible : Visibility.Collapsed; };

            switch (panelName)
            {
                case "LoadingPage":
                    return toVisibility(_previousResponse == null);
                case "ShareRecordSettings":
                    return toVisibility(CurrentSettingsModel != null);
                case "ShareRecordStatistics":
                    return toVisibility(CurrentStatisticsModel != null);
                case "RecordsStats":
                    return toVisibility(CurrentSettingsModel == null && CurrentStatisticsModel == null && _shareRecords.Count > 0);
                case "NoRecords":
                    return toVisibility(_previousResponse != null && _shareRecords.Count == 0);
            }

            return Visibility.Hidden;
        }

        public int ViewsColumnWidth { get; set; }

        #region Filter Properties

        private bool _isSentFolderActive = false;
        public bool IsSentFolderActive
        {
            get
            {
                return _isSentFolderActive;
            }
            set
            {
                var previous = _isSentFolderActive;
                _isSentFolderActive = value;

                if (_isSentFolderActive != previous)
                    NotifyPropertyChanged("FilterModeVisibility");

                //Refresh the combo if we are forcing the FilterMode to change
                var filterMode = FilterModeCombo.GetSelectedEnumItem<EnumFilterMode>();
                var targetedFilterMode = _isSentFolderActive ? EnumFilterMode.Sent : EnumFilterMode.All;

                // Changing the combo selection reaches FilterFiles through the SelectionChanged
                // handler wired in the constructor. Leaving an unchanged selection alone avoids an
                // extra pass.
                if (filterMode != targetedFilterMode)
                {
                    FilterModeCombo.SetSelectedEnumItem(targetedFilterMode);
                }
            }
        }

        #endregion

        #region Loading
        public Visibility FilterModeVisibility
        {
            get
            {
                return IsSentFolderActive ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Visibility SearchBoxCloseVisibility
        {
            get
            {
                return SearchBox.Text.Length > 0 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        #endregion

        public TrackingStatisticsPage()
        {
            // Created before InitializeComponent and the DataContext assignment, because
            // VisibilityForPanel reads _shareRecords.Count when the bindings evaluate.
            _shareRecords = new List<ShareInfo>();
            // A 500 ms debounce for the search box: SearchBoxKeyUp restarts it on every key, so
            // filtering runs half a second after the last keystroke.
            _filterTimer = new Timer(500);

            InitializeComponent();

            DataContext = this;
            ViewsColumnWidth = 90;

            SharedFilesRecords = new ObservableCollection<SharedFileRecordViewModel>();

            FilterModeCombo.LoadFromEnum(EnumFilterMode.All);
            _filterTimer.Elapsed += _filterTimer_Elapsed;

            Globals.ThisAddIn.SelectedItemChanged += ThisAddIn_SelectedItemChanged;
            // Attached after LoadFromEnum, so any selection change raised while the combo is
            // filled does not reach FilterFiles.
            FilterModeCombo.SelectionChanged += (s, e) =>
            {
                FilterFiles();
            };

            // Sets the initial Sent-folder state and filter for the mail item selected when the
            // page is built.
            UpdateSelectedMailItem();
        }

        void ThisAddIn_SelectedItemChanged(object sender, EventArgs e)
        {
            UpdateSelectedMailItem();
        }

        /// <summary>
        /// Drops all loaded pages and asks for the first page again. Because _previousResponse is
        /// null, NextPage passes null, and UpdatePanels switches to the loading panel until
        /// ProcessResponse delivers data.
        /// </summary>
        public void Refresh()
        {
            _previousResponse = null;
            SharedFilesRecords.Clear();
            _shareRecords.Clear();
            NextPage();
            UpdatePanels();
        }

        public void AddFileToStatistics(ShareFileResponse response)
        {
            // A newly shared file goes to the top of the displayed list.
            AddShares(new List<ShareInfo>() { response.Share }, true);
        }

        private void UpdateSelectedMailItem()
        {
            var info = Globals.ThisAddIn.GetSelectedItemInfo();

            // _selectedMailItemInfo is assigned before IsSentFolderActive because that setter can
            // change the filter combo and so run FilterFiles, which reads ShareGuids from it when
            // the Sent filter is active.
            if (info.IsSentFolder)
            {
                _selectedMailItemInfo = info;
                IsSentFolderActive = true;
            }
            else
            {
                _selectedMailItemInfo = null;
                IsSentFolderActive = false;
            }

            // Runs even when the combo did not change, since the newly selected item can carry
            // different share GUIDs.
            FilterFiles();
        }

        public override void Reset()
        {
            // Unsubscribes from the add-in event so the add-in stops calling into this page after
            // the reset.
            Globals.ThisAddIn.SelectedItemChanged -= ThisAddIn_SelectedItemChanged;
            // The page is discarded, so a pending search does not fire on it.
            _filterTimer.Dispose();

            SharedFilesRecords.Clear();
        }

        private void _filterTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // System.Timers.Timer repeats by default, so it is stopped here to make each debounce
            // fire once. Elapsed runs off the UI thread, and FilterFiles returns to it through
            // CallUiAction.
            _filterTimer.Stop();

            FilterFiles();
        }

        public void ProcessResponse(ShareRecordsResponse response)
        {
            // Stored before AddShares so that the UpdatePanels call inside it sees the new
            // LastShareGuid for the load-more and loading panel states.
            _previousResponse = response;
            AddShares(response.Shares);
        }

        /// <summary>
        /// Appends to _shareRecords at once and builds view models on the UI thread. With toStart,
        /// each share is inserted at index 0, so several shares end up reversed: [A, B] shows B
        /// above A. A null list does nothing, not even a panel update.
        /// </summary>
        private void AddShares(List<ShareInfo> shares, bool toStart = false)
        {
            if (shares != null)
            {
                _shareRecords.AddRange(shares);

                CallUiAction(() =>
                {
                    shares.ForEach(x =>
                    {
                        if (toStart)
                            SharedFilesRecords.Insert(0, new SharedFileRecordViewModel(x));
                        else
                            SharedFilesRecords.Add(new SharedFileRecordViewModel(x));
                    });

                    // Panels and filter are refreshed after the additions so new rows get the
                    // current search and Sent filter.
                    UpdatePanels();
                    FilterFiles();
                });
            }
        }

        private void UpdatePanels()
        {
            // All derived visibilities are re-notified together because they read the same shared
            // state.
            NotifyPropertyChanged("NoRecordsVisibility", "RecordsStatsVisibility", "ShareRecordStatisticsVisibility", "ShareRecordSettingsVisibility", "LoadMoreVisibility", "LoadingPageVisibility");
        }

        private void UpdateButtonClick(object sender, RoutedEventArgs e)
        {
            NextPage();
        }

        /// <summary>
        /// Raises OnNextPage with the last stored response, which is null on the first request.
        /// With no subscriber, nothing is requested.
        /// </summary>
        private void NextPage()
        {
            if (OnNextPage != null)
                OnNextPage(this, new Shared.Helpers.GenericEventArgs<ShareRecordsResponse>(_previousResponse));
        }

        protected override void OnIsEnabledChanged()
        {
            NotifyPropertyChanged("LoadMoreVisibility", "LoadingIndicatorVisibility");
        }

        /// <summary>
        /// Sends the share's current IsFileShareEnabled value to the server and reverts it when the
        /// reply does not confirm. Example: the model reads true, so EnableShare is called; a reply
        /// other than ShareUpdated flips the value back to false and shows the server's message.
        /// </summary>
        private void FileShareStatusChanged(object sender, RoutedEventArgs e)
        {
            this.DoWithViewModel<SharedFileRecordViewModel>(sender, model =>
            {
                // IsLoading stays true until the reply's UI callback clears it, whatever the
                // status.
                model.IsLoading = true;

                Action<ShareFileResponse> OnResponse = (data) =>
                {
                    CallUiAction(() =>
                    {
                        model.IsLoading = false;

                        if ((model.IsFileShareEnabled && data.Status.StatusCode != (int)EnumStatusCodes.ShareUpdated) ||
                            (model.IsFileShareEnabled == false && data.Status.StatusCode != (int)EnumStatusCodes.ShareRemoved))
                        {
                            model.IsFileShareEnabled = !model.IsFileShareEnabled;
                            Shared.Dialogs.SimpleDialog.ShowInfo(data.Status.StatusMessage);
                        }
                    });
                };

                if (model.IsFileShareEnabled == true)
                    AlnovioActionsHelper.EnableShare(model.ShareInfo.ShareGuid, OnResponse);
                else
                    AlnovioActionsHelper.DisableShare(model.ShareInfo.ShareGuid, OnResponse);
            });
        }

        private void FileStatisticsClick(object sender, RoutedEventArgs e)
        {
            this.DoWithViewModel<SharedFileRecordViewModel>(sender, model =>
            {
                // A loading placeholder is shown first. On SharedFileDetailsRetrieved it is
                // replaced by the statistics view; otherwise the message is shown and
                // StatisticsBackButtonClick closes the panel again.
                CurrentStatisticsModel = model;
                UpdatePanels();

                StatisticsContainer.Children.Clear();
                StatisticsContainer.Children.Add(new LoadingPage() { LoadingText = "Loading details..." });

                AlnovioActionsHelper.GetSharedFileDetails(model.ShareInfo.ShareGuid, data =>
                {
                    CallUiAction(() =>
                    {
                        StatisticsContainer.Children.Clear();

                        if (data.Status.StatusCode == (int)EnumStatusCodes.SharedFileDetailsRetrieved)
                        {
                            StatisticsContainer.Children.Add(new SharedFileStatistics(new SharedFileStatisticsViewModel(data)));
                        }
                        else
                        {
                            Shared.Dialogs.SimpleDialog.ShowInfo(data.Status.StatusMessage, true);
                            StatisticsBackButtonClick(this, null);
                        }
                    });
                });
            });
        }

        private void ShareSettingsButtonClick(object sender, RoutedEventArgs e)
        {
            this.DoWithViewModel<SharedFileRecordViewModel>(sender, model =>
            {
                CurrentSettingsModel = model;
                NotifyPropertyChanged("CurrentSettingsModel");
                UpdatePanels();

                // Without presets, the stored settings are loaded and the editor is enabled. With
                // presets, the editor is enabled only if SelectSuitablePreset finds one for the
                // share; otherwise it stays disabled, which also hides the update button.
                if (FileShareOptions.IsPresetEnabled == false)
                {
                    FileShareOptions.LoadShareSettings(CurrentSettingsModel.ShareInfo);
                    SetFileShareOptionsEnabled(true);
                }
                else
                {
                    if (FileShareOptions.SelectSuitablePreset(CurrentSettingsModel.ShareInfo))
                        SetFileShareOptionsEnabled(true);
                    else
                        SetFileShareOptionsEnabled(false);
                }
            });
        }

        private void SettingsBackButtonClick(object sender, RoutedEventArgs e)
        {
            CurrentSettingsModel = null;
            NotifyPropertyChanged("CurrentSettingsModel");
            UpdatePanels();
        }

        private void StatisticsBackButtonClick(object sender, RoutedEventArgs e)
        {
            CurrentStatisticsModel = null;

            NotifyPropertyChanged("CurrentStatisticsModel");
            UpdatePanels();
        }

        private void FileNameClick(object sender, RoutedEventArgs e)
        {
            this.DoWithViewModel<SharedFileRecordViewModel>(sender, model =>
            {
                Uri link;
                // Opens the link only if it parses as an absolute http or https URI; any other
                // text in LinkMessage is ignored.
                if (Uri.TryCreate(model.ShareInfo.LinkMessage, UriKind.Absolute, out link) &&
                    (link.Scheme == Uri.UriSchemeHttp || link.Scheme == Uri.UriSchemeHttps))
                {
                    System.Diagnostics.Process.Start(model.ShareInfo.LinkMessage);
                }
            });
        }

        #region Search and Filter

        private void FilterClick(object sender, RoutedEventArgs e)
        {
            FilterFiles();
        }

        private void SearchBoxKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            NotifyPropertyChanged("SearchBoxCloseVisibility");

            _filterTimer.Stop();
            _filterTimer.Start();
        }

        /// <summary>
        /// Marks each row's IsFiltered instead of removing rows, so rows come back when the filter
        /// changes. A row is hidden when the Sent filter is chosen and its GUID is not among the
        /// selected mail item's, or when its lowercased name lacks the trimmed, lowercased search
        /// text. Example: "Rep " becomes "rep", which "q3 report.pdf" contains at index 3, so that
        /// row stays visible.
        /// </summary>
        private void FilterFiles()
        {
            CallUiAction(() =>
            {
                // The untrimmed length is used, so a search of only spaces still counts as
                // filtering and disables paging. The trimmed text is then empty, and IndexOf
                // returns 0 for it, so no row is hidden by text.
                IsInFilteringMode = SearchBox.Text.Length > 0;

                var searchText = SearchBox.Text.Trim().ToLower();
                SharedFilesRecords.ForEachWithIdx((model, idx) =>
                {
                    // Sent Folder Priority Filter
                    bool hideForSentFolderFilter = false;
                    if (IsSentFolderActive && FilterModeCombo.GetSelectedEnumItem<EnumFilterMode>() == EnumFilterMode.Sent)
                    {
                        hideForSentFolderFilter = !_selectedMailItemInfo.ShareGuids.Contains(model.ShareInfo.ShareGuid);
                    }

                    model.IsFiltered = hideForSentFolderFilter || (model.FileName.ToLower().IndexOf(searchText) < 0);
                });
            });
        }

        private void ClearFilterClick(object sender, RoutedEventArgs e)
        {
            SearchBox.Text = "";
            FilterFiles();
            NotifyPropertyChanged("SearchBoxCloseVisibility");
        }

        #endregion
        
        #region Infinite Scroll

        private bool _isInFilteringMode = false;
        public bool IsInFilteringMode
        {
            get
            {
                return _isInFilteringMode;
            }
            set
            {
                var previous = _isInFilteringMode;
                _isInFilteringMode = value;

                if (_isInFilteringMode != previous)
                    NotifyPropertyChanged("LoadMoreVisibility");
            }
        }

        private void FilesScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var sv = (ScrollViewer)sender;
            // Requests the next page when the list is scrolled to the very bottom. The
            // VerticalOffset > 0 check stops a list that cannot scroll, where offset and
            // scrollable height are both 0, from requesting on every scroll change.
            if (IsInFilteringMode == false && IsAllFilesLoaded == false && sv.VerticalOffset == sv.ScrollableHeight && sv.VerticalOffset > 0)
                NextPage();
        }

        #endregion

        #region Share Settings

        public Visibility UpdateShareOptionsButtonVisibility
        {
            get
            {
                // Hidden rather than Collapsed, so the button keeps its layout space while the
                // editor is disabled.
                return FileShareOptions.IsEnabled ? Visibility.Visible : Visibility.Hidden;
            }
        }

        private void UpdateShareOptionsButtonClick(object sender, RoutedEventArgs e)
        {
            // Does nothing unless a settings panel is open.
            if (CurrentSettingsModel != null)
            {
                var options = FileShareOptions.GetShareOptions();
                options.ShareGuid = CurrentSettingsModel.ShareInfo.ShareGuid;

                //Validation
                if ((FileShareOptions.WhoCanViewCombo.GetSelectedEnumItem<EnumWhoCanView>() == EnumWhoCanView.Passkey) &&
                    FileShareOptions.WhoCanViewPasskeyTextBox.Text.Length == 0)
                {
                    Globals.ThisAddIn.CallUiAction(() =>
                    {
                        Shared.Dialogs.SimpleDialog.ShowInfo("Please enter your passkey.", true, 300, 200);
                    }, true);

                    return;
                }

                // The editor is disabled and the spinner shown until the reply arrives; both are
                // restored whatever the status.
                SetFileShareOptionsEnabled(false);
                UpdateLoadingIndicator.Visibility = Visibility.Visible;

                Action<UpdateShareOptionsResponse> OnResponse = (data) =>
                {
                    CallUiAction(() =>
                    {
                        UpdateLoadingIndicator.Visibility = Visibility.Hidden;
                        SetFileShareOptionsEnabled(true);

                        if (data.Status.StatusCode != (int)EnumStatusCodes.ShareOptionsEdited)
                        {
                            Shared.Dialogs.SimpleDialog.ShowInfo(data.Status.StatusMessage);
                            return;
                        }

                        Shared.Dialogs.SimpleDialog.ShowInfo("Security Settings Updated", false, 300, 200);
                    
                        // On success, the matching cached ShareInfo gets the returned options,
                        // destruct seconds and expiry date. If no entry matches the GUID, nothing
                        // is copied.
                        var info = _shareRecords.FirstOrDefault(x => x.ShareGuid == data.Share.ShareGuid);

                        if (info != null)
                        {
                            info.ShareOptions = data.Share.ShareOptions;
                            info.DestructSeconds = data.Share.DestructSeconds;
                            info.ExpiryDate = data.Share.ExpiryDate;
                        }
                    });
                };

                AlnovioActionsHelper.UpdateShareOptions(options.ToUpdateShareOptionsRequest(), OnResponse);
            }
        }

        private void SetFileShareOptionsEnabled(bool status)
        {
            FileShareOptions.IsEnabled = status;
            // Keeps the update button's visibility in step with the editor's enabled state.
            NotifyPropertyChanged("UpdateShareOptionsButtonVisibility");
        }

        #endregion

        /// <summary>
        /// Page requests leave this class only through this event, raised by NextPage.
        /// </summary>
        public event EventHandler<Shared.Helpers.GenericEventArgs<ShareRecordsResponse>> OnNextPage;
        private System.Timers.Timer _filterTimer;
        /// <summary>
        /// Info for the selected mail item while it is in the Sent folder, null otherwise.
        /// FilterFiles reads it only when the Sent filter is active.
        /// </summary>
        private MailItemInfo _selectedMailItemInfo = null;
    }
}
