using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Pulses the object's scale up and down while enabled; disabling puts the scale back.
/// </summary>
public class AnimateScaleUpAndDown : MonoBehaviour
{
	public float scale = 1.15f;
	public float period = 0.8f;

	Vector3 origin;
	float time;

	void OnEnable()
	{
		origin = transform.localScale;
		time = 0;
	}

	void Update()
	{
		time += Time.deltaTime;
		transform.localScale = origin * (1 + (scale - 1) * (float)System.Math.Abs(System.Math.Sin(time * System.Math.PI / period)));
	}

	void OnDisable()
	{
		transform.localScale = origin;
	}
}

/// <summary>
/// Pops the popup up from half size whenever it is shown; ShowDuration is how long that takes.
/// </summary>
public class PopupAnimation : MonoBehaviour
{
	public float ShowDuration = 0.5f;

	Vector3 origin;
	bool stored;

	void OnEnable()
	{
		if (!stored)
			origin = transform.localScale;
		stored = true;
		HOTween.Kill(transform);
		transform.localScale = origin * 0.5f;
		HOTween.To(transform, ShowDuration, new TweenParms().Prop("localScale", origin).Ease(EaseType.EaseOutBack));
	}
}
