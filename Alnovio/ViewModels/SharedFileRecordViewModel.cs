/*
 * Shows one ShareInfo as a row in the shared-files list. The row is visible unless the share is
 * marked Deleted or IsFiltered is set. It is dimmed and shows a loading indicator while IsLoading
 * is true. IsFileShareEnabled starts from the share's status, and the name, view count and share
 * time strings are built from ShareInfo on each read.
 */
using System;
using System.IO;
using System.Windows;
using NortaVex.ApiObjects;
using Shared.Extensions;

namespace Alnovio.ViewModels
{
    public class SharedFileRecordViewModel : ViewModelBase
    {
        private bool _isFileShareEnabled;
        private bool _isFiltered;
        private bool _isLoading;

        public ShareInfo ShareInfo { get; private set; }

        public string FileName
        {
            get { return Path.GetFileName(ShareInfo.DocumentPath); }
        }

        public bool IsFileShareEnabled
        {
            get { return _isFileShareEnabled; }
            set
            {
                _isFileShareEnabled = value;
                NotifyPropertyChanged("IsFileShareEnabled");
            }
        }

        public string TotalViewedCount
        {
            // The count is passed to Pluralize along with the word view, so the number and the
            // word are built from the same value.
            get { return "{0} {1}".Apply(ShareInfo.TotalViewedCount, "view".Pluralize(ShareInfo.TotalViewedCount)); }
        }

        public Visibility TotalViewedCountVisibility
        {
            // Hidden, not Collapsed, so a share with no views still keeps the label's space.
            get { return ShareInfo.TotalViewedCount <= 0 ? Visibility.Hidden : Visibility.Visible; }
        }

        public string ShareTime
        {
            get
            {
                DateTime shareDateTime = ShareInfo.ShareTime.ToLocalTime();
                // Shares from today show only the time; older ones show only the date.
                return shareDateTime.Date == DateTime.Today ? shareDateTime.ToAlnovioDisplayTimeString() : shareDateTime.ToAlnovioDisplayDateString();
            }
        }
        
        public bool IsFiltered
        {
            get { return _isFiltered; }
            set
            {
                _isFiltered = value;
                // The row template triggers on the flag itself; FileRecordVisibility derives from it.
                NotifyPropertyChanged("IsFiltered", "FileRecordVisibility");
            }
        }

        public Visibility FileRecordVisibility
        {
            // The Deleted check is exact and case-sensitive, unlike the trimmed, lowercased status
            // check in Init.
            get { return ShareInfo.ShareStatus != "Deleted" && !IsFiltered ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                // Notifies IsLoading, which the row template triggers on, and every property derived
                // from it.
                NotifyPropertyChanged("IsLoading", "IsRecordAvailable", "RecordOpacity", "LoadingIndicatorVisibility");
            }
        }

        public bool IsRecordAvailable
        {
            get { return !IsLoading;}
        }

        public Visibility LoadingIndicatorVisibility
        {
            get { return !IsLoading ? Visibility.Collapsed : Visibility.Visible; }
        }

        public double RecordOpacity
        {
            // Loading rows drop to 30% opacity.
            get { return !IsLoading ? 1 : 0.3;}
        }

        public SharedFileRecordViewModel(ShareInfo shareInfo)
        {
            ShareInfo = shareInfo;
            Init();
        }

        private void Init()
        {
            // Trimming and lowercasing mean " Active " and "ACTIVE" both turn sharing on; any
            // other status turns it off. Setting the property raises its change notification
            // during construction.
            IsFileShareEnabled = ShareInfo.ShareStatus.Trim().ToLower() == "active";
        }
    }
}
