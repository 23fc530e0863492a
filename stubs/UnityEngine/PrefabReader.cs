// Stand-in for Unity's engine (UnityEngine): reads the subset of Unity's YAML prefab format that the game's prefabs use into a template.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal static class PrefabReader
	{
		class Doc { public int classId; public long id; public Dictionary<string, object> body; public Object obj; }
		struct Line { public int indent; public string text; }

		// built-in components by Unity class ID
		static readonly Dictionary<int, Type> s_BuiltIn = new Dictionary<int, Type>
		{
			{ 20, typeof(Camera) }, { 23, typeof(MeshRenderer) }, { 65, typeof(BoxCollider) }, { 82, typeof(AudioSource) },
			{ 95, typeof(Animator) }, { 108, typeof(Light) }, { 111, typeof(Animation) }, { 135, typeof(SphereCollider) },
			{ 198, typeof(ParticleSystem) },
		};
		static readonly Dictionary<string, Type> s_Scripts = new Dictionary<string, Type>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// the root object of the file, as an inactive-in-scene template
		internal static GameObject Read(string file)
		{
			List<Doc> docs = Parse(File.ReadAllLines(file));
			Dictionary<long, Doc> byId = new Dictionary<long, Doc>();
			foreach (Doc d in docs) byId[d.id] = d;
			foreach (Doc d in docs)
			{
				if (d.classId != 1) continue;
				GameObject go = new GameObject(Str(d.body, "m_Name") ?? "", true);
				go.m_ActiveSelf = Str(d.body, "m_IsActive") != "0";
				go.tag = Str(d.body, "m_TagString") ?? "Untagged";
				go.layer = int.TryParse(Str(d.body, "m_Layer"), out int layer) ? layer : 0;
				d.obj = go;
			}
			List<Doc> transforms = new List<Doc>(), components = new List<Doc>();
			foreach (Doc d in docs)
			{
				if (d.classId == 1 || !(Ref(d.body, "m_GameObject", byId) is GameObject go)) continue;
				// Class 224 is Unity's RectTransform, but this stub reads it as a plain Transform,
				// so its anchors, pivot and size are dropped.
				if (d.classId == 4 || d.classId == 224)
				{
					Transform t = go.transform;
					d.obj = t;
					if (d.body.TryGetValue("m_LocalPosition", out object p)) t.localPosition = (Vector3)Convert(p, typeof(Vector3), byId);
					if (d.body.TryGetValue("m_LocalRotation", out object r)) t.localRotation = (Quaternion)Convert(r, typeof(Quaternion), byId);
					if (d.body.TryGetValue("m_LocalScale", out object s)) t.localScale = (Vector3)Convert(s, typeof(Vector3), byId);
					transforms.Add(d);
					continue;
				}
				// Scripts are looked up by the class name in m_EditorClassIdentifier rather than
				// by the m_Script GUID that Unity resolves. Components whose class ID is not in
				// s_BuiltIn are dropped, as are documents without an m_GameObject reference, which
				// the check above skips; Unity loads both.
				Type type = d.classId == 114 ? Script(Str(d.body, "m_EditorClassIdentifier")) : s_BuiltIn.GetValueOrDefault(d.classId);
				if (type == null) continue;
				d.obj = go.AddRaw(type);
				components.Add(d);
			}
			GameObject root = null;
			foreach (Doc d in transforms)
			{
				Transform t = (Transform)d.obj;
				if (Ref(d.body, "m_Father", byId) is Transform father) t.SetParentRaw(father);
				else root ??= t.gameObject;
			}
			// fields last, so that references to any object of the file resolve
			foreach (Doc d in components)
				foreach (KeyValuePair<string, object> kv in d.body)
					if (kv.Key != "m_GameObject" && kv.Key != "m_Script" && kv.Key != "m_EditorClassIdentifier")
						SetMember(d.obj, d.classId == 114 ? kv.Key : BuiltInName(kv.Key), kv.Value, byId);
			return root;
		}

		// "Assembly-CSharp::ClassName" -> the component class of that name in any loaded assembly
		static Type Script(string id)
		{
			if (string.IsNullOrEmpty(id)) return null;
			string name = id.Contains("::") ? id.Substring(id.IndexOf("::") + 2) : id;
			if (s_Scripts.TryGetValue(name, out Type found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && (t.FullName == name || t.Name == name) && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
				if (found != null) break;
			}
			if (found == null) Debug.LogWarning("Prefab script class not found: " + id);
			return s_Scripts[name] = found;
		}

		// m_Center -> center, "field of view" -> fieldOfView
		static string BuiltInName(string key)
		{
			if (key.StartsWith("m_")) key = key.Substring(2);
			string[] words = key.Split(' ');
			string name = char.ToLowerInvariant(words[0][0]) + words[0].Substring(1);
			for (int i = 1; i < words.Length; i++) name += char.ToUpperInvariant(words[i][0]) + words[i].Substring(1);
			return name;
		}

		// a serialized field of that name, else a settable property
		static void SetMember(object target, string name, object node, Dictionary<long, Doc> byId)
		{
			try
			{
				// Any field with this name, public or private, and any settable property gets
				// filled here. Unity's serializer fills only public or [SerializeField] fields of
				// a script.
				for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
				{
					FieldInfo f = t.GetField(name, Flags);
					if (f != null && !f.IsStatic && !f.IsInitOnly)
					{
						object v = Convert(node, f.FieldType, byId);
						if (v != Skip) f.SetValue(target, v);
						return;
					}
					PropertyInfo p = t.GetProperty(name, Flags);
					if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0)
					{
						object v = Convert(node, p.PropertyType, byId);
						if (v != Skip) p.SetValue(target, v);
						return;
					}
				}
			}
			catch (Exception e) { Debug.LogWarning("Prefab field " + name + " of " + target.GetType().Name + ": " + e.Message); }
		}

		static readonly object Skip = new object();

		static object Convert(object node, Type type, Dictionary<long, Doc> byId)
		{
			string s = node as string;
			if (type == typeof(string)) return s ?? Skip;
			if (type == typeof(bool)) return s == "1" || s == "true" || s == "True";
			if (type.IsEnum) return s == null ? Skip : long.TryParse(s, out long n) ? Enum.ToObject(type, n) : Enum.Parse(type, s);
			if (type.IsPrimitive) return s == null ? Skip : System.Convert.ChangeType(double.Parse(s, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(type))
			{
				Object o = Ref(node, byId);
				if (o == null || type.IsInstanceOfType(o)) return o;
				GameObject go = o as GameObject ?? (o as Component)?.gameObject;
				return type == typeof(GameObject) ? go : go.GetComponent(type);
			}
			if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				List<object> items = node as List<object> ?? new List<object>();
				IList list = type.IsArray ? Array.CreateInstance(elem, items.Count) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < items.Count; i++)
				{
					object v = Convert(items[i], elem, byId);
					if (v == Skip) v = null;
					if (type.IsArray) list[i] = v; else list.Add(v);
				}
				return list;
			}
			// types made from a plain value (e.g. the anti-cheat ones)
			if (s != null)
				foreach (MethodInfo m in type.GetMethods(BindingFlags.Static | BindingFlags.Public))
				{
					if (m.Name != "op_Implicit" || m.ReturnType != type) continue;
					Type from = m.GetParameters()[0].ParameterType;
					if (from.IsPrimitive || from == typeof(string)) return m.Invoke(null, new[] { Convert(s, from, byId) });
				}
			// structs (vectors, colours), serializable classes and the stand-ins' classes, field by field
			if (node is Dictionary<string, object> map && (type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(Object).Assembly))
			{
				object v = Activator.CreateInstance(type, true);
				foreach (KeyValuePair<string, object> kv in map) SetMember(v, kv.Key, kv.Value, byId);
				return v;
			}
			return Skip;
		}

		static string Str(Dictionary<string, object> map, string key) => map.TryGetValue(key, out object v) ? v as string : null;
		static Object Ref(Dictionary<string, object> map, string key, Dictionary<long, Doc> byId) => map.TryGetValue(key, out object v) ? Ref(v, byId) : null;
		// {fileID: ID} of an object of the same file; 0 or an outside asset gives null
		static Object Ref(object node, Dictionary<long, Doc> byId) =>
			node is Dictionary<string, object> m && m.TryGetValue("fileID", out object id) && long.TryParse(id as string, out long n) && byId.TryGetValue(n, out Doc d) ? d.obj : null;

		// ---- the YAML subset: "--- !u!CLASS &ID" documents of nested maps, "- " lists and flow {a: b} maps ----
		static List<Doc> Parse(string[] lines)
		{
			List<Doc> docs = new List<Doc>();
			Doc cur = null;
			List<Line> body = new List<Line>();
			void Flush()
			{
				if (cur == null) return;
				int i = 1;
				cur.body = body.Count > 1 ? ParseBlock(body, ref i, body[1].indent) as Dictionary<string, object> : null;
				cur.body ??= new Dictionary<string, object>();
				docs.Add(cur);
			}
			foreach (string raw in lines)
			{
				if (raw.StartsWith("---"))
				{
					Flush();
					string[] parts = raw.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					cur = new Doc { classId = int.Parse(parts[1].Substring(3)), id = long.Parse(parts[2].Substring(1)) };
					body = new List<Line>();
				}
				else if (cur != null && raw.Trim().Length > 0)
					body.Add(new Line { indent = raw.Length - raw.TrimStart(' ').Length, text = raw.Trim() });
			}
			Flush();
			return docs;
		}

		static bool IsItem(string t) => t == "-" || t.StartsWith("- ");
		static int KeyColon(string t)
		{
			if (t.StartsWith("{") || t.StartsWith("[") || t.StartsWith("'") || t.StartsWith("\"")) return -1;
			int c = t.IndexOf(": ");
			return c >= 0 ? c : t.EndsWith(":") ? t.Length - 1 : -1;
		}

		static object ParseBlock(List<Line> ls, ref int i, int indent)
		{
			if (IsItem(ls[i].text))
			{
				List<object> list = new List<object>();
				while (i < ls.Count && ls[i].indent == indent && IsItem(ls[i].text))
				{
					string item = ls[i].text.Substring(1).Trim();
					if (item.Length > 0 && KeyColon(item) >= 0)
					{
						// a map item: its first key is on the "- " line
						ls[i] = new Line { indent = indent + 2, text = item };
						list.Add(ParseBlock(ls, ref i, indent + 2));
					}
					else if (item.Length == 0 && ++i < ls.Count && ls[i].indent > indent) list.Add(ParseBlock(ls, ref i, ls[i].indent));
					else { if (item.Length > 0) i++; list.Add(Scalar(item)); }
				}
				return list;
			}
			Dictionary<string, object> map = new Dictionary<string, object>();
			while (i < ls.Count && ls[i].indent == indent && !IsItem(ls[i].text))
			{
				string t = ls[i].text;
				int c = KeyColon(t);
				i++;
				if (c < 0) continue;
				string key = t.Substring(0, c).Trim(), rest = t.Substring(c + 1).Trim();
				if (rest.Length > 0)
				{
					// a long value continues on deeper lines
					while (i < ls.Count && ls[i].indent > indent) rest += " " + ls[i++].text;
					map[key] = Scalar(rest);
				}
				else if (i < ls.Count && (ls[i].indent > indent || ls[i].indent == indent && IsItem(ls[i].text))) map[key] = ParseBlock(ls, ref i, ls[i].indent);
				else map[key] = "";
			}
			return map;
		}

		static object Scalar(string s)
		{
			if (s.StartsWith("{") && s.EndsWith("}"))
			{
				Dictionary<string, object> map = new Dictionary<string, object>();
				foreach (string part in s.Substring(1, s.Length - 2).Split(','))
				{
					int c = part.IndexOf(':');
					if (c > 0) map[part.Substring(0, c).Trim()] = Scalar(part.Substring(c + 1).Trim());
				}
				return map;
			}
			if (s.StartsWith("[") && s.EndsWith("]"))
			{
				List<object> list = new List<object>();
				foreach (string part in s.Substring(1, s.Length - 2).Split(','))
					if (part.Trim().Length > 0) list.Add(Scalar(part.Trim()));
				return list;
			}
			if (s.Length >= 2 && s.StartsWith("'") && s.EndsWith("'")) return s.Substring(1, s.Length - 2).Replace("''", "'");
			if (s.Length >= 2 && s.StartsWith("\"") && s.EndsWith("\"")) return JsonSerializer.Deserialize<string>(s);
			return s;
		}
	}
}
