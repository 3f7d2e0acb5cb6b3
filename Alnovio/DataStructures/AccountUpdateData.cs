/*
 * A plain holder for a new first name, last name and password, each starting as null.
 */
namespace Alnovio.DataStructures
{
    public class AccountUpdateData
    {
        public string NewFirstName { get; set; }

        public string NewLastName { get; set; }

        public string NewPassword { get; set; }

        public AccountUpdateData()
        {
        }
    }
}
