/*
 * City and country taken from a track's prefixed GeoLocation entries.
 */
namespace NortaVex.ApiObjects
{
    public class GeoLocationInfo
    {
        public string City { get; set; }
        public string Country { get; set; }
    }
}
