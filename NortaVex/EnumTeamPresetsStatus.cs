namespace NortaVex
{
    /// <summary>
    /// The enumeration for the results of getting Team Presets
    /// </summary>
    public enum EnumTeamPresetsStatus
    {

        /// <summary>
        /// Values must equal the service's team preset codes.
        /// </summary>
        Successfull = 40800,

        DoesNotHaveTeam = 40801

    }
}
