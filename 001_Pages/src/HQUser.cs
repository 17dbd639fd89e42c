/*
 * Holds a user's key, name, login flag and permission names; every construction replaces the
 * static CurrentUser with the new instance.
 */
using TORSARIA;

namespace HQApp;

public class HQUser
{
	public static HQUser? CurrentUser { get; private set; }

	public PrimaryKey Key { get; }
	public string FirstName { get; }
	public string LastName { get; }
	public bool LoggedIn { get; set; }
	public List<string> Perms { get; set; } = new();

	public HQUser(PrimaryKey key, string firstName, string lastName, bool loggedIn)
	{
		Key = key;
		FirstName = firstName;
		LastName = lastName;
		LoggedIn = loggedIn;
		CurrentUser = this;
	}
}
