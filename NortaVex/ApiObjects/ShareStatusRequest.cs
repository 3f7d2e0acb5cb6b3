/*
 * Names the share targeted by the enable or disable calls.
 */
namespace NortaVex.ApiObjects
{
	public class ShareStatusRequest
	{
		public string ShareGuid { get; set; }
        public ShareStatusRequest(string shareGuid)
        {
            ShareGuid = shareGuid;
        }
	}
}
