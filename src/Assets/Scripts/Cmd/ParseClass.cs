using System;
using System.Linq;
using Newtonsoft.Json.Linq;

/// <summary>
/// A class of objects on the Parse-like server ("/classes/Name"), or its files (ParseClass.files). Each call goes to
/// the server UniParse.curConfig points at when it is made; its result arrives later (callback, or poll isDone).
/// </summary>
public class ParseClass
{
    public static readonly ParseClass files = new ParseClass("/files");

    protected string m_path;

    public ParseClass(string path)
    {
        m_path = path;
    }

    /// <summary>The class's address on the current server.</summary>
    public string URL
    {
        get { return UniParse.Instance.SERVER_URL + m_path; }
    }

    public ParseInstance New()
    {
        return new ParseInstance(this, new JObject());
    }

    /// <summary>The object objectId, filled in when callback runs.</summary>
    public ParseInstance Get(string objectId, Action callback)
    {
        ParseInstance instance = New();
        instance.Fetch(objectId, callback);
        return instance;
    }

    /// <summary>The objects matching where (JSON: a value per field, or {"$in": [values]}).</summary>
    public ParseInstanceCollection List(string where, Action callback = null)
    {
        return ListAction("where=" + Uri.EscapeDataString(where), callback);
    }

    public ParseInstanceCollection ListQuery(string where, Action callback)
    {
        return List(where, callback);
    }

    /// <summary>The objects that query (the URL's query parameters) finds.</summary>
    public ParseInstanceCollection ListAction(string query, Action callback)
    {
        ParseInstanceCollection collection = new ParseInstanceCollection();
        UniParse.Instance.Call(URL + "?" + query, null, (answer, error) =>
        {
            collection.error = error;
            if (error == null)
            {
                collection.items = answer["results"].Select(r => new ParseInstance(this, (JObject)r)).ToArray();
            }
            collection.isDone = true;
            if (callback != null)
            {
                callback();
            }
        });
        return collection;
    }
}
