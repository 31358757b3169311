using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Copra's account calls on the Parse-like object store (UniParse's current config): an account is an object of the
/// class Account.
/// </summary>
public class CommonBaseProtocol
{
	private const string ACCOUNT_CLASS = "/classes/Account";

	/// <summary>Makes an account for that name: callback("success", the account) or callback(the store's error, null).</summary>
	public void AutoCreateAccount(string name, string password, float localOffset, Action<string, _accountDBTable_> callback, MonoBehaviour owner)
	{
		ParseInstance account = new ParseClass(ACCOUNT_CLASS).New();
		account.Set("name", name);
		account.Set("password", password);
		account.Set("localOffset", localOffset);
		account.Create(() =>
		{
			if (account.error != null)
			{
				callback(account.error, null);
				return;
			}
			_accountDBTable_ table = new _accountDBTable_();
			table.AccountId = account.objectId;
			callback("success", table);
		});
	}

	/// <summary>Reads the account back from the store: callback("success", its number fields) or callback(the error, null).</summary>
	public void CouchbaseTest(string accountId, _accountDBTable_ table, Action<string, List<float>> callback, MonoBehaviour owner)
	{
		ParseInstance account = null;
		account = new ParseClass(ACCOUNT_CLASS).Get(accountId, () =>
		{
			if (account.error != null)
			{
				callback(account.error, null);
				return;
			}
			callback("success", account.json.Properties()
				.Where(p => p.Value.Type == JTokenType.Float || p.Value.Type == JTokenType.Integer)
				.Select(p => (float)p.Value).ToList());
		});
	}
}
