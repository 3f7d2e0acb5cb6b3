/*
 * One tracked visit to a shared document, with two lazily built views of raw fields.
 * GeoLocationParsed reads the prefixed strings in GeoLocation, and ParsedVisitorInfo deserializes
 * the VisitorInfo JSON string. Each view has its own lock object and is cached once built, so
 * later changes to GeoLocation or VisitorInfo are not reflected.
 */
using System;
using System.Collections.Generic;

namespace NortaVex.ApiObjects
{
    public class TrackInfo
    {
        private object _geoLocationSync = new object();
        private object _visitorInfoSync = new object();
        private GeoLocationInfo _geoLocationParsed;
        private VisitorInfo _visitorInfoParsed;

        public GeoLocationInfo GeoLocationParsed
        {
            get
            {
                // The outer test skips the lock once a value exists. The inner test stops a thread
                // that waited on the lock from parsing a second time.
                if(_geoLocationParsed == null)
                {
                    lock(_geoLocationSync)
                    {
                        if(_geoLocationParsed == null)
                        {
                            var geoLocationParsed = new GeoLocationInfo();
                            // Entries like "City:Paris" become City "Paris". Entries without a
                            // known prefix are ignored, and a later duplicate prefix overwrites an
                            // earlier one. The object is published only once it is filled.
                            foreach(var info in this.GeoLocation)
                            {
                                // Everything after the prefix is kept, so "Country:" alone gives
                                // an empty Country rather than null. "City" with no colon matches
                                // neither prefix.
                                if (info.StartsWith("City:"))
                                    geoLocationParsed.City = info.Substring("City:".Length);
                                else if (info.StartsWith("Country:"))
                                    geoLocationParsed.Country = info.Substring("Country:".Length);
                            }
                            _geoLocationParsed = geoLocationParsed;
                        }
                    }
                }

                return _geoLocationParsed;
            }
        }

        public List<string> GeoLocation { get; set; }
        public string Status { get; set; }
        public string IpAddress { get; set; }
        public bool IsScreenshot { get; set; }
        public DateTime ViewStartTime { get; set; }
        public DateTime ViewStopTime { get; set; }

        public VisitorInfo ParsedVisitorInfo
        {
            get
            {
                if(_visitorInfoParsed == null)
                {
                    lock(_visitorInfoSync)
                    {
                        if(_visitorInfoParsed == null)
                        {
                            // this.VisitorInfo is the raw string property, not the type of the
                            // same name. A null value is parsed as "{}", so a VisitorInfo with
                            // default members is returned.
                            _visitorInfoParsed = Newtonsoft.Json.JsonConvert.DeserializeObject<VisitorInfo>(this.VisitorInfo ?? "{}");
                        }
                    }
                }

                return _visitorInfoParsed;
            }
        }

        public string VisitorInfo { get; set; }

        public TrackInfo()
        {
            GeoLocation = new List<string>();
        }
    }
}
