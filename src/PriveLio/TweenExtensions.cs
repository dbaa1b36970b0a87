/*
 * Extension methods that build HOTween tweens on a GameObject's transform or on its tk2d color
 * components, each returning the tween or sequence so the caller can chain or stop it. Bounce and
 * ShakeRot do not tween the transform directly: they tween a private Progress counter linearly
 * from 0 to 1 and compute the transform on each update. The Fade family puts one color tween per
 * component at time 0 into a Sequence and starts it.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

namespace PriveLio
{
	/// <summary>
	/// HOTween animations on a GameObject. Fades act on the tk2d sprites and text meshes of the
	/// object (and its children for the Recursively versions); FadeIn also activates the object.
	/// </summary>
	public static class TweenExtensions
	{
		/// <summary>
		/// Holds a float field that HOTween can tween by name; the update closures read its value
		/// on each frame.
		/// </summary>
		class Progress
		{
			public float value;
		}

		/// <summary>
		/// Scale starts at zero, and the EaseOutBack overshoot grows the object briefly past full
		/// size before it settles at one.
		/// </summary>
		public static Tweener Popup(this GameObject go, float duration = 0.5f)
		{
			go.transform.localScale = Vector3.zero;
			return HOTween.To(go.transform, duration, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
		}

		/// <summary>
		/// The fade and the scale pop run together over the same duration, but only the scale tween
		/// is returned, so the fade sequence cannot be stopped through the result.
		/// </summary>
		public static Tweener PopupFadeIn(this GameObject go, float duration = 0.5f)
		{
			go.FadeIn(duration);
			return go.Popup(duration);
		}

		/// <summary>
		/// count hops of height strength over duration, then back in place.
		/// </summary>
		public static Tweener Bounce(this GameObject go, float duration, int count, float strength, Action callback = null)
		{
			Transform t = go.transform;
			Vector3 origin = t.localPosition;
			Progress p = new Progress();
			// The height is strength·|sin(value·π·count)|, which makes count arches: with count 2,
			// the peaks fall at value 0.25 and 0.75, and the height is back at zero at 0.5 and 1.
			return HOTween.To(p, duration, new TweenParms().Prop("value", 1f).Ease(EaseType.Linear)
				.OnUpdate(() =>
				{
					// go != null uses Unity's check for destroyed objects, so once the object is
					// destroyed the tween keeps running but no longer touches the transform.
					if (go != null)
						t.localPosition = origin + Vector3.up * strength * Math.Abs((float)Math.Sin(p.value * Math.PI * count));
				})
				.OnComplete(() =>
				{
					// Restores the position recorded when the tween was built, then calls callback
					// even if the object has been destroyed.
					if (go != null)
						t.localPosition = origin;
					if (callback != null)
						callback();
				}));
		}

		/// <summary>
		/// Shakes around z by up to strength degrees, fading out to upright.
		/// </summary>
		public static Tweener ShakeRot(this GameObject go, float duration, float strength)
		{
			Transform t = go.transform;
			Progress p = new Progress();
			return HOTween.To(p, duration, new TweenParms().Prop("value", 1f).Ease(EaseType.Linear)
				.OnUpdate(() =>
				{
					// The amplitude strength·(1−value) shrinks linearly while sin(value·8π) makes
					// four full swings; for example, strength 10 at value 0.0625 gives
					// 10·0.9375·sin(π/2) ≈ 9.4 degrees. Only z is set, so any x or y rotation is
					// reset to zero.
					if (go != null)
						t.localRotation = Quaternion.Euler(0, 0, strength * (1 - p.value) * (float)Math.Sin(p.value * Math.PI * 8));
				}));
		}

		public static Tweener Rotate(this GameObject go, float angle, float duration)
		{
			// The target is computed once from the current angles, so calling Rotate again during
			// a rotation adds angle to the partly turned value.
			return HOTween.To(go.transform, duration, new TweenParms().Prop("eulerAngles", go.transform.eulerAngles + new Vector3(0, 0, angle)).Ease(EaseType.Linear));
		}

		public static Sequence FadeIn(this GameObject go, float duration)
		{
			go.SetActive(true);
			return Fade(go, duration, true, false);
		}

		/// <summary>
		/// The object stays active at alpha 0; nothing here deactivates it.
		/// </summary>
		public static Sequence FadeOut(this GameObject go, float duration)
		{
			return Fade(go, duration, false, false);
		}

		public static Sequence FadeInRecursively(this GameObject go, float duration)
		{
			// Activation comes first because GetComponentsInChildren without includeInactive skips
			// inactive objects, so an inactive root would give nothing to fade. Children that are
			// inactive themselves are still skipped.
			go.SetActive(true);
			return Fade(go, duration, true, true);
		}

		public static Sequence FadeOutRecursively(this GameObject go, float duration)
		{
			return Fade(go, duration, false, true);
		}

		static Sequence Fade(GameObject go, float duration, bool fadeIn, bool recursively)
		{
			Sequence seq = new Sequence();
			// The non-recursive form fades only the components on go itself.
			foreach (tk2dSprite sprite in recursively ? go.GetComponentsInChildren<tk2dSprite>() : go.GetComponents<tk2dSprite>())
			{
				// A fade-in forces alpha to 0 first, so it always runs from 0 to 1; a fade-out
				// starts from the current alpha. Both keep the current RGB.
				if (fadeIn)
					sprite.color = Alpha(sprite.color, 0);
				// Every tween is inserted at time 0, so all of them run in parallel and the
				// sequence lasts duration.
				seq.Insert(0, HOTween.To(sprite, duration, "color", Alpha(sprite.color, fadeIn ? 1 : 0)));
			}
			foreach (tk2dTextMesh text in recursively ? go.GetComponentsInChildren<tk2dTextMesh>() : go.GetComponents<tk2dTextMesh>())
			{
				if (fadeIn)
					text.color = Alpha(text.color, 0);
				seq.Insert(0, HOTween.To(text, duration, "color", Alpha(text.color, fadeIn ? 1 : 0)));
			}
			// A Sequence does not advance until Play is called, unlike tweens made by HOTween.To.
			seq.Play();
			return seq;
		}

		/// <summary>
		/// Color is a struct, so the caller's value is not changed; for example, Alpha((1, 0.5, 0,
		/// 1), 0) gives (1, 0.5, 0, 0).
		/// </summary>
		static Color Alpha(Color color, float alpha)
		{
			color.a = alpha;
			return color;
		}
	}
}
