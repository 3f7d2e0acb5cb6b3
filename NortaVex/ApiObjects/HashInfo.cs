/*
 * An identifier and date pair returned with a login reply.
 */
namespace NortaVex.ApiObjects
{
    public class HashInfo
    {
        public string ID { get; set; }
        public string Date { get; set; }
    }
}
