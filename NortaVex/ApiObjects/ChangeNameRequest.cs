/*
 * Request body carrying an email with a first and last name.
 */
namespace NortaVex.ApiObjects
{
	public class ChangeNameRequest
	{
		public string Email { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
	}
}
