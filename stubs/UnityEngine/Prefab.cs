// Stand-in for Unity: a prefab under Resources, a .prefab file in a plain JSON form:
// {"name": "...", "components": {"TypeName": {"member": value, ...}, ...}}. A value is a number, a
// bool or a string; an array of numbers for a Vector2, Vector3 or Color; a resource path for an
// asset member; an object of the same form for a member holding another prefab.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal static class Prefab
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static GameObject Read(string json)
		{
			using (var document = JsonDocument.Parse(json)) return Build(document.RootElement);
		}

		// An asset stays out of the scene and never wakes; Instantiate makes live copies of it.
		static GameObject Build(JsonElement e)
		{
			var go = new GameObject(e.GetProperty("name").GetString());
			Host.objects.Remove(go);
			go.activeSelfValue = false;
			foreach (var c in e.GetProperty("components").EnumerateObject())
			{
				var component = go.AddComponent(FindType(c.Name));
				if (component is MonoBehaviour b) b.awoken = true;
				foreach (var m in c.Value.EnumerateObject()) Set(component, m.Name, m.Value);
			}
			go.activeSelfValue = true;
			return go;
		}

		static Type FindType(string name)
		{
			return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
				.First(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t));
		}

		static void Set(Component c, string name, JsonElement v)
		{
			for (Type t = c.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(name, Members | BindingFlags.DeclaredOnly);
				if (f != null) { f.SetValue(c, Value(f.FieldType, v)); return; }
				var p = t.GetProperty(name, Members | BindingFlags.DeclaredOnly);
				if (p != null) { p.SetValue(c, Value(p.PropertyType, v)); return; }
			}
			throw new MissingMemberException(c.GetType().Name, name);
		}

		static object Value(Type type, JsonElement v)
		{
			if (v.ValueKind == JsonValueKind.Object) return Build(v);
			if (v.ValueKind == JsonValueKind.Array)
			{
				var n = v.EnumerateArray().Select(x => x.GetSingle()).ToArray();
				if (type == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1);
				if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
				return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
			}
			if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(v.GetString(), type);
			if (v.ValueKind == JsonValueKind.String) return v.GetString();
			return Convert.ChangeType(v.GetRawText(), type, CultureInfo.InvariantCulture);
		}
	}
}
