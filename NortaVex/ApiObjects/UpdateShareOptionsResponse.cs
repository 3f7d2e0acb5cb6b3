/*
 * Reply to a share options update, with Share pre-created for failed calls.
 */
namespace NortaVex.ApiObjects
{
    public class UpdateShareOptionsResponse : BaseResponse
    {
        public ShareInfo Share { get; set; }

        public UpdateShareOptionsResponse()
        {
            Share = new ShareInfo();
        }
    }
}
