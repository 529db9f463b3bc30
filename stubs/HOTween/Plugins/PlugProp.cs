// Stand-in for HOTween v1's value plugins (Holoville.HOTween.Plugins): moves one field or property of any object.
using System;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween.Plugins {
	// float, Vector2, Vector3 and Color values; a Quaternion property takes a Vector3 of euler angles
	internal sealed class PlugProp {
		readonly PropertyInfo prop;
		readonly FieldInfo field;
		readonly Type type;
		readonly object endVal;
		float[] from, to;

		PlugProp (PropertyInfo prop, FieldInfo field, object endVal) {
			this.prop = prop;
			this.field = field;
			this.endVal = endVal;
			type = prop != null ? prop.PropertyType : field.FieldType;
		}

		internal static PlugProp Create (object target, string name, object endVal) {
			const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
			for (Type t = target.GetType(); t != null; t = t.BaseType) {
				PropertyInfo p = t.GetProperty(name, flags);
				if (p != null && p.CanWrite) return new PlugProp(p, null, endVal);
				FieldInfo f = t.GetField(name, flags);
				if (f != null) return new PlugProp(null, f, endVal);
			}
			Debug.Log("HOTween: " + target.GetType().Name + " has no field or property \"" + name + "\"");
			return null;
		}

		internal void StartTo (object target) {
			from = Values(Get(target));
			to = Values(endVal);
		}

		internal void StartFrom (object target) {
			to = Values(Get(target));
			from = Values(endVal);
			Apply(target, 0f);
		}

		internal void Apply (object target, float e) {
			float[] v = new float[from.Length];
			for (int i = 0; i < v.Length; i++) v[i] = from[i] + (to[i] - from[i]) * e;
			object val;
			// Only float, Vector2, Vector3 and Color get a branch of their own here, and every
			// other type is set as a Quaternion; HOTween has separate plugins for further types
			// such as int, Rect and string.
			if (type == typeof(float)) val = v[0];
			else if (type == typeof(Vector2)) val = new Vector2(v[0], v[1]);
			else if (type == typeof(Vector3)) val = new Vector3(v[0], v[1], v[2]);
			else if (type == typeof(Color)) val = new Color(v[0], v[1], v[2], v[3]);
			else val = Quaternion.Euler(v[0], v[1], v[2]);
			if (prop != null) prop.SetValue(target, val);
			else field.SetValue(target, val);
		}

		object Get (object target) {
			return prop != null ? prop.GetValue(target) : field.GetValue(target);
		}

		static float[] Values (object v) {
			switch (v) {
				case Vector2 a: return new[] { a.x, a.y };
				case Vector3 a: return new[] { a.x, a.y, a.z };
				case Color c: return new[] { c.r, c.g, c.b, c.a };
				case Quaternion q: return Values(q.eulerAngles);
				default: return new[] { Convert.ToSingle(v) };
			}
		}
	}
}
