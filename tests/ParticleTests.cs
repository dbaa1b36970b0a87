/*
 * Checks the background particles. There are ten sprites under the Particle object, and all but
 * the first start below the camera's bottom edge. They move upward over time and are gone once the
 * scene leaves for a package. One that passes the top edge is sent back below it.
 */
using System.Linq;
using Xunit;
using UnityEngine;

public class ParticleTests : GameTest
{
	/// <summary>
	/// Collects the sprite transforms anew on each call, so an empty result shows the sprites were
	/// destroyed.
	/// </summary>
	static Transform[] Particles() => Find<ParticleAnimation>("Particle").GetComponentsInChildren<tk2dSprite>().Select(s => s.transform).ToArray();

	[Fact]
	public void BackgroundParticlesRiseAndGoWhenDisabled()
	{
		var particles = Particles();
		Assert.Equal(10, particles.Length);
		// Converting the screen origin gives the world y of the screen's bottom edge.
		float bottom = Find<ParticleAnimation>("Particle").cam.ScreenToWorldPoint(Vector3.zero).y;
		Assert.All(particles.Skip(1), p => Assert.True(p.localPosition.y < bottom));
		float first = particles[0].localPosition.y, second = particles[1].localPosition.y;
		Engine.Run(3);
		Assert.True(particles[0].localPosition.y > first && particles[1].localPosition.y > second);
		SkipFirstRun();
		Host.Press("_SceneRoot/PackageScene/packageRoot/package0", "OnClick_Self");
		Assert.Empty(Particles());
	}

	// A particle that reached the top starts again from below at the next 1.8 s check.
	[Fact]
	public void ParticleAtTopRestartsFromBelow()
	{
		// Negating the bottom edge gives the top edge, which assumes the camera is centred on y =
		// 0.
		float top = -Find<ParticleAnimation>("Particle").cam.ScreenToWorldPoint(Vector3.zero).y;
		Engine.Run(18);
		Transform done = null;
		// Ticks at 30 frames a second for up to 3000 frames (100 s) until some particle is more
		// than 0.99 above the top.
		for (int i = 0; i < 3000 && done == null; i++)
		{
			Engine.Tick(1 / 30f);
			done = Particles().FirstOrDefault(p => p.localPosition.y > top + 0.99f);
		}
		Assert.NotNull(done);
		Assert.Equal(top + 1, done.localPosition.y, 1);
		Engine.Run(1.8f);
		Assert.True(done.localPosition.y < 0);
	}
}
