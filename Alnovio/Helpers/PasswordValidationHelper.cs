using System.Collections.Generic;
using System.Linq;
using Shared.Extensions;

namespace Alnovio.Helpers
{
    public static class PasswordValidationHelper
    {
        public const int MinimumLength = 8;

        /// <summary>
        /// One message for each rule the password breaks; an empty list means it is accepted.
        /// </summary>
        public static List<string> Validate(string password)
        {
            var messages = new List<string>();
            // Null is treated as an empty password, so it breaks all four rules instead of
            // throwing.
            password = password ?? "";

            // The checks are independent, so one password can collect several messages; "" gives
            // four.
            if (password.Length < MinimumLength)
                messages.Add("Password must be at least {0} characters long".Apply(MinimumLength));
            if (!password.Any(char.IsUpper))
                messages.Add("Password must contain an upper-case letter");
            if (!password.Any(char.IsLower))
                messages.Add("Password must contain a lower-case letter");
            if (!password.Any(char.IsDigit))
                messages.Add("Password must contain a digit");

            return messages;
        }
    }
}
