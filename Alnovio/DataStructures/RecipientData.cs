/*
 * Wraps one recipient address. UploadFilesData serializes a list of these into share requests.
 */
namespace Alnovio.DataStructures
{
    public class RecipientData
    {
        public string Email { get; set; }

        public RecipientData()
        {
        }
    }
}
