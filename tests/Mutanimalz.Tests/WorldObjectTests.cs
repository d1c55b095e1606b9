using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Mutanimalz.ActiveObjects;
using Mutanimalz.GameObjects;
using Mutanimalz.GameRules;
using Mutanimalz.Inventories;
using Mutanimalz.Inventories.PowerUps;
using Mutanimalz.Projectiles;
using Xunit;

namespace Mutanimalz.Tests
{
    /// <summary>
    /// Every active object class, as the worlds of WorldMaps.xml place it: one battle per world,
    /// fighters placed in the objects' zones and the effects checked. The battle is stepped
    /// through its own update at 1/60 s without drawing, so the spawner's and the bomb's timers
    /// take seconds.
    /// </summary>
    public class WorldObjectTests
    {
        private static readonly TimeSpan Step = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
        private TimeSpan _time;

        /// <summary>
        /// Runs the battle for the given time, or until the condition holds; returns whether it
        /// does.
        /// </summary>
        private bool Run(BattleRunner battle, float seconds, Func<bool> until = null)
        {
            for (int i = 0; i < seconds * 60 && (until == null || !until()); i++)
            {
                _time += Step;
                battle.Battle.GameUpdate(new GameTime(_time, Step));
            }

            return until != null && until();
        }

        private static Mutanimal Place(Player player, float x, float y)
        {
            Mutanimal mutanimal = player.CurrentMutanimal;
            mutanimal.Position = mutanimal.Body.PreviousPosition = new Vector2(x, y);
            mutanimal.Body.Velocity = Vector2.Zero;
            return mutanimal;
        }

        [Fact]
        public void Factory()
        {
            using (BattleRunner b = new BattleRunner("Battle Ball", "Factory"))
            {
                Player p = b.Join(0), q = b.Join(1);
                World world = b.Battle.World;

                // ConveyorZone: 50 px/s to the right for a body standing on it.
                Mutanimal m = Place(p, 150, 320);
                Run(b, 1);
                Assert.InRange(m.Position.X, 197f, 201f);

                // Booster: lifts and pulls to its centre.
                m = Place(p, 40, 320);
                Run(b, 0.5f);
                Assert.Equal(48f, m.Position.X);
                Assert.True(m.Position.Y < 260f);

                // JumpPad: launched up at 550, at least 15 sideways.
                m = Place(p, 448, 320);
                Run(b, 1 / 60f);
                Assert.Equal(new Vector2(15, -550), m.Body.Velocity);

                // GravityGenerator: entering its zone toggles gravity to 0.3 and back.
                Place(p, 560, 144);
                Run(b, 0.1f);
                Assert.Equal(new Vector2(0, 0.3f), world.PhysicsSimulator.Gravity);
                Place(p, 500, 320);
                Run(b, 0.1f);
                Place(p, 560, 144);
                Run(b, 0.1f);
                Assert.Equal(new Vector2(0, 0.8f), world.PhysicsSimulator.Gravity);

                // MovingPlatform: ping-pongs between its two key points.
                MovingPlatform platform = world.Actors.OfType<MovingPlatform>().First(a => !(a is BuzzSaw));
                float[] xs = Enumerable.Range(0, 60).Select(i => { Run(b, 0.1f); return platform.Position.X; }).ToArray();
                Assert.Equal(288f, xs.Min());
                Assert.Equal(320f, xs.Max());

                // NoBattleBallZone: pushes the ball up out of the pit.
                BattleBall ball = ((BattleBallGameRules)b.Battle.GameRules).BattleBall;
                ball.Position = new Vector2(320, 300);
                ball.Body.Velocity = Vector2.Zero;
                Run(b, 0.2f);
                Assert.True(ball.Position.Y < 300f);

                // KillZone (the spikes) and BuzzSaw kill.
                Place(q, 340, 336);
                Run(b, 0.1f);
                Assert.True(q.IsKilled);
                BuzzSaw saw = world.Actors.OfType<BuzzSaw>().Single();
                Place(p, saw.Position.X, saw.Position.Y);
                Run(b, 0.1f);
                Assert.True(p.IsKilled);
            }
        }

        [Fact]
        public void Swamp()
        {
            using (BattleRunner b = new BattleRunner("Classic", "Swamp"))
            {
                Player p = b.Join(0), q = b.Join(1);
                World world = b.Battle.World;

                // LiquidZone: floats a body up from the bottom; holding Up jumps out at 240.
                Mutanimal m = Place(p, 200, 318);
                Run(b, 0.5f);
                Assert.True(m.Position.Y < 305f);
                b.Seats[0].Up.UpdateNetworkState(true);
                Assert.True(Run(b, 2, () => m.Body.Velocity.Y < -200f));
                b.Seats[0].Up.UpdateNetworkState(false);

                // One without a splash effect takes a body falling in fast all the same.
                world.Actors.OfType<LiquidZone>().Single(l => l.Position.X == 160).ParticleEmitter.ParticleEffect = null;
                m = Place(p, 200, 280);
                m.Body.Velocity.Y = 400;
                Run(b, 0.2f);
                Assert.True(m.Position.Y > 296f);

                // SlideZone: the mud pushes a standing body to the right.
                m = Place(p, 100, 288);
                Run(b, 0.4f);
                Assert.True(m.Body.Velocity.X > 20f);

                // HighGrass: stirred for 500 ms when walked into.
                HighGrass grass = world.Actors.OfType<HighGrass>().Single();
                Place(p, 575, 288);
                b.Seats[0].Left.UpdateNetworkState(true);
                Assert.True(Run(b, 1, () => grass.IsActivated));
                b.Seats[0].Left.UpdateNetworkState(false);
                Run(b, 0.6f);
                Assert.False(grass.IsActivated);

                // ParticleEmitZone: emits when a fighter falls into it.
                ParticleEmitZone leaves = world.Actors.OfType<ParticleEmitZone>().Single();
                Place(p, 320, 100);
                Run(b, 0.3f);
                Assert.True(leaves.ParticleEmitter.ParticleEffect.ParticleCount > 0);

                // WorldLayer: the fog drifts at 10 px/s, looping in X.
                WorldLayer fog = world.Layers.Single(l => !l.IsMainLayer);
                float x = fog.Position.X;
                Run(b, 1);
                Assert.InRange((fog.Position.X - x + 640) % 640, 9.9f, 10.1f);

                // KrokZone: the croc kills a fighter bobbing in the pond, and one standing still.
                Place(q, 464, 300);
                Assert.True(Run(b, 2, () => q.IsKilled));
                KrokZone krok = world.Actors.OfType<KrokZone>().Single();
                Place(p, 580, 288);
                Run(b, 1.5f);
                krok.Position = new Vector2(550, 288);
                Assert.True(Run(b, 2, () => p.IsKilled));
            }
        }

        [Fact]
        public void Wasteland()
        {
            using (BattleRunner b = new BattleRunner("Domination", "Wasteland"))
            {
                World world = b.Battle.World;
                Worm worm = world.Actors.OfType<Worm>().Single();
                ProjectileFactory meteors = world.Actors.OfType<ProjectileFactory>().Single();
                // The worm and the meteors hit at random; each waits for its own check.
                world.Remove(worm);
                meteors.IsActivated = false;
                Player p = b.Join(0), q = b.Join(1);

                // Gun: whoever enters it owns it; it shoots the other fighter, 20 a laser.
                Gun gun = world.Actors.OfType<Gun>().Single();
                Mutanimal m = Place(p, 30, 272);
                Run(b, 0.1f);
                Assert.Same(m, gun.Owner);
                Place(p, 600, 320);
                Mutanimal n = Place(q, 320, 224);
                Assert.True(Run(b, 8, () => n.HealthPoints < 200));
                Assert.Equal(180, n.HealthPoints);
                Assert.Equal(200, m.HealthPoints);
                world.Remove(gun);

                // HazardZone: 10 damage every 500 ms.
                m = Place(p, 64, 320);
                Run(b, 1.1f);
                Assert.InRange(m.HealthPoints, 170, 180);
                Assert.Equal(0, m.HealthPoints % 10);

                // DominationMarker: a morphed fighter in its zone takes it and scores each 3 s.
                p.MorphTo(1);
                Run(b, 0.7f);
                Place(p, 320, 224);
                Run(b, 3.1f);
                DominationMarker marker = world.Actors.OfType<DominationMarker>().Single(d => d.Position.X == 320);
                Assert.Same(p, marker.Player);
                Assert.Equal(1, p.Score);

                // ThrowBlock (a fresh one from the world's data): bounces three times, then lies.
                ThrowBlock block = b.Game.XmlContent.Load<World>("Worlds/World2", "World", true).Actors.OfType<ThrowBlock>().Single();
                block.World.Remove(block);
                block.Position = new Vector2(416, 100);
                world.Add(block);
                int bounces = 0;
                for (int i = 0; i < 180; i++)
                {
                    float fall = block.Body.Velocity.Y;
                    Run(b, 1 / 60f);
                    bounces += fall > 0 && block.Body.Velocity.Y < 0 ? 1 : 0;
                }
                Assert.Equal(3, bounces);
                Assert.Equal(Vector2.Zero, block.Body.Velocity);

                // ProjectileFactory: a meteor falls from the zone above and deals 100.
                meteors.IsActivated = true;
                Meteor meteor = null;
                Assert.True(Run(b, 3.5f, () => (meteor = world.Actors.OfType<Meteor>().FirstOrDefault()) != null));
                Assert.InRange(meteor.Position.Y, -48f, 0f);
                float health = n.HealthPoints;
                Place(q, meteor.Position.X, meteor.Position.Y + 10);
                Run(b, 0.1f);
                Assert.True(health - n.HealthPoints >= 100);
                meteors.IsActivated = false;

                // Worm: after its warning it bursts up under a fighter and eats it.
                world.Add(worm);
                Assert.True(Run(b, 13, () => worm.IsActivated));
                Place(p, worm.Position.X, 320);
                Assert.True(Run(b, 4, () => p.IsKilled));
            }
        }

        [Fact]
        public void Rooftops()
        {
            using (BattleRunner b = new BattleRunner("Deathmatch", "Rooftops"))
            {
                Player p = b.Join(0), q = b.Join(1);
                World world = b.Battle.World;
                Mutanimal m = p.CurrentMutanimal, n = q.CurrentMutanimal;

                // SuperShield, given at spawn by Deathmatch: no damage for 10 s.
                m.TakeDamage(50, n);
                Assert.Equal(200, m.HealthPoints);
                Assert.True(Run(b, 11, () => !m.InventoryContains<SuperShieldPowerUp>() && !n.InventoryContains<SuperShieldPowerUp>()));

                // Teleport: Down on one end, out at its partner.
                Place(p, 200, 256);
                b.Seats[0].Down.UpdateNetworkState(true);
                Run(b, 1 / 60f);
                b.Seats[0].Down.UpdateNetworkState(false);
                Run(b, 0.5f);
                Assert.Equal(new Vector2(468, 256), m.Position);

                // Doodad: the chimney smokes.
                Assert.Contains(world.MainLayer.Doodads, d => d.ParticleEmitter.ParticleEffect?.ParticleCount > 0);

                // PowerUpSpawner: one at a time on a tagged point; each of the four picked up by
                // touch shows its effect.
                HashSet<Type> kinds = new HashSet<Type>();
                for (int k = 0; k < 60 && kinds.Count < 4; k++)
                {
                    PowerUp item = null;
                    Assert.True(Run(b, 16, () => (item = world.Actors.OfType<PowerUp>().FirstOrDefault()) != null));
                    Assert.Contains(item.Position.X, new[] { 168f, 548f });
                    Place(p, item.Position.X, item.Position.Y);
                    m.HealthPoints = 100;
                    Run(b, 1.1f);
                    Place(p, 96, 256);
                    Assert.Contains(m.Inventory, i => i.GetType() == item.GetType());
                    kinds.Add(item.GetType());

                    float mHealth = m.HealthPoints, nHealth = n.HealthPoints = 200;
                    m.TakeDamage(20, null);
                    n.TakeDamage(10, m);
                    if (item is SpeedPowerUp)
                        Assert.Equal(1.33f * n.BaseInfo.MovementSpeed, m.BaseInfo.MovementSpeed, 3);
                    if (item is HealingPowerUp)
                        Assert.True(mHealth >= 105);
                    if (item is ShieldPowerUp)
                        Assert.Equal(mHealth - 10, m.HealthPoints);
                    if (item is BerserkerPowerUp)
                        Assert.Equal(nHealth - 20, n.HealthPoints);
                }
                Assert.Equal(4, kinds.Count);

                // TeamButton: a landing recolours it and sets off the AtomBomb; 10 s later the
                // AtomShelter lets only those inside it live.
                TeamButton button = world.Actors.OfType<TeamButton>().Single();
                var unpressed = button.Visuals[0].Animation.Texture;
                Place(p, 520, 230);
                Run(b, 0.3f);
                Assert.NotSame(unpressed, button.Visuals[0].Animation.Texture);
                Place(p, 352, 224);
                Place(q, 96, 256);
                Run(b, 9.5f);
                Assert.False(q.IsKilled);
                Assert.True(Run(b, 1.5f, () => q.IsKilled));
                Assert.False(p.IsKilled);

                // Objects whose tags target each other pass an activation round once.
                ActiveObject one = new ActiveObject(b.Game) { Tag = "One", TargetTag = "Two", Visuals = new ActiveObjectVisual[0] };
                ActiveObject two = new ActiveObject(b.Game) { Tag = "Two", TargetTag = "One", Visuals = new ActiveObjectVisual[0] };
                world.Add(one);
                world.Add(two);
                one.Activate(null);
                Assert.True(one.IsActivated && two.IsActivated);
                two.Deactivate(null);
                Assert.False(one.IsActivated || two.IsActivated);
            }
        }
    }
}
