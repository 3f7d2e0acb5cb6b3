/*
 * Status reported by the service; ProcessResponse sets code 0 when no reply body was deserialized.
 */
namespace NortaVex.ApiObjects
{
    public class StatusInfo
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
    }
}
