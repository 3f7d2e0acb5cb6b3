namespace NortaVex.ApiObjects
{
    /// <summary>
    /// Trial state sent with the user information; the client reads the user's HadTrial instead.
    /// </summary>
    public class TrialStatusInfo
    {
    }
}
