// Stand-in for HOTween's Tweener and TweenParms: fields or properties (float, int, Vector3, Color) set by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.HOTween
{
	public class TweenParms : ABSTweenComponentParms<TweenParms>
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal EaseType ease = EaseType.EaseOutQuad;

		public TweenParms Prop(string p_propName, object p_endValOrPlugin)
		{
			props.Add(new KeyValuePair<string, object>(p_propName, p_endValOrPlugin));
			return this;
		}

		public TweenParms Ease(EaseType p_easeType)
		{
			ease = p_easeType;
			return this;
		}
	}

	public class Tweener : ABSTweenComponent
	{
		const BindingFlags Flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		readonly object target;
		readonly EaseType ease;
		readonly List<Member> members = new List<Member>();
		bool started;

		internal Tweener(object p_target, float p_duration, TweenParms p_parms)
		{
			target = p_target;
			duration = p_duration;
			ease = p_parms.ease;
			p_parms.Apply(this);
			foreach (var p in p_parms.props)
			{
				var info = (MemberInfo)target.GetType().GetProperty(p.Key, Flags) ?? target.GetType().GetField(p.Key, Flags);
				if (info == null)
					Debug.LogWarning("HOTween: " + target + " has no property " + p.Key);
				else
					members.Add(new Member { info = info, end = p.Value });
			}
		}

		internal override bool Has(object p_target)
		{
			return ReferenceEquals(target, p_target);
		}

		internal override bool Destroyed()
		{
			var o = target as UnityEngine.Object;
			return !ReferenceEquals(o, null) && o == null;
		}

		internal override void Goto(float t)
		{
			if (Destroyed())
				return;
			if (!started)
			{
				started = true;
				foreach (var m in members)
					m.start = m.Get(target);
			}
			float k = duration > 0 ? t / duration : 1;
			foreach (var m in members)
			{
				var plug = m.end as ABSTweenPlugin;
				float e = Ease.Apply(plug != null ? plug.ease : ease, k);
				if (plug == null)
				{
					m.Set(target, Lerp(m.start, m.end, e));
					continue;
				}
				// Plugins here only set the x or y of a Vector3 member from its start value;
				// HOTween's plugin set is much larger and includes PlugVector3Z.
				Vector3 from = (Vector3)m.start, now = (Vector3)m.Get(target);
				if (plug.axis == 0)
					now.x = from.x + (plug.end - from.x) * e;
				else
					now.y = from.y + (plug.end - from.y) * e;
				m.Set(target, now);
			}
		}

		static object Lerp(object a, object b, float e)
		{
			if (a is float)
				return (float)a + (Convert.ToSingle(b) - (float)a) * e;
			if (a is int)
				return (int)Math.Round((int)a + (Convert.ToSingle(b) - (int)a) * e);
			if (a is Vector3)
			{
				Vector3 u = (Vector3)a, v = (Vector3)b;
				return new Vector3(u.x + (v.x - u.x) * e, u.y + (v.y - u.y) * e, u.z + (v.z - u.z) * e);
			}
			if (a is Color)
			{
				Color u = (Color)a, v = (Color)b;
				return new Color(u.r + (v.r - u.r) * e, u.g + (v.g - u.g) * e, u.b + (v.b - u.b) * e, u.a + (v.a - u.a) * e);
			}
			// Only float, int, Vector3 and Color are interpolated here, and any other type throws;
			// HOTween also tweens types such as Vector2, Quaternion and Rect.
			throw new NotSupportedException("HOTween: cannot tween a " + a.GetType().Name);
		}

		class Member
		{
			internal MemberInfo info;
			internal object start, end;

			internal object Get(object target)
			{
				return info is PropertyInfo ? ((PropertyInfo)info).GetValue(target) : ((FieldInfo)info).GetValue(target);
			}

			internal void Set(object target, object value)
			{
				if (info is PropertyInfo)
					((PropertyInfo)info).SetValue(target, value);
				else
					((FieldInfo)info).SetValue(target, value);
			}
		}
	}
}

namespace Holoville.HOTween.Plugins
{
	public abstract class ABSTweenPlugin
	{
		internal int axis;
		internal float end;
		internal EaseType ease;
	}

	public class PlugVector3X : ABSTweenPlugin
	{
		public PlugVector3X(float p_endVal, EaseType p_easeType)
		{
			end = p_endVal;
			ease = p_easeType;
		}
	}

	public class PlugVector3Y : ABSTweenPlugin
	{
		public PlugVector3Y(float p_endVal, EaseType p_easeType)
		{
			axis = 1;
			end = p_endVal;
			ease = p_easeType;
		}
	}
}
