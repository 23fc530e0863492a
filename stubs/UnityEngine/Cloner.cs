// Stand-in for Unity's engine (UnityEngine): Instantiate as a deep copy of a hierarchy whose references point into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly object Skip = new object();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		internal static T Instantiate<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				// An original that is neither a GameObject nor a Component is only shallow-copied,
				// so its list and class fields still point at the original's objects. Unity copies
				// them through serialization.
				T o = (T)memberwiseClone.Invoke(original, null);
				o.name = original.name + "(Clone)";
				return o;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<(Component, Component)> pairs = new List<(Component, Component)>();
			GameObject copy = CopyTree(source, map, pairs);
			copy.name = source.name + "(Clone)";
			foreach ((Component from, Component to) in pairs) CopyFields(from, to, map, 0);
			if (parent != null) copy.transform.SetParentRaw(parent);
			if (placed)
			{
				copy.transform.position = position;
				copy.transform.rotation = rotation;
			}
			if (parent == null || !parent.gameObject.m_Template)
			{
				Engine.Enter(copy);
				Engine.SyncTree(copy);
			}
			return (T)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			GameObject go = new GameObject(src.name, true) { m_ActiveSelf = src.m_ActiveSelf, tag = src.tag, layer = src.layer };
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component d = go.AddRaw(c.GetType());
				map[c] = d;
				pairs.Add((c, d));
			}
			foreach (Transform child in src.transform.m_Children)
				if (!child.m_Destroyed) CopyTree(child.gameObject, map, pairs).transform.SetParentRaw(go.transform);
			return go;
		}

		// Unity's serialized fields (public or [SerializeField]); every field of the engine's and the stand-ins' own types
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour)) continue;
				bool all = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(Flags))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute)) || !(all || f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
					object v = Convert(f.GetValue(src), map, depth);
					if (v != Skip) f.SetValue(dst, v);
				}
			}
		}

		static object Convert(object v, Dictionary<Object, Object> map, int depth)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object m) ? m : o;
				case string _: return v;
				case Delegate _: return Skip;
				case Array a:
					{
						Array r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
						for (int i = 0; i < a.Length; i++)
						{
							object e = Convert(a.GetValue(i), map, depth);
							if (e == Skip) return Skip;
							r.SetValue(e, i);
						}
						return r;
					}
			}
			Type type = v.GetType();
			if (type.IsValueType) return v;
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList r = (IList)Activator.CreateInstance(type);
				foreach (object e in (IList)v)
				{
					object c = Convert(e, map, depth);
					if (c == Skip) return Skip;
					r.Add(c);
				}
				return r;
			}
			// [Serializable] classes of the game, and the stand-ins' own classes, are copied by value
			if ((type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly || type.Assembly == typeof(Object).Assembly) && depth < 8)
			{
				object r = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
					? Activator.CreateInstance(type, true) : memberwiseClone.Invoke(v, null);
				CopyFields(v, r, map, depth + 1);
				return r;
			}
			return Skip;
		}
	}
}
