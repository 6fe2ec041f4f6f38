// Stand-in for the DatabaseControl account service (DCF): the accounts are kept in memory for the run.
using System.Collections;
using System.Collections.Generic;

namespace DatabaseControl;

public static class DCF
{
	static readonly Dictionary<string, (string password, string data)> accounts = new();

	public static IEnumerator GetUserData(string username, string password)
	{
		yield return accounts.TryGetValue(username, out var account) && account.password == password ? account.data : "Error";
	}

	// stores the data, making the account where the name is new
	public static IEnumerator SetUserData(string username, string password, string data)
	{
		bool refused = accounts.TryGetValue(username, out var account) && account.password != password;
		if (!refused) accounts[username] = (password, data);
		yield return refused ? "Error" : "Success";
	}
}
