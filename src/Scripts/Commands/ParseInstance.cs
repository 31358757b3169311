using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// An object of a ParseClass on the Parse-like server, or a file of ParseClass.files: its fields (json) are set with
/// Set and sent with Create/Update. After each call error holds the server's error, or null.
/// </summary>
public class ParseInstance
{
    public JObject json;
    /// <summary>The address of the created object or file.</summary>
    public string uri;
    public string error;
    protected ParseClass m_class;

    public ParseInstance(ParseClass parseClass, JObject fields)
    {
        m_class = parseClass;
        json = fields;
    }

    public string objectId
    {
        get { return (string)json["objectId"]; }
    }

    public string updatedAt
    {
        get { return (string)json["updatedAt"]; }
    }

    public void Set(string key, object value)
    {
        json[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
    }

    /// <summary>The field's value, or default(T) if the object has no such field.</summary>
    public T Get<T>(string key)
    {
        JToken value = json[key];
        return value == null ? default(T) : value.ToObject<T>();
    }

    /// <summary>Stores a new object; a file instance uploads its one field's bytes under the field's name.</summary>
    public void Create(Action callback = null)
    {
        string url = m_class.URL;
        if (m_class == ParseClass.files)
        {
            JProperty file = json.Properties().First();
            send(url + "/" + Uri.EscapeDataString(file.Name), file.Value.ToObject<byte[]>(), answer => uri = (string)answer["url"], callback);
        }
        else
        {
            send(url, request(null), answer =>
            {
                json["objectId"] = answer["objectId"];
                json["createdAt"] = json["updatedAt"] = answer["createdAt"];
                uri = url + "/" + objectId;
            }, callback);
        }
    }

    /// <summary>Sends the fields to the stored object.</summary>
    public void Update(Action callback = null)
    {
        send(m_class.URL + "/" + objectId, request("PUT"), answer => json["updatedAt"] = answer["updatedAt"], callback);
    }

    public void Delete(Action callback = null)
    {
        send(m_class.URL + "/" + objectId, Encoding.UTF8.GetBytes(new JObject { { "_method", "DELETE" } }.ToString()), answer => { }, callback);
    }

    /// <summary>Reads the stored object objectId into json.</summary>
    internal void Fetch(string objectId, Action callback)
    {
        send(m_class.URL + "/" + objectId, null, answer => json = answer, callback);
    }

    /// <summary>The fields as a request body; method (PUT) goes as "_method", WWW only POSTs.</summary>
    private byte[] request(string method)
    {
        JObject body = new JObject();
        foreach (JProperty p in json.Properties().Where(p => p.Name != "objectId" && p.Name != "createdAt" && p.Name != "updatedAt"))
        {
            body.Add(p.Name, p.Value);
        }
        if (method != null)
        {
            body["_method"] = method;
        }
        return Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
    }

    private void send(string url, byte[] body, Action<JObject> onSuccess, Action callback)
    {
        UniParse.Instance.Call(url, body, (answer, err) =>
        {
            error = err;
            if (err == null)
            {
                onSuccess(answer);
            }
            if (callback != null)
            {
                callback();
            }
        });
    }
}
