// Stand-in for HOTween (Holoville): tweens and sequences, advanced by UnityEngine.Engine once a frame.
using System;
using System.Collections.Generic;

namespace Holoville.HOTween
{
	public static class HOTween
	{
		static readonly List<ABSTweenComponent> running = new List<ABSTweenComponent>();

		public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal)
		{
			return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal));
		}

		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			var t = new Tweener(p_target, p_duration, p_parms);
			running.Add(t);
			t.playing = true;
			return t;
		}

		public static void Complete(object p_idOrTarget)
		{
			foreach (var c in Find(p_idOrTarget))
				c.Complete();
		}

		/// <summary>
		/// Kill and Complete return nothing here, while HOTween's versions return the number of
		/// tweens they affected.
		/// </summary>
		public static void Kill(object p_idOrTarget)
		{
			foreach (var c in Find(p_idOrTarget))
				c.Kill();
		}

		static List<ABSTweenComponent> Find(object p)
		{
			return running.FindAll(c => p is string ? (string)p == c.id : c.Has(p));
		}

		internal static void Add(ABSTweenComponent c)
		{
			running.Add(c);
		}

		internal static void Remove(ABSTweenComponent c)
		{
			running.Remove(c);
		}

		internal static void Update(float dt)
		{
			foreach (var c in running.ToArray())
			{
				if (c.killed)
					continue;
				if (c.Destroyed())
					c.Kill();
				else if (c.playing)
					c.Seek(c.elapsed + dt);
			}
		}

		internal static void Reset()
		{
			running.Clear();
		}
	}

	public class TweenDelegate
	{
		public delegate void TweenCallback();
	}

	/// <summary>
	/// Only five ease types exist in this stub; HOTween itself also has sine, elastic, bounce and
	/// other curves.
	/// </summary>
	public enum EaseType
	{
		Linear,
		EaseOutQuad,
		EaseInOutCubic,
		EaseInBack,
		EaseOutBack
	}

	static class Ease
	{
		internal static float Apply(EaseType e, float t)
		{
			switch (e)
			{
				case EaseType.Linear: return t;
				case EaseType.EaseOutQuad: return t * (2 - t);
				case EaseType.EaseInOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - 4 * (1 - t) * (1 - t) * (1 - t);
				case EaseType.EaseInBack: return t * t * (2.70158f * t - 1.70158f);
				default: return 1 + (t - 1) * (t - 1) * (2.70158f * (t - 1) + 1.70158f);
			}
		}
	}

	public interface IHOTweenComponent
	{
	}

	public abstract class ABSTweenComponent : IHOTweenComponent
	{
		internal string id;
		internal int loops = 1;
		internal float duration, elapsed;
		internal bool playing, killed, completed;
		internal TweenDelegate.TweenCallback onComplete, onUpdate;

		internal float FullDuration
		{
			get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
		}

		internal abstract void Goto(float t);
		internal abstract bool Has(object target);
		internal abstract bool Destroyed();

		internal bool Seek(float t)
		{
			bool end = loops >= 0 && t >= FullDuration;
			if (end)
				t = FullDuration;
			if (Loop(elapsed) < (end ? loops - 1 : Loop(t)))
				Goto(duration);
			elapsed = t;
			Goto(end ? duration : t - Loop(t) * duration);
			if (onUpdate != null)
				onUpdate();
			if (!end)
				return completed = false;
			if (!completed)
			{
				completed = true;
				HOTween.Remove(this);
				if (onComplete != null)
					onComplete();
			}
			return true;
		}

		int Loop(float t)
		{
			return duration > 0 ? (int)(t / duration) : 0;
		}

		internal void Complete()
		{
			if (loops < 0 || killed)
				return;
			killed = true;
			Seek(FullDuration);
		}

		internal void Kill()
		{
			killed = true;
			HOTween.Remove(this);
		}
	}

	public abstract class ABSTweenComponentParms<T> where T : ABSTweenComponentParms<T>
	{
		string id;
		int loops = 1;
		TweenDelegate.TweenCallback onComplete, onUpdate;

		public T Id(string p_id)
		{
			id = p_id;
			return (T)this;
		}

		public T Loops(int p_loops)
		{
			loops = p_loops;
			return (T)this;
		}

		public T OnComplete(TweenDelegate.TweenCallback p_function)
		{
			onComplete = p_function;
			return (T)this;
		}

		public T OnUpdate(TweenDelegate.TweenCallback p_function)
		{
			onUpdate = p_function;
			return (T)this;
		}

		internal void Apply(ABSTweenComponent c)
		{
			c.id = id;
			c.loops = loops;
			c.onComplete = onComplete;
			c.onUpdate = onUpdate;
		}
	}
}
