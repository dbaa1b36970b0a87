// Stand-in for HOTween's Sequence: tweens and intervals on one timeline, played on Play().
using System;
using System.Collections.Generic;

namespace Holoville.HOTween
{
	public class SequenceParms : ABSTweenComponentParms<SequenceParms>
	{
	}

	public class Sequence : ABSTweenComponent
	{
		readonly List<KeyValuePair<float, ABSTweenComponent>> items = new List<KeyValuePair<float, ABSTweenComponent>>();

		public Sequence() : this(new SequenceParms())
		{
		}

		public Sequence(SequenceParms p_parms)
		{
			p_parms.Apply(this);
			HOTween.Add(this);
		}

		public float Insert(float p_time, IHOTweenComponent p_twMember)
		{
			var c = (ABSTweenComponent)p_twMember;
			HOTween.Remove(c);
			items.Add(new KeyValuePair<float, ABSTweenComponent>(p_time, c));
			return duration = Math.Max(duration, p_time + c.FullDuration);
		}

		public float Append(IHOTweenComponent p_twMember)
		{
			return Insert(duration, p_twMember);
		}

		public float AppendInterval(float p_duration)
		{
			return duration += p_duration;
		}

		public void Play()
		{
			playing = true;
		}

		internal override void Goto(float t)
		{
			foreach (var i in items)
				if (t >= i.Key)
					i.Value.Seek(t - i.Key);
		}

		internal override bool Has(object target)
		{
			return items.Exists(i => i.Value.Has(target));
		}

		internal override bool Destroyed()
		{
			return items.Exists(i => i.Value.Destroyed());
		}
	}
}
