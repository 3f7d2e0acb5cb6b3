namespace NortaVex
{
    /// <summary>
    /// The enumeration for the results of Start Trial operation
    /// </summary>
    public enum EnumStartTrialStatus
    {
        /// <summary>
        /// Codes run 30400 to 30409; an explicit value must be kept when adding members.
        /// </summary>
        Successfull = 30400,

        UserHadTrial = 30401,

        UserTeamMember = 30402,

        UnableSubscribeTrailPlan = 30403,

        Error = 30409
    }
}
