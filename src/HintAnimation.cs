using UnityEngine;

/// <summary>
/// Makes a shown hint piece blink by pulsing the alpha of its sprites; back to the shadow alpha
/// when disabled.
/// </summary>
public class HintAnimation : MonoBehaviour
{
	const float baseAlpha = 0.4f;
	float time;

	void OnEnable()
	{
		time = 0;
	}

	void Update()
	{
		time += Time.deltaTime;
		SetAlpha(baseAlpha + 0.3f * (float)System.Math.Sin(time * System.Math.PI * 2));
	}

	void OnDisable()
	{
		SetAlpha(baseAlpha);
	}

	void SetAlpha(float alpha)
	{
		foreach (var sprite in GetComponentsInChildren<tk2dSprite>(true))
		{
			Color color = sprite.color;
			color.a = alpha;
			sprite.color = color;
		}
	}
}
