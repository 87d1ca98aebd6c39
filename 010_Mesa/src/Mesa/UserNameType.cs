/*
 * Kinds of user name: a user, a contact with a user id, or a contact.
 */
namespace Mesa
{
	public enum UserNameType
	{
		User = 0,
		ContactWithUserId = 1,
		Contact = 2
	}
}
