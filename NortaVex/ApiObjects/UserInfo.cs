/*
 * Holds the account details returned by a user-information request as plain settable properties,
 * with no checks or logic of its own.
 */
namespace NortaVex.ApiObjects
{
    /// <summary>
    /// The APIobject encapsulating the object returned when
    /// requesting User Information
    /// </summary>
    public class UserInfo
    {
        public string Email { get; set; }

        public string Password { get; set; }

        public string UserGuid { get; set; }

        /// <summary>
        /// Nothing here keeps this text in step with AccountTierCode, and the same holds for the
        /// other text-and-code pairs.
        /// </summary>
        public string AccountTier { get; set; }

        public int AccountTierCode { get; set; }

        public bool HadTrial { get; set; }

        public string Status { get; set; }

        public int StatusCode { get; set; }

        public string StatusInvite { get; set; }

        public int StatusInviteCode { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// Nothing here checks that consumed storage stays within this quota.
        /// </summary>
        public long UsageStorageQuota { get; set; }

        public long UsageStorageConsumed { get; set; }
    }
}
