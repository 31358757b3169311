/*
 * A Unity sample component whose ContextMenu methods, run from the inspector, exercise the backend
 * wrappers. They cover account creation chained into a Couchbase test, plus create, get, update,
 * delete, query, file upload and N1QL listing on a Parse-style class. Each request takes a
 * callback, and later steps start inside the callbacks of earlier ones. objectId carries the id of
 * the last created document from ParseCreate to ParseDelete, and fileitem keeps the uploaded file
 * for its callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Debug = UnityEngine.Debug;




public class TestScript : MonoBehaviour
{

	private ParseInstance fileitem;
	private string objectId = string.Empty;

	void Start()
	{

	}

	void Update()
	{
	}


	[ContextMenu("Create Account")]
	void CreateAccount()
	{
		// Passes fixed test strings and the local offset for the current time;
		// CreateAccountCallback receives the outcome.
		PELTARO.SingletonClass<CommonBaseProtocol>.instance.AutoCreateAccount("Copra Test", "coconut", PELTARO.SingletonClass<PELTARO.ProtocolHelper>.instance.GetLocalOffset(System.DateTime.Now), CreateAccountCallback, this);
	}

	void CreateAccountCallback(string result, _accountDBTable_ table)
	{

		// Only the exact string success counts as success; any other result is logged as it is.
		if (result == "success")
		{
			Debug.Log("DeviceId:" + table.AccountId);

			var pkg = PlayerPrefs.GetString("ValidatePW", string.Empty);
			// Logs only whether ValidatePW is stored, never its value.
			Debug.Log("ValidatePW:" + (string.IsNullOrEmpty(pkg) ? "<empty>" : "<set>"));

			PELTARO.SingletonClass<CommonBaseProtocol>.instance.CouchbaseTest(table.AccountId, table, CouchBaseTestCallback, this);
		}
		else
		{
			Debug.Log(result);
		}
	}
	void CouchBaseTestCallback(string result, List<float> floatlist)
	{
		if (result == "success")
		{
			var resultInfo = new System.Text.StringBuilder();
			resultInfo.Append("Returned floats:[");
			foreach (var x in floatlist)
			{
				// Each value gets a trailing comma, so 1 and 2 log as Returned floats:[1,2,].
				resultInfo.Append(x + ",");
			}
			resultInfo.Append("]");
			Debug.Log(resultInfo);
		}
		else
		{
			Debug.Log(result);
		}
	}
	void callback()
	{
		if (fileitem != null && fileitem.uri != null)
		{
			Debug.Log(fileitem.uri);
		}
	}
	[ContextMenu("ParseCreate")]
	void ParseCreate()
	{
		var parseclass = new ParseClass("/classes/TestClass");
		var instance = parseclass.New();
		instance.Set("StringValue", System.Guid.NewGuid().ToString());
		instance.Set("BoolValue", true);
		instance.Create(() =>
		{
			// objectId is kept on the component so ParseDelete can later remove this document; an
			// empty id stops the chain here.
			objectId = ((string)instance.json["objectId"]);

			Debug.Log("New document:" + objectId);
			if (string.IsNullOrEmpty(objectId))
			{
				return;
			}

			// Declared first so the lambda can refer to the instance that Get returns.
			ParseInstance getInst = null;
			getInst = parseclass.Get(objectId, () =>
			{
				Debug.Log("Get document StringValue:" + getInst.Get<string>("StringValue"));

				// Blocks the calling thread for one second before the update.
				Thread.Sleep(1000);

				var newguid = System.Guid.NewGuid().ToString();
				getInst.Set("StringValue", "aaa");
				getInst.Set("NewValue", 0.01f);
				getInst.Update(() =>
				{
					Debug.Log("New guid:" + newguid);
					Debug.Log("updatedAt:" + getInst.updatedAt);
				});


			});

		});
	}

	[ContextMenu("ParseDelete")]
	void ParseDelete()
	{
		// Does nothing until ParseCreate has stored an id, and deletes only after the document has
		// been fetched.
		if (!string.IsNullOrEmpty(objectId))
		{
			var parseclass = new ParseClass("/classes/TestClass");

			ParseInstance getInstance = null;
			getInstance = parseclass.Get(objectId, () =>
			{
				getInstance.Delete();
			});
		}
	}


	[ContextMenu("ParseQuery")]
	void ParseQuery()
	{
		ParseClass parseclass = new ParseClass("/classes/TestClass");

		ParseInstanceCollection colection = null;

		System.Collections.Hashtable hashTable = new System.Collections.Hashtable();
		hashTable.Add("BoolValue", true);
		// Both pairs are serialized into one JSON object, which List receives as its filter.
		hashTable.Add("StringValue", "3022c390-ea27-4224-9cc9-58ef4318a2ea");

		colection = parseclass.List(Newtonsoft.Json.JsonConvert.SerializeObject(hashTable), () =>
		{
			Debug.Log("Get query all");
			foreach (var parseinstance in colection.items)
			{
				Debug.Log("objectId:" + parseinstance.objectId + " StringValue:" + parseinstance.Get<string>("StringValue"));
			}
		});
	}

	[ContextMenu("ParseFile")]
	void ParseFile()
	{
		fileitem = ParseClass.files.New();
		var filepath = Application.dataPath + "/PELTARO_Copra/Sample/TestFile.zip";
		fileitem.Set("TestFile.zip", File.ReadAllBytes(filepath));
		fileitem.Create(callback);
	}

	[ContextMenu("N1QL Query")]
	void N1QLQuery()
	{
		ParseClass parseclass = new ParseClass("/classes/TestClass");

		ParseInstanceCollection colection = null;

		// LIMIT 2 OFFSET 1 skips the first row and returns at most the next two.
		var query = "n1ql=SELECT * FROM `TestClass` LIMIT 2 OFFSET 1";
		colection = parseclass.ListAction(query, () =>
		{
			Debug.Log("Get N1QL query");
			foreach (var parseinstance in colection.items)
			{
				Debug.Log("ojbectId:" + parseinstance.objectId + " StringValue:" + parseinstance.Get<string>("StringValue"));
			}
		});
	}
}
