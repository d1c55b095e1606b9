/*
 * Wraps a particle emitter as a storyboard visual, forwarding SpawnRate to it, so Emitter must be
 * set before SpawnRate is used.
 */
using Bismuth.Framework.Particles;

namespace Mutanimalz.Storyboarding
{
	public class EmitterGameVisual : Bismuth.Framework.Storyboarding.GameVisual
	{
		private ParticleEmitter _emitter;

		public float SpawnRate
		{
			get { return _emitter.SpawnRate; }
			set { _emitter.SpawnRate = value; }
		}

		public ParticleEmitter Emitter
		{
			get { return _emitter; }
			set { _emitter = value; }
		}
	}
}
