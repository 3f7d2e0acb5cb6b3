/*
 * Adapts one TrackInfo record for a statistics row, reading the record each time a property is
 * read. Its status becomes one visible action icon, its view times become a local timestamp and a
 * duration, and its parsed location and visitor data become text with fallbacks.
 */
using System;
using System.Windows;
using NortaVex.ApiObjects;
using Shared.Extensions;

namespace Alnovio.ViewModels
{
    public class RecipientStatisticRecordViewModel : ViewModelBase
    {
        public TrackInfo TrackInfo { get; private set; }

        public string Timestamp
        {
            get { return TrackInfo.ViewStartTime.ToLocalTime().ToAlnovioDisplayDateTimeString(); }
        }

        public Visibility ViewActionVisibility
        {
            // Status matches are exact and case-sensitive. A status other than View, Print or
            // Download leaves all three actions collapsed.
            get { return TrackInfo.Status == "View" ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Visibility PrintActionVisibility
        {
            get { return TrackInfo.Status == "Print" ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Visibility DownloadActionVisibility
        {
            get { return TrackInfo.Status == "Download" ? Visibility.Visible : Visibility.Collapsed; }
        }

        public string ActionDescription
        {
            // Only views have a duration, computed as stop time minus start time; prints and
            // downloads show an empty description.
            get { return TrackInfo.Status == "View" ? (TrackInfo.ViewStopTime - TrackInfo.ViewStartTime).ToPrettyFormat(true) : ""; }
        }

        public string City
        {
            get { return TrackInfo.GeoLocationParsed.SafeGet(x => x.City) ?? "Unknown"; }
        }

        public string Country
        {
            get { return TrackInfo.GeoLocationParsed.SafeGet(x => x.Country) ?? "Unknown"; }
        }

        public string Location
        {
            // With any geo entries the text is city and country, each falling back to Unknown, so
            // a missing city gives "Unknown, France". With no entries it falls back to the IP
            // address.
            get { return TrackInfo.GeoLocation.Count > 0 ? "{0}, {1}".Apply(City, Country) : TrackInfo.IpAddress; }
        }

        public Visibility LocationVisibility
        {
            get { return !String.IsNullOrEmpty(Location) ? Visibility.Visible : Visibility.Collapsed; }
        }

        public String Visitor
        {
            get { return TrackInfo.ParsedVisitorInfo.SafeGet(x => x.email) ?? ""; }
        }

        public Visibility VisitorVisibility
        {
            get { return !String.IsNullOrEmpty(Visitor) ? Visibility.Visible : Visibility.Collapsed; }
        }

        public RecipientStatisticRecordViewModel(TrackInfo trackInfo)
        {
            TrackInfo = trackInfo;
        }
    }
}
