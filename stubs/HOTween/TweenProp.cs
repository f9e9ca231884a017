// Stand-in for the HOTween tweening library: the tweened value of one field or property, and the easing curves.
using System;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	/// <summary>
	/// One named field or property of a target, read and written by reflection. Supports float,
	/// int, Vector2, Vector3, Color and Rect.
	/// </summary>
	internal class TweenProp
	{
		private const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		private readonly object _target;
		private readonly PropertyInfo _property;
		private readonly FieldInfo _field;
		private readonly object _endValue;
		private readonly bool _relative;
		private object _from;
		private object _to;

		private TweenProp(object target, PropertyInfo property, FieldInfo field, object endValue, bool relative)
		{
			_target = target;
			_property = property;
			_field = field;
			_endValue = endValue;
			_relative = relative;
		}

		/// <summary>
		/// Null, with a warning, when the target has no such member or its type can't be tweened.
		/// </summary>
		internal static TweenProp Create(object target, string name, object endValue, bool relative)
		{
			var type = target == null ? null : target.GetType();
			var property = type == null ? null : type.GetProperty(name, FLAGS);
			var field = property == null && type != null ? type.GetField(name, FLAGS) : null;
			var memberType = property != null ? property.PropertyType : field != null ? field.FieldType : null;
			if (memberType == null || (property != null && !(property.CanRead && property.CanWrite)))
			{
				Debug.LogWarning("HOTween: " + type + " has no writable property or field '" + name + "'");
				return null;
			}
			if (!IsTweenable(memberType))
			{
				Debug.LogWarning("HOTween: can't tween '" + name + "' of type " + memberType);
				return null;
			}
			if (endValue != null && endValue.GetType() != memberType)
			{
				if (endValue is IConvertible && memberType.IsPrimitive) endValue = Convert.ChangeType(endValue, memberType);
				else if (endValue is Vector2 && memberType == typeof(Vector3)) endValue = (Vector3)(Vector2)endValue;
				else if (endValue is Vector3 && memberType == typeof(Vector2)) endValue = (Vector2)(Vector3)endValue;
				else
				{
					Debug.LogWarning("HOTween: '" + name + "' is " + memberType + ", not " + endValue.GetType());
					return null;
				}
			}
			return new TweenProp(target, property, field, endValue, relative);
		}

		private static bool IsTweenable(Type t)
		{
			return t == typeof(float) || t == typeof(int) || t == typeof(Vector2) || t == typeof(Vector3)
				|| t == typeof(Color) || t == typeof(Rect);
		}

		private object Value
		{
			get { return _property != null ? _property.GetValue(_target, null) : _field.GetValue(_target); }
			set
			{
				if (_property != null) _property.SetValue(_target, value, null);
				else _field.SetValue(_target, value);
			}
		}

		/// <summary>
		/// Takes the current value as the start.
		/// </summary>
		internal void Begin()
		{
			_from = Value;
			_to = _relative ? Combine(_from, _endValue, Activator.CreateInstance(_from.GetType()), 1f) : _endValue;
		}

		/// <summary>
		/// Sets the value at eased position e of loop number loop (non-zero only for Incremental
		/// loops, which shift both ends by the whole change once per loop).
		/// </summary>
		internal void Apply(float e, int loop)
		{
			var from = loop == 0 ? _from : Combine(_from, _to, _from, loop);
			var to = loop == 0 ? _to : Combine(_to, _to, _from, loop);
			Value = Combine(from, to, from, e);
		}

		/// <summary>
		/// a + (b - c) * k for each supported type.
		/// </summary>
		private static object Combine(object a, object b, object c, float k)
		{
			if (a is float) return (float)a + ((float)b - (float)c) * k;
			if (a is int) return (int)Math.Round((int)a + ((int)b - (int)c) * k);
			if (a is Vector2) return (Vector2)a + ((Vector2)b - (Vector2)c) * k;
			if (a is Vector3) return (Vector3)a + ((Vector3)b - (Vector3)c) * k;
			if (a is Color)
			{
				Color x = (Color)a, y = (Color)b, z = (Color)c;
				return new Color(x.r + (y.r - z.r) * k, x.g + (y.g - z.g) * k, x.b + (y.b - z.b) * k, x.a + (y.a - z.a) * k);
			}
			Rect p = (Rect)a, q = (Rect)b, r = (Rect)c;
			return new Rect(p.x + (q.x - r.x) * k, p.y + (q.y - r.y) * k, p.width + (q.width - r.width) * k, p.height + (q.height - r.height) * k);
		}
	}

	/// <summary>
	/// The easing curves on a 0..1 position. Each family is written as its In curve; Out mirrors
	/// it and InOut joins In on the first half to Out on the second.
	/// </summary>
	internal static class Ease
	{
		internal static float Evaluate(EaseType type, float t)
		{
			if (type == EaseType.Linear) return t;
			var family = ((int)type - 1) / 3;
			switch (((int)type - 1) % 3)
			{
				case 0:
					return In(family, t);
				case 1:
					return 1f - In(family, 1f - t);
				default:
					return t < 0.5f ? In(family, 2f * t) / 2f : 1f - In(family, 2f - 2f * t) / 2f;
			}
		}

		/// <summary>
		/// family follows EaseType: Sine, Quad, Cubic, Quart, Quint, Expo, Circ, Elastic, Back, Bounce.
		/// </summary>
		private static float In(int family, float t)
		{
			switch (family)
			{
				case 0:
					return 1f - Mathf.Cos(t * Mathf.PI / 2f);
				case 1:
				case 2:
				case 3:
				case 4:
					return Mathf.Pow(t, family + 1);
				case 5:
					return t <= 0f ? 0f : Mathf.Pow(2f, 10f * t - 10f);
				case 6:
					return 1f - Mathf.Sqrt(Mathf.Max(0f, 1f - t * t));
				case 7:
					if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
					return -Mathf.Pow(2f, 10f * t - 10f) * Mathf.Sin((10f * t - 10.75f) * (2f * Mathf.PI / 3f));
				case 8:
					const float S = 1.70158f;
					return (S + 1f) * t * t * t - S * t * t;
				default:
					return 1f - BounceOut(1f - t);
			}
		}

		private static float BounceOut(float t)
		{
			const float N = 7.5625f, D = 2.75f;
			if (t < 1f / D) return N * t * t;
			if (t < 2f / D) return N * (t -= 1.5f / D) * t + 0.75f;
			if (t < 2.5f / D) return N * (t -= 2.25f / D) * t + 0.9375f;
			return N * (t -= 2.625f / D) * t + 0.984375f;
		}
	}
}
