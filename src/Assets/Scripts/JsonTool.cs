/*
 * Serializes with Newtonsoft defaults and deserializes with one extra converter, so any settings
 * type exposing a public static TryParse(string, out T) may be written either as text or as a JSON
 * object.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

// JSON text <-> objects (settings files, saved lists, server answers), through Newtonsoft.Json.
public static class JsonTool
{
	static readonly JsonConverter[] m_converters = { new ParsedTextConverter() };

	public static string Serialize(object obj)
	{
		return JsonConvert.SerializeObject(obj);
	}

	public static T Deserialize<T>(string json)
	{
		return JsonConvert.DeserializeObject<T>(json, m_converters);
	}

	// Settings files write a reward, mission or condition as the text its type's TryParse(string, out T) reads ("REWARD_COIN-200").
	class ParsedTextConverter : JsonConverter
	{
		public override bool CanWrite { get { return false; } }

		static MethodInfo tryParse(Type type)
		{
			return type.GetMethod("TryParse", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string), type.MakeByRefType() }, null);
		}

		public override bool CanConvert(Type objectType)
		{
			// Primitives, which have their own TryParse, and strings are left to Newtonsoft's own
			// handling.
			return !objectType.IsPrimitive && objectType != typeof(string) && tryParse(objectType) != null;
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
				return null;
			if (reader.TokenType == JsonToken.StartObject)
			{
				// An object token is read field by field into a new instance, which needs a
				// parameterless constructor.
				object result = Activator.CreateInstance(objectType);
				serializer.Populate(JObject.Load(reader).CreateReader(), result);
				return result;
			}
			// Scalar tokens become invariant text first, so a number 200 reaches TryParse as
			// "200"; the parsed value comes back in args[1].
			object[] args = { Convert.ToString(reader.Value, System.Globalization.CultureInfo.InvariantCulture), null };
			if (!(bool)tryParse(objectType).Invoke(null, args))
				throw new JsonSerializationException("Can't read " + objectType.Name + " from \"" + args[0] + "\" at " + reader.Path);
			return args[1];
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}
	}
}
