// Stand-in for Unity prefabs: a view file `<path>.prefab` under Resources (JSON) describes the object tree that
// Resources.Load<GameObject> returns as an asset (nothing runs on it until it is instantiated):
//   { "name": "X", "active": true, "layer": 5, "position": [0, 0], "scale": [4000, 4000],
//     "components": [ { "type": "UILabel", "enabled": true, "fields": { "text": "Hi", "m_target": "#Child/Sub" } } ],
//     "children": [ { "name": "Child", ... } ] }
// A field or property is set by name. A value for a UnityEngine.Object field is a reference: "#path" is the object at
// that path below the view's root ("#" is the root; for a component field, that object's component of the field's
// type), any other text loads that asset from Resources. Lists and arrays of references work the same way. A value
// of a [Serializable] class (e.g. an EventDelegate: { "mTarget": "#Child", "mMethodName": "onClick" }) is set field
// by field, as Unity serializes it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	static class Views
	{
		static readonly Dictionary<string, GameObject> s_loaded = new Dictionary<string, GameObject>();
		static Dictionary<string, Type> s_types;

		internal static GameObject Load(string path) {
			if (s_loaded.TryGetValue(path, out GameObject go) && go != null) return go;
			string file = Path.Combine(Resources.Root, path + ".prefab");
			if (!File.Exists(file)) return null;
			JObject json = JObject.Parse(File.ReadAllText(file));
			var fields = new List<Action>();
			go = Build(json, null, fields);
			go.name = Path.GetFileName(path);
			foreach (Action set in fields) set();
			return s_loaded[path] = go;
		}

		static GameObject Build(JObject json, GameObject parent, List<Action> fields) {
			GameObject go = new GameObject((string)json["name"] ?? "GameObject", true);
			if (parent != null) { go.transform.m_parent = parent.transform; parent.transform.m_children.Add(go.transform); }
			go.m_activeSelf = (bool?)json["active"] ?? true;
			go.layer = (int?)json["layer"] ?? 0;
			if (json["position"] is JArray p) go.transform.localPosition = new Vector3((float)p[0], (float)p[1], p.Count > 2 ? (float)p[2] : 0f);
			if (json["scale"] is JArray s) go.transform.localScale = new Vector3((float)s[0], (float)s[1], 1f);
			foreach (JObject c in json["components"]?.Children<JObject>() ?? Enumerable.Empty<JObject>()) {
				Component comp = (Component)Activator.CreateInstance(TypeOf((string)c["type"]), true);
				comp.m_gameObject = go;
				go.m_components.Add(comp);
				if (comp is Behaviour b && c["enabled"] != null) b.enabled = (bool)c["enabled"];
				if (c["fields"] is JObject values)
					foreach (JProperty v in values.Properties()) fields.Add(() => Set(comp, v.Name, v.Value, go.transform.root.gameObject));
			}
			foreach (JObject child in json["children"]?.Children<JObject>() ?? Enumerable.Empty<JObject>()) Build(child, go, fields);
			return go;
		}

		static Type TypeOf(string name) {
			if (s_types == null)
				s_types = AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name == "Assembly-CSharp" || a == typeof(Views).Assembly)
					.SelectMany(a => a.GetTypes()).Where(t => typeof(Component).IsAssignableFrom(t))
					.GroupBy(t => t.FullName).ToDictionary(g => g.Key, g => g.First());
			if (s_types.TryGetValue(name, out Type type)) return type;
			throw new InvalidDataException("View component type not found: " + name);
		}

		static void Set(object comp, string name, JToken value, GameObject root) {
			for (Type t = comp.GetType(); t != null; t = t.BaseType) {
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				FieldInfo f = t.GetField(name, flags);
				if (f != null) { f.SetValue(comp, Value(value, f.FieldType, root)); return; }
				// A writable property is also set by name here. Unity's serialization sets fields
				// only.
				PropertyInfo p = t.GetProperty(name, flags);
				if (p != null && p.CanWrite) { p.SetValue(comp, Value(value, p.PropertyType, root)); return; }
			}
			// An unknown name stops the whole load. Unity quietly drops serialized data that has
			// no matching field.
			throw new InvalidDataException(comp.GetType().Name + " has no field " + name);
		}

		static object Value(JToken value, Type type, GameObject root) {
			if (value.Type == JTokenType.Null) return null;
			if (typeof(Object).IsAssignableFrom(type)) return Reference((string)value, type, root);
			if (value is JObject fields && type.IsDefined(typeof(SerializableAttribute), false)) {
				object o = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				foreach (JProperty v in fields.Properties()) Set(o, v.Name, v.Value, root);
				return o;
			}
			Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
			if (element != null && (typeof(Object).IsAssignableFrom(element) || element.IsDefined(typeof(SerializableAttribute), false))) {
				object[] items = value.Select(v => Value(v, element, root)).ToArray();
				if (type.IsArray) { Array a = Array.CreateInstance(element, items.Length); items.CopyTo(a, 0); return a; }
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object o in items) list.Add(o);
				return list;
			}
			return value.ToObject(type);
		}

		static Object Reference(string text, Type type, GameObject root) {
			if (!text.StartsWith("#")) return Resources.Load(text, type);
			Transform t = text.Length == 1 ? root.transform : root.transform.Find(text.Substring(1));
			if (t == null) throw new InvalidDataException("View reference not found: " + text);
			if (type == typeof(GameObject) || type == typeof(Object)) return t.gameObject;
			if (type == typeof(Transform)) return t;
			return t.gameObject.GetComponent(type);
		}
	}
}
