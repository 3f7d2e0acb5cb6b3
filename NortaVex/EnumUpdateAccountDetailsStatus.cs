namespace NortaVex
{
    /// <summary>
    /// The enumeration for the results of Update Account operation
    /// </summary>
    public enum EnumUpdateAccountDetailsStatus
    {
        /// <summary>
        /// Codes 10110 to 10114 map the service's replies and must not change.
        /// </summary>
        Successfull = 10110,

        EmailNull = 10111,

        FirstNameNull = 10112,

        LastNameNull = 10113,

        UnregisteredEmailAddress = 10114
    }
}
