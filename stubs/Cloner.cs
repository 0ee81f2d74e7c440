// Stand-in for the Unity engine's Instantiate: not Unity. A GameObject is cloned with its
// children and components; script fields that are public or [SerializeField] are copied, the
// engine components' own state is copied whole; references into the cloned hierarchy are
// pointed at the clones. Delegates, events and dictionaries are not copied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Clone(Object original)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceObject = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (sourceObject == null)
			{
				MethodInfo copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
				Object shallow = (Object)copy.Invoke(original, null);
				shallow.name = original.name + "(Clone)";
				return shallow;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool wasPrefab = Engine.makingPrefab;
			Engine.makingPrefab = false;
			GameObject root;
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			try { root = CloneObject(sourceObject, null, map, pairs); }
			finally { Engine.makingPrefab = wasPrefab; }
			root.name = sourceObject.name + "(Clone)";

			foreach (KeyValuePair<Component, Component> pair in pairs) CopyFields(pair.Key, pair.Value, map);
			foreach (KeyValuePair<Component, Component> pair in pairs)
			{
				MonoBehaviour mb = pair.Value as MonoBehaviour;
				if (mb != null) Engine.Register(mb, mb.gameObject.active);
			}
			return original is GameObject ? (Object)root : map[original];
		}

		static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject clone = new GameObject(source.name);
			map[source] = clone;
			map[source.transform] = clone.transform;
			clone.activeSelf = source.activeSelf;
			clone.layer = source.layer;
			if (parent != null) { clone.transform.parent = parent; }
			clone.transform.localPosition = source.transform.localPosition;
			clone.transform.localRotation = source.transform.localRotation;
			clone.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.attachedObject = clone;
				clone.components.Add(copy);
				if (copy is Behaviour) ((Behaviour)copy).isEnabled = ((Behaviour)c).isEnabled;
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in source.transform) CloneObject(child.gameObject, clone.transform, map, pairs);
			return clone;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!engineType && !field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) continue;
					if (field.IsNotSerialized || field.IsInitOnly && !engineType) continue;
					Type ft = field.FieldType;
					if (typeof(Delegate).IsAssignableFrom(ft)) continue;
					if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(Dictionary<,>)) continue;
					field.SetValue(to, Remap(field.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value) copy.Add(Remap(item, map));
				return copy;
			}
			// Other values, such as an instance of a plain [Serializable] class, are set as they
			// stand, so the original and the clone share that instance in this stub, unlike Unity,
			// which gives the clone its own copy of such a field.
			return value;
		}
	}
}
