/*
 * A falling meteor projectile that trails particles, damages and stuns the first Mutanimal it
 * touches, and explodes when destroyed. ProjectileFactory loads one template and clones it. Clone
 * copies the texture, emitter settings, bounding box and the shared cluster and crack-mark
 * templates instead of reloading content. Each Update moves the trail emitter, checks for
 * Mutanimal overlap, then runs the base projectile update. A collision on either axis, or a hit on
 * a Mutanimal, removes the meteor from the world. Destroyed spawns explosion particles, a sound, a
 * vertical screen shake, ten cluster fragments and a crack mark.
 */
using Mutanimalz.Audio;
using Mutanimalz.ParticleEffects;
using Mutanimalz.GameObjects;
using Bismuth.Framework.Physics;
using Bismuth.Framework.Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Mutanimalz.Earthquakes;
using Mutanimalz.ActiveObjects;

namespace Mutanimalz.Projectiles
{
    public class Meteor : Projectile
    {
        public ParticleEmitter Emitter { get; private set; }

        private Cluster _clusterTemplate;
        private ExplosionMark _buttExplosionMark;

        public Meteor(MutanimalzGame game)
            : base(game)
        {
            Emitter = new ParticleEmitter();
            // Gravity is off, so the meteor keeps the velocity it is given.
            Body.IgnoreGravity = true;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            Texture = Game.Content.Load<Texture2D>("Textures/ActiveObjects/Meteor");
            // The origin is the texture centre, so Position is the meteor's middle.
            Origin = new Vector2(Texture.Width, Texture.Height) * 0.5f;

            _buttExplosionMark = new ExplosionMark(Game);
            _buttExplosionMark.Texture = Game.Content.Load<Texture2D>("Textures/Mutanimalz/ButtCracks");
            _buttExplosionMark.SetOriginCenter();
            _buttExplosionMark.Time = 5000;

            _clusterTemplate = new Cluster(Game);
            _clusterTemplate.LoadContent();
            // The cluster template is built once here and cloned per explosion.
            _clusterTemplate.Animation = Game.XmlContent.Load<Bismuth.Framework.Graphics.Animation>("Animations/MeteorCluster");
        }

        public override void Update(GameTime gameTime)
        {
            Emitter.Position = Position;
            Emitter.Update(gameTime);

            // Overlap is checked before base.Update runs.
            CheckCollision();

            base.Update(gameTime);
        }

        public override object Clone()
        {
            // The object initializer assigns into the new instance's existing Emitter and Body
            // rather than replacing them. The cluster and mark templates are shared references, so
            // each copy is cloned again at explosion time.
            return new Meteor(Game)
            {
                Texture = this.Texture,
                Origin = this.Origin,
                Emitter =
                {
                    ParticleEffect = this.Emitter.ParticleEffect,
                    SpawnRate = this.Emitter.SpawnRate,
                    IsActive = this.Emitter.IsActive
                },
                Body =
                {
                    BoundingBox = this.Body.BoundingBox
                },
                _clusterTemplate = this._clusterTemplate,
                _buttExplosionMark = this._buttExplosionMark
            };
        }

        public override bool CollisionX(GameObjects.Actor other)
        {
            // Any horizontal or vertical collision hides the meteor and removes it from the world.
            IsVisible = false;
            World.Remove(this);
            return true;
        }

        public override bool CollisionY(GameObjects.Actor other)
        {
            IsVisible = false;
            World.Remove(this);
            return true;
        }

        public override void Destroyed()
        {
            CreateExplosion();
        }

        private void CheckCollision()
        {
            foreach (GameObjects.Actor actor in World.Actors)
            {
                if (actor is GameObjects.Mutanimal)
                {
                    var thisBox = Body.BoundingBox + Body.Position;
                    var actorBox = actor.Body.BoundingBox + actor.Body.Position;

                    if (thisBox.Intersects(actorBox))
                    {
                        // The meteor itself is passed as the damage source, which
                        // TeamDeathMatchGameRules resolves to the projectile's owner.
                        actor.TakeDamage(Damage.Meteor, this);

                        if (actor is GameObjects.Mutanimal)
                            ((GameObjects.Mutanimal)actor).Stun(Damage.MeteorStun);
                        
                        // Returns right after removal, so at most one Mutanimal is hit.
                        World.Remove(this);
                        return;
                    }
                }
            }
        }

        private void CreateExplosion()
        {

            // The whole explosion is skipped if the meteor has no world.
            if (World != null)
            {
                // Switches the trail emitter to the explosion effect and moves it to the impact
                // point.
                Emitter.ParticleEffect = Game.BattleScene.ParticleEffects.MeteorExplosion;
                Emitter.Position = Position;

                for (int i = 0; i < 10; i++)
                    Emitter.Emit();

                Game.SoundManager.GetCue(CueNames.Blast2).Play();
                // An amount of 10 with no duration, so the shake fades out over 500 ms.
                Game.BattleScene.Earthquake.Push(new EarthquakeY(10f));

                for (int i = 0; i < 10; i++)
                {
                    Cluster cluster = _clusterTemplate.Clone() as Cluster;
                    // Fragments start up to 2 units to either side and 2 units down, and fly
                    // upward with X speed -80 to 80 and Y speed -250 to -200.
                    cluster.Position = Position + new Vector2(Randomizer.GetFloat(-2, 2), 2);
                    cluster.Body.Velocity = Randomizer.GetVector2(new Vector2(-80, -250), new Vector2(80, -200));

                    World.Add(cluster);
                }

                // The crack mark is a copy of the template, placed at the impact point.
                var mark = _buttExplosionMark.Clone();
                mark.Position = this.Position;
                World.Add(mark);
            }
        }
    }
}
