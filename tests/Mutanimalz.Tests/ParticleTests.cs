/*
 * Tests the particle system in three parts. First, a ParticleEmitter drives a pooled
 * BasicParticleEffect through spawn rate and particle lifetime. Second, an emitter places several
 * emissions within one update. Third, effect assets loaded from XML pick their effect class and
 * either share or copy the effects they reference. The asset tests write the Effects XML to disk
 * through CreateContent and load it with an XmlContentManager. The placement test uses
 * RecordingEffect, which only records where each spawn happens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bismuth.Framework;
using Bismuth.Framework.Assets;
using Bismuth.Framework.Helpers;
using Bismuth.Framework.Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Mutanimalz.Assets;
using Mutanimalz.ParticleEffects;
using Xunit;

namespace Mutanimalz.Tests
{
    public class ParticleTests
    {
        /// <summary>
        /// Five assets in one file: Shared and Unique both reference Points, Plain has no Class
        /// attribute and is expected to give a BasicParticleEffect, and Morph uses its own asset
        /// type.
        /// </summary>
        private const string Effects = @"<XmlContent xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance""><Assets>
  <XmlAsset xsi:type=""BasicParticleEffectAsset"" Class=""Mutanimalz.ParticleEffects.PointsParticleEffect""><Name>Points</Name></XmlAsset>
  <XmlAsset xsi:type=""MorphParticleEffect""><Name>Morph</Name></XmlAsset>
  <XmlAsset xsi:type=""BasicParticleEffectAsset""><Name>Plain</Name>
    <SpawnCount><Min>2</Min><Max>4</Max></SpawnCount><Direction><Min>-90</Min><Max>90</Max></Direction>
    <Colors><Color><R>255</R><G>0</G><B>0</B><A>255</A></Color></Colors></XmlAsset>
  <XmlAsset xsi:type=""ParticleEffectReferenceAsset"" File=""Effects"" Effect=""Points""><Name>Shared</Name></XmlAsset>
  <XmlAsset xsi:type=""ParticleEffectReferenceAsset"" File=""Effects"" Effect=""Points"" Unique=""true""><Name>Unique</Name></XmlAsset>
</Assets></XmlContent>";

        /// <summary>
        /// The index-th update of 10 ms, each following the one before.
        /// </summary>
        private static GameTime Frame(int index)
        {
            // Frame(0) ends at 10 ms and Frame(9) at 100 ms; skipping an index leaves a gap in
            // total time that the 10 ms elapsed time does not cover.
            return new GameTime(TimeSpan.FromMilliseconds((index + 1) * 10), TimeSpan.FromMilliseconds(10));
        }

        private static XmlContentManager CreateContent()
        {
            // The folder sits beside the test binaries and Effects.xml is rewritten on every call,
            // so each test reads the same content through its own new manager.
            string folder = Path.Combine(AppContext.BaseDirectory, "ParticleTestContent");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Effects.xml"), Effects);
            // The game registers only ParticleEffectAsset; its own effect assets must be added.
            return new XmlContentManager(new ContentManager(new GameServiceContainer(), "ParticleTestContent"),
                typeof(ParticleEffectAsset), typeof(MorphParticleEffectAsset));
        }

        [Theory]
        [InlineData(20f, 10, 2)]   // an emission every other update
        [InlineData(4f, 50, 6)]    // several emissions in one update
        [InlineData(0f, 0, 0)]     // no rate, no continuous emission
        public void EmitterSpawnsAtItsRateAndParticlesGoBackToThePoolAtTheEndOfTheirLife(float spawnRate, int afterEmitting, int beforeTheEnd)
        {
            var pool = new Pool<Particle>(100);
            // All 100 particles are fetched and put back, so the test holds every instance the
            // pool can hand out; the final assertion fetches 100 again and compares the sets.
            var particles = Enumerable.Range(0, 100).Select(i => pool.Fetch()).ToList();
            particles.ForEach(pool.Insert);
            // The expected counts take SpawnCount as 2 per emission and Duration as 100 ms: at a
            // rate of 20, 100 ms holds 5 emissions, 10 particles; at 4, 25 emissions, 50
            // particles.
            var effect = new BasicParticleEffect { Pool = pool, SpawnCount = new RandomInt(2), Duration = new RandomFloat(100) };
            var emitter = new ParticleEmitter { ParticleEffect = effect, SpawnRate = spawnRate, IsActive = true };
            int frame = 0;

            // 100 ms in the world's order: effects first, then the emitters.
            for (; frame < 10; frame++)
            {
                effect.Update(Frame(frame));
                emitter.Update(Frame(frame));
            }

            Assert.Equal(afterEmitting, effect.ParticleCount);

            // From here on nothing new is spawned, and nine more updates bring the clock to 190
            // ms.
            emitter.IsActive = false;
            for (; frame < 19; frame++)
            {
                effect.Update(Frame(frame));
                emitter.Update(Frame(frame));
            }

            // Only the particles of the last update are younger than 100 ms.
            Assert.Equal(beforeTheEnd, effect.ParticleCount);
            // Frame(19) ends at 200 ms, 100 ms after the last emitting update, and must leave no
            // particle alive.
            effect.Update(Frame(frame));
            Assert.Equal(0, effect.ParticleCount);
            // Every expired particle must have been inserted back: fetching 100 times has to
            // return exactly the original instances, none lost and none handed out twice.
            Assert.True(particles.ToHashSet().SetEquals(particles.Select(p => pool.Fetch())));
        }

        [Fact]
        public void EmissionsOfOneUpdateAreSpreadFromThePreviousPositionUnlessAFrameWasMissed()
        {
            var effect = new RecordingEffect();
            var emitter = new ParticleEmitter { ParticleEffect = effect, SpawnRate = 2.5f, IsActive = true };
            emitter.Position.X = 100;

            // At SpawnRate 2.5, a 10 ms update makes 4 emissions, placed at quarter steps from the
            // starting X of 0 to the new X of 100.
            emitter.Update(Frame(0));
            Assert.Equal(new[] { 25f, 50f, 75f, 100f }, effect.Spawned.Select(p => p.X));

            effect.Spawned.Clear();
            emitter.Position.X = 300;
            // Frame(1) is skipped, so total time jumps 20 ms while the elapsed time says 10; the
            // expected values put all four emissions at the new X of 300 instead of spreading them
            // from 100.
            emitter.Update(Frame(2));
            Assert.Equal(new[] { 300f, 300f, 300f, 300f }, effect.Spawned.Select(p => p.X));
        }

        [Theory]
        [InlineData("Points", typeof(PointsParticleEffect))]
        [InlineData("Morph", typeof(MorphParticleEffect))]
        [InlineData("Plain", typeof(BasicParticleEffect))]
        [InlineData("Shared", typeof(PointsParticleEffect))]
        public void EffectAssetCreatesTheClassItNames(string name, Type expected)
        {
            Assert.IsType(expected, CreateContent().Load<IParticleEffect>("Effects", name));
        }

        [Fact]
        public void ReferenceSharesTheEffectUnlessUnique()
        {
            XmlContentManager content = CreateContent();
            // Points is loaded first, and Shared and Unique are then loaded through the same
            // manager, so sharing is judged against the instance it already holds.
            var points = content.Load<IParticleEffect>("Effects", "Points");

            Assert.Same(points, content.Load<IParticleEffect>("Effects", "Shared"));
            Assert.NotSame(points, content.Load<IParticleEffect>("Effects", "Unique"));
        }

        /// <summary>
        /// Records the emitter's WorldPosition at each Spawn, so ParticleCount is the number of
        /// spawns; Clear, Update and Draw do nothing, and Pool is never used.
        /// </summary>
        private class RecordingEffect : IParticleEffect
        {
            public readonly List<Vector2> Spawned = new List<Vector2>();

            public Pool<Particle> Pool { get; set; }
            public int ParticleCount
            {
                get { return Spawned.Count; }
            }

            public void Spawn(ParticleEmitter emitter)
            {
                Spawned.Add(emitter.WorldPosition);
            }

            public void Clear()
            {
            }

            public void Update(GameTime gameTime)
            {
            }

            public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position)
            {
            }
        }
    }
}
