/*
 * An egg projectile that damages and stuns the first enemy it overlaps and bursts when destroyed.
 * Each Update checks for hits before moving through the base class, and removes the egg after 4000
 * ms; terrain collision on either axis also removes it. Destroyed spawns six shell pieces. For a
 * Hawk owner it also plays sounds, then either emits smoke (when ClusterCount is 0) or launches
 * ClusterCount cluster bombs fanning upward. Clones share the loaded texture and templates.
 */
using System.Collections.Generic;
using Mutanimalz.GameObjects;
using Microsoft.Xna.Framework;
using Bismuth.Framework.Physics;
using Mutanimalz.Projectiles;
using Microsoft.Xna.Framework.Audio;

namespace Mutanimalz.Projectiles
{
    public class Egg : Projectile
    {
        #region Private

        /// <summary>
        /// Template loaded in LoadContent and shared by every clone.
        /// </summary>
        private EggShell _eggShellTemplate;
        private Cluster _clusterTemplate;
        private Bismuth.Framework.Particles.ParticleEmitter _emitter;

        /// <summary>
        /// Lifetime in milliseconds; at 60 frames per second this is about 240 frames.
        /// </summary>
        private float _duration = 4000;

        #endregion

        #region Constructor

        public Egg(MutanimalzGame game)
            : base(game)
        {
            // An 8×8 box centred on the position, matching the centred Origin below.
            Body.BoundingBox.Min = new Vector2(-4);
            Body.BoundingBox.Max = new Vector2(4);

            Origin = new Vector2(4, 4);

            _emitter = new Bismuth.Framework.Particles.ParticleEmitter();
            _emitter.SpawnRate = 15;
        }

        #endregion

        #region Methods

        public override void LoadContent()
        {
            Texture = Game.XmlContent.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Textures/Mutanimalz/Egg");
            // Game.BattleScene must already exist when LoadContent runs.
            _emitter.ParticleEffect = Game.BattleScene.ParticleEffects.Smoke;
            
            _eggShellTemplate = new EggShell(Game);
            _eggShellTemplate.LoadContent();

            _clusterTemplate = new Cluster(Game);
            _clusterTemplate.LoadContent();
        }

        public override object Clone()
        {
            // The clone reuses this egg's texture and templates instead of loading them again. Its
            // new emitter copies only ParticleEffect, and its lifetime starts over at 4000 ms.
            return new Egg(Game) { Texture = this.Texture, _eggShellTemplate = this._eggShellTemplate, _clusterTemplate = this._clusterTemplate, _emitter = { ParticleEffect = _emitter.ParticleEffect } };
        }

        public override bool CollisionX(Actor other)
        {
            IsVisible = false;
            World.Remove(this);

            return true;
        }

        public override bool CollisionY(Actor other)
        {
            IsVisible = false;
            World.Remove(this);

            return true;
        }

        public override void Update(GameTime gameTime)
        {
            // Hits are checked before the move, so overlap is tested at the position from the end
            // of the previous frame.
            CheckCollision();
            base.Update(gameTime);

            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            _duration -= elapsedTime;

            if (_duration < 0)
            {
                World.Remove(this);
            }
        }

        public override void Destroyed()
        {
            CreateExplosion();
        }

        private void CheckCollision()
        {
            foreach (Actor actor in World.Actors)
            {
                if (OwnerAsMutanimal.IsEnemy(actor))
                {
                    Bismuth.Framework.Mathematics.BoundingBox2D thisBox = Body.BoundingBox + Body.Position;
                    Bismuth.Framework.Mathematics.BoundingBox2D actorBox = actor.Body.BoundingBox + actor.Body.Position;

                    if (thisBox.Intersects(actorBox))
                    {
                        actor.TakeDamage(Damage.Hawk_Egg, this);

                        if (actor is Mutanimal)
                            ((Mutanimal)actor).Stun(Damage.Hawk_EggStun);

                        // Returning right after removal means at most one enemy is hit.
                        World.Remove(this);

                        return;
                    }
                }
            }
        }

        private void CreateExplosion()
        {
            // Nothing is spawned when the egg is no longer in a World.
            if (World != null)
            {
                // Spawn eggshells
                for (int i = 0; i < 6; i++)
                {
                    _eggShellTemplate.Spawn(World, this, new Vector2(0, -2));
                }

                // Spawn cluster bombs
                Hawk hawk = Owner as Hawk;

                if (hawk != null)
                {
                    // Hawks above level 0 also play an extra blast sound.
                    if (hawk.Level > 0)
                        Game.SoundManager.GetCue("Blast2").Play();

                    Game.SoundManager.GetCue("Hawk_Egg_Hits").Play();

                    // Smoke appears only when there are no clusters: five emits at the egg's
                    // position.
                    if (hawk.Info.ClusterCount == 0)
                    {
                        _emitter.Position = Position;

                        for (int i = 0; i < 5; i++)
                        {
                            _emitter.Emit();
                        }
                    }

                    for (int i = 0; i < hawk.Info.ClusterCount; i++)
                    {
                        Cluster cluster = (Cluster)_clusterTemplate.Clone();
                        cluster.Owner = this.Owner;
                        // Up to 2 units of random horizontal offset, and 2 units below the egg.
                        cluster.Position = this.Position + new Vector2(Randomizer.GetFloat(-2, 2), 2);
                        // Random upward speed of 200–250 and sideways speed within ±80, so the
                        // clusters fan out upward.
                        cluster.Body.Velocity = Randomizer.GetVector2(new Vector2(-80, -250), new Vector2(80, -200));
                        World.Add(cluster);
                    }
                }
            }
        }

        #endregion
    }
}
