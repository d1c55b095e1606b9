/*
 * Implements a playable hawk character. LoadContent loads its animations and builds three
 * templates (plain egg, hatching egg and hawkling), and ChangeColor recolors all of them by the
 * player's team color. Update counts down millisecond cooldowns, drives an active swoop through
 * SwoopAttack and lays hatching eggs. AttackB starts the swoop, the collision handlers bounce or
 * end it, and ResetBody is the common exit that restores gravity and caps horizontal speed. Dying,
 * or morphing into a different character, kills the hawk's hatching eggs and hawklings.
 */
using Bismuth.Framework.Graphics;
using Mutanimalz.Projectiles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Mutanimalz.ParticleEffects;
using Bismuth.Framework.Mathematics;

namespace Mutanimalz.GameObjects
{
    public class Hawk : Mutanimal
    {
        #region Fields

        /// <summary>
        /// Cooldowns in milliseconds, counted down in Update. An action is allowed once its value
        /// is at or below zero. The egg cooldown is shared by AttackA and by laying hatching eggs.
        /// </summary>
        private float _eggCooldown;
        private float _swoopCooldown;
        private float _flyingCooldown;

        /// <summary>
        /// Templates are created in LoadContent, recolored in ChangeColor and cloned for each
        /// spawned object.
        /// </summary>
        private Egg _eggTemplate;
        private HatchingEgg _hatchingEggTemplate;
        private Hawkling _hawklingTemplate;

        /// <summary>
        /// Counts wall hits during the current swoop; CollisionX ends the swoop on the second hit.
        /// </summary>
        private int _bounceCount;
        /// <summary>
        /// Team color index, also used to pick the matching feather effect from the 24 built by
        /// ParticleEffectDictionary.
        /// </summary>
        internal int _colorIndex;

        /// <summary>
        /// The last hatching egg laid. A new one is allowed only after this egg has left the world,
        /// which shows as its World being null.
        /// </summary>
        private HatchingEgg _currentEgg;

        #endregion

        #region Properties

        public Animation AttackAnimation { get; private set; }

        public HawkInfo Info
        {
            get { return BaseInfo as HawkInfo; }
        }

        #endregion

        #region Methods
        
        public Hawk(MutanimalzGame game, Player player, int index) : base(game, player, index)
        {
            BaseInfo = new HawkInfo();

            // The box spans x from -8 to 8 and y from -18 to 0. It is 16 wide, 18 tall and sits
            // above Body.Position, so the position marks its bottom center.
            Body.BoundingBox.Min = new Vector2(-8, -18);
            Body.BoundingBox.Max = new Vector2(8, 0);
            
        }

        /// <summary>
        /// Must run after LoadContent, since it dereferences the templates and animations created
        /// there. The recolored idle texture is assigned to every hawk animation and to both
        /// hawkling animations, so all of them draw from that one texture.
        /// </summary>
        public override void ChangeColor()
        {
            _colorIndex = Player.Individual.GetColorIndex(Team);
            ColorScheme cs = new ColorScheme(Game.Content.Load<Texture2D>("Textures/Mutanimalz/ColorScheme"));
            Portrait = cs.Replace(Game.Content.Load<Texture2D>("Textures/HUD/Portrait4"), _colorIndex);

            Texture2D texture = cs.Replace(IdleAnimation.Texture, _colorIndex);
            IdleAnimation.Texture = texture;
            RunAnimation.Texture = texture;
            JumpAnimation.Texture = texture;
            FallAnimation.Texture = texture;
            HitAnimation.Texture = texture;
            AttackAnimation.Texture = texture;

            _hawklingTemplate.FlyAnimation.Texture = texture;
            _hawklingTemplate.IdleAnimation.Texture = texture;

            _eggTemplate.Texture = cs.Replace(_eggTemplate.Texture, _colorIndex);

            // The hatching egg's grow animation is recolored once, and the result is shared with
            // its hatch animation.
            texture = cs.Replace(_hatchingEggTemplate.GrowAnimation.Texture, _colorIndex);
            _hatchingEggTemplate.GrowAnimation.Texture = texture;
            _hatchingEggTemplate.HatchAnimation.Texture = texture;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            
            IdleAnimation = Game.XmlContent.Load<Animation>("Animations/Hawk", "Idle", true);
            RunAnimation = Game.XmlContent.Load<Animation>("Animations/Hawk", "Run", true);
            JumpAnimation = Game.XmlContent.Load<Animation>("Animations/Hawk", "Jump", true);
            FallAnimation = Game.XmlContent.Load<Animation>("Animations/Hawk", "Fall", true);
            HitAnimation = Game.XmlContent.Load<Animation>("Animations/Hawk", "Hit", true);
            AttackAnimation = Game.XmlContent.Load<Animation>("Animations/Hawk", "Swoop", true);

            GlowTexture = Game.Content.Load<Texture2D>("Textures/Mutanimalz/HawkGlow");

            ChangeAnimation(IdleAnimation);
            
            //Hawkling
            _hawklingTemplate = new Hawkling(Game);
            _hawklingTemplate.FlyAnimation = Game.XmlContent.Load<Animation>("Animations/Hawk", "HawklingFly", true);
            _hawklingTemplate.IdleAnimation = Game.XmlContent.Load<Animation>("Animations/Hawk", "HawklingIdle", true);
            // Hawklings cloned from this template start with the hawk's current damage effect and
            // refer back to this hawk as Mom.
            _hawklingTemplate.Mom = this;
            _hawklingTemplate.DamageParticleEmitter.ParticleEffect = DamageParticleEmitter.ParticleEffect;

            //Egg
            _eggTemplate = new Egg(Game);
            _eggTemplate.LoadContent();

            //HatchingEgg
            _hatchingEggTemplate = new HatchingEgg(Game);
            _hatchingEggTemplate.Mom = this;
            _hatchingEggTemplate.LoadContent();
        }

        public override void Reset()
        {
            base.Reset();

            ResetBody();
        }
        
        public override void TakeDamage(float amount, Actor other)
        {
            // The emitter is switched to the shared blood effect before base.TakeDamage, so
            // anything the base emits uses blood. While the hawk is not stunned, three bursts of
            // the team-colored feather effect follow. The emitter is left on the feather effect
            // afterwards, which is why the blood effect is set again on each hit.
            DamageParticleEmitter.ParticleEffect = Scene.ParticleEffects.DamageParticleEffect;
            base.TakeDamage(amount, other);
            if (!IsStunned && HealthPoints > 0)
            {
                Game.SoundManager.GetCue("Hawk_Hurts").Play();
            }

            if (!IsStunned)
            {
                DamageParticleEmitter.ParticleEffect = Scene.ParticleEffects.Hawk_FeatherParticleEffect[_colorIndex];
                for (int i = 0; i < 3; i++)
                {
                    DamageParticleEmitter.Emit();
                }
            }

            // Any hit cancels a swoop in progress and restores gravity.
            ResetBody();
        }


        public override void Killed(Actor other)
        {
            // Same swap as in TakeDamage, but the three feather bursts are emitted
            // unconditionally.
            DamageParticleEmitter.ParticleEffect = Scene.ParticleEffects.DamageParticleEffect;
            base.Killed(other);
            Game.SoundManager.GetCue("Hawk_Deaths").Play();
            DamageParticleEmitter.ParticleEffect = Scene.ParticleEffects.Hawk_FeatherParticleEffect[_colorIndex];
            for (int i = 0; i < 3; i++)
            {
                DamageParticleEmitter.Emit();
            }

            // The hawk's hatching eggs and hawklings do not outlive it.
            DestroyAllEggsAndHawklings();
        }

        public override void MorphBegin()
        {
            // Eggs and hawklings are kept when the player is morphing back into this same hawk.
            if (this != Player.MorphToMutanimal)
            {
                DestroyAllEggsAndHawklings();
            }

            base.MorphBegin();
        }

        public void DestroyAllEggsAndHawklings()
        {   
            // When the hawk is not in a world there is nothing to remove.
            if (World != null)
            {
                foreach (Actor actor in World.Actors)
                {
                    // Matches on Owner, not Mom; only objects whose Owner is this hawk are killed.
                    if (actor is HatchingEgg && ((HatchingEgg)actor).Owner == this)
                    {
                        ((HatchingEgg)actor).Killed(null);
                    }
                    if (actor is Hawkling && ((Hawkling)actor).Owner == this)
                    {
                        ((Hawkling)actor).Killed(null);
                    }
                }
            }
        }


        /// <summary>
        /// Common exit for a swoop: gravity is restored, the attack flag and bounce count are
        /// cleared, and horizontal speed is clamped to ±MovementSpeed. For example, with SwoopSpeed
        /// 2 and MovementSpeed 120, a swoop velocity X of 300 becomes 120.
        /// </summary>
        public void ResetBody()
        {
            Body.IgnoreGravity = false;
            IsAttacking = false;
            _bounceCount = 0;

            if (Body.Velocity.X > Info.MovementSpeed)
                Body.Velocity.X = Info.MovementSpeed;
            if (Body.Velocity.X < -Info.MovementSpeed)
                Body.Velocity.X = -Info.MovementSpeed;
        }

        public override void Stun(float duration)
        {
            base.Stun(duration);
            ResetBody();
        }

        public override void Update(GameTime gameTime)
        {
            // Cooldowns are decremented only while positive, so they can end slightly below zero,
            // which still passes the `<= 0` checks.
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (_flyingCooldown > 0)
                _flyingCooldown -= elapsedTime;

            if (_eggCooldown > 0)
                _eggCooldown -= elapsedTime;

            if (_swoopCooldown > 0)
                _swoopCooldown -= elapsedTime;

            if (IsAttacking)
            {
                SwoopAttack();

                // A negative Y velocity means the hawk is moving upward, as a flap sets it, for
                // example after CollisionY reverses it; this ends the swoop.
                if (Body.Velocity.Y < 0)
                {
                    ResetBody();
                }
            }

            if (Movement == GameObjects.Movement.Ground)
            {
                IsAttacking = false;
            }
            
            if (Movement == GameObjects.Movement.Ground && !Player.IsMorphing &&
                Player.Input.Down.IsPressedOnce 
                && _eggCooldown <= 0&&
                !Player.IsTeleporting)
            {
                // The Down press is consumed even when an egg still exists, in which case nothing
                // happens and no cooldown starts.
                if (_currentEgg == null || _currentEgg.World == null)
                {
                    Game.SoundManager.GetCue("Hawk_Laying_Egg").Play();
                    Game.SoundManager.GetCue("Hawk_Egg_Hatching").Play();
                    HatchingEgg egg = _hatchingEggTemplate.Clone();
                    egg.Position = Position;
                    egg.HatchTimer = Info.EggHatchTime;
                    World.Add(egg);
                    _currentEgg = egg;
                    // Shares the cooldown with AttackA, so laying either kind of egg blocks the
                    // other.
                    _eggCooldown = Info.EggCooldown;
                }
            }

            base.Update(gameTime);
        }
        
        public override void Up() //Flapping
        {
            if (!IsAttacking && !IsStunned && _flyingCooldown <= 0)
            {
                // A flap is allowed on the ground, or in the air only while falling faster than
                // 16. It sets upward speed and then blocks further flaps for 500 ms.
                if (Movement == GameObjects.Movement.Ground || Body.Velocity.Y > 16)
                {
                    Game.SoundManager.GetCue("Hawk_Wings").Play();
                    Body.Velocity.Y = -Info.JumpStrength;
                    _flyingCooldown = 500;
                }
            }
        }

        public override void AttackA()
        {
            if (Movement == GameObjects.Movement.Ground && _eggCooldown <= 0)
            {
                Game.SoundManager.GetCue("Hawk_Shitting_Eggs").Play();
                Egg egg = (Egg)_eggTemplate.Clone();
                egg.Position = Position;
                // The egg inherits the hawk's velocity plus 200 downward, so it drops even if the
                // hawk is still.
                egg.Body.Velocity = Body.Velocity + new Vector2(0, 200);
                egg.Owner = this;
                World.Add(egg);
                _eggCooldown = Info.EggCooldown;
            }
        }

        public Hawkling CreateHawkling()
        {
            return _hawklingTemplate.Clone();
        }

        /// <summary>
        /// The swoop starts diagonally downward in the facing direction. With SwoopSpeed 1 the
        /// velocity is (150, 300) facing right or (-150, 300) facing left. Gravity is switched off
        /// so this velocity holds until ResetBody.
        /// </summary>
        public override void AttackB()
        {
            if (Movement == GameObjects.Movement.Ground && _swoopCooldown <= 0 && !IsAttacking)
            {
                Game.SoundManager.GetCue("Hawk_Swoop").Play();
                ChangeAnimation(AttackAnimation);
                if (Direction == GameObjects.Direction.Right)
                    Body.Velocity = new Vector2(150, 300) * Info.SwoopSpeed;
                else
                    Body.Velocity = new Vector2(-150, 300) * Info.SwoopSpeed;

                Body.IgnoreGravity = true;
                IsAttacking = true;
                _bounceCount = 0;

                _swoopCooldown = Info.SwoopCooldown;
            }
        }

        /// <summary>
        /// Returns true without calling base while swooping.
        /// </summary>
        public override bool CollisionX(Actor other)
        {
            if (IsAttacking)
            {
                // The first wall hit mirrors horizontal speed and facing, and the second ends the
                // swoop.
                _bounceCount++;
                if (_bounceCount < 2)
                {
                    Body.Velocity.X = -Body.Velocity.X;
                    // Facing is flipped by negating the enum's underlying integer value.
                    Direction = (Direction)(-(int)Direction);
                }
                else
                {
                    ResetBody();
                }
                return true;
            }
            else
            {
                ResetBody();
                return base.CollisionX(other);
            }
        }

        public override bool CollisionY(Actor other)
        {
            if (IsAttacking)
            {
                // Vertical speed is reversed and halved, for example 300 becomes -150, and the
                // swoop ends at once.
                Body.Velocity.Y = -Body.Velocity.Y * 0.5f;
                ResetBody();
                return true;
            }
            else
            {
                ResetBody();
                return base.CollisionY(other);
            }
        }

        /// <summary>
        /// Runs every update while swooping. The loop keeps going after ResetBody, so several
        /// overlapping enemies can be hit in the same update.
        /// </summary>
        private void SwoopAttack()
        {
            foreach (Actor actor in World.Actors)
            {
                if (IsEnemy(actor))
                {
                    // Both boxes are moved from local to world space before the intersection test.
                    BoundingBox2D boundingBox = Body.BoundingBox + Body.Position;
                    BoundingBox2D otherBoundingBox = actor.Body.BoundingBox + actor.Body.Position;

                    if (boundingBox.Intersects(otherBoundingBox))
                    {
                        actor.TakeDamage(Damage.Hawk_SwoopAttack, this);
                        if (actor is Mutanimal)
                        {
                            ((Mutanimal)actor).Stun(Damage.Hawk_SwoopAttackStun);
                        }
                        //Bounce back
                        actor.Body.Velocity.Y = -Body.Velocity.Y;
                        // The enemy is knocked 200 away from the hawk horizontally, and the hawk
                        // recoils 150 the other way. When both X positions are equal, neither
                        // horizontal speed changes.
                        if (actor.Body.Position.X < Body.Position.X)
                        {
                            actor.Body.Velocity.X = -200;
                            Body.Velocity.X = 150;
                        }
                        if (actor.Body.Position.X > Body.Position.X)
                        {
                            actor.Body.Velocity.X = 200;
                            Body.Velocity.X = -150;
                        }
                        // Clears the attack and caps the recoil speed to MovementSpeed.
                        ResetBody();
                    }

                }
            }
        }

        #endregion
    }
}
