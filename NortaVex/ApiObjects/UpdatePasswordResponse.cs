/*
 * Password change reply carrying only the common BaseResponse fields.
 */
namespace NortaVex.ApiObjects
{
    public class UpdatePasswordResponse : BaseResponse
    {
    }
}
