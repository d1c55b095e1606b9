using Bismuth.Framework.Graphics;
using Bismuth.Framework.Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Mutanimalz.Inventories;
using Mutanimalz.ParticleEffects;
using Mutanimalz.Projectiles;
using Mutanimalz.Scenes;

namespace Mutanimalz.GameObjects
{
    /// <summary>
    /// A player's fighter: runs and jumps by the Player's input verbs, takes damage through the
    /// game rules, gets stunned, levels up on morph pads and turns back into the base form (slot
    /// 0) when its morph time runs out.
    /// </summary>
    public abstract class Mutanimal : Actor
    {
        /// <summary>
        /// Milliseconds a killed player waits before it may respawn.
        /// </summary>
        private const float RespawnTime = 3000f;

        private readonly int _index;
        private MutanimalInfo[] _levels;
        private float _stunTime;
        private bool _isRunning;

        /// <param name="index">Slot in Player.AllMutanimalz; 0 is the base form.</param>
        protected Mutanimal(MutanimalzGame game, Player player, int index)
            : base(game)
        {
            Player = player;
            _index = index;
            CanTakeDamage = true;
            DamageParticleEmitter = new ParticleEmitter();
        }

        public Player Player { get; private set; }

        public BattleScene Scene
        {
            get { return Player.Scene; }
        }

        /// <summary>
        /// The settings in force: restored from the current level every Update, after which the
        /// carried items scale them.
        /// </summary>
        public MutanimalInfo BaseInfo { get; set; }

        public float HealthPoints { get; set; }
        public bool IsAttacking { get; set; }
        public bool IsMorphRequested { get; set; }
        public int Level { get; private set; }

        /// <summary>
        /// Milliseconds of morph time left.
        /// </summary>
        public float MorphDuration { get; private set; }

        public bool IsStunned
        {
            get { return _stunTime > 0f; }
        }

        public Texture2D Portrait { get; set; }
        public Animation IdleAnimation { get; set; }
        public Animation RunAnimation { get; set; }
        public Animation JumpAnimation { get; set; }
        public Animation FallAnimation { get; set; }
        public Animation HitAnimation { get; set; }

        /// <summary>
        /// Blood, emitted at Position when a hit lands and on death.
        /// </summary>
        public ParticleEmitter DamageParticleEmitter { get; private set; }

        /// <summary>
        /// The numbers the rules spawn for damage taken.
        /// </summary>
        public PointsParticleEffect DamagePointsParticleEffect { get; set; }

        public override void LoadContent()
        {
            DamageParticleEmitter.ParticleEffect = Scene.ParticleEffects.DamageParticleEffect;
            DamagePointsParticleEffect = Scene.ParticleEffects.LoosePointsParticleEffect;
        }

        public abstract void ChangeColor();

        /// <summary>
        /// True for damageable actors of another player, and in team play of another team; the
        /// creatures a fighter owns (hawklings, eggs, plants) count as their owner.
        /// </summary>
        public bool IsEnemy(Actor other)
        {
            Mutanimal mutanimal = other as Mutanimal ?? other.Owner as Mutanimal;

            return other.CanTakeDamage && (mutanimal == null ||
                mutanimal.Player != Player && (Team == Team.None || mutanimal.Team != Team));
        }

        #region Levels and lifecycle

        public void LoadLevels(MutanimalInfo[] levels)
        {
            _levels = levels;
            _levels[0].CopyTo(BaseInfo);
        }

        /// <summary>
        /// Back to the first level with a full morph time.
        /// </summary>
        public void ResetLevel()
        {
            Level = 0;
            MorphDuration = Scene.GameRules.Info.MaxMorphTime;
        }

        public void LevelUp()
        {
            if (Level < _levels.Length - 1)
                Level++;

            MorphDuration = MathHelper.Min(MorphDuration + Scene.GameRules.Info.MorphTimeGain, Scene.GameRules.Info.MaxMorphTime);
            Scene.SpawnPoints(Scene.ParticleEffects.LevelUpParticleEffect, this, Level + 1);
        }

        /// <summary>
        /// Clears the stun, the attack, the motion and the carried items (each undoing its effect
        /// first), then lets the rules reset the fighter.
        /// </summary>
        public virtual void Reset()
        {
            _stunTime = 0f;
            IsAttacking = false;
            Body.Velocity = Vector2.Zero;

            foreach (Inventory item in Inventory)
            {
                item.Owner = this;
                item.ResetOwner();
            }
            Inventory.Clear();

            Scene.GameRules.Reset(this);
        }

        public void SpawnBegin()
        {
            Scene.GameRules.SpawnBegin(this);
        }

        public void SpawnEnd()
        {
            Scene.GameRules.SpawnEnd(this);
        }

        public virtual void MorphBegin()
        {
            Scene.GameRules.MorphBegin(this);
        }

        public void MorphEnd()
        {
            Scene.GameRules.MorphEnd(this);
        }

        public override void Destroyed()
        {
            Scene.GameRules.Destroyed(this);
        }

        #endregion

        #region Input verbs

        /// <summary>
        /// Jumps from the ground.
        /// </summary>
        public virtual void Up()
        {
            if (CanMove && Movement == Movement.Ground)
                Body.Velocity.Y = -BaseInfo.JumpStrength;
        }

        /// <summary>
        /// Nothing by default: each fighter reads the Down button in its own Update (charge, butt
        /// attack, dig, egg), and the Player turns it into morph and teleport requests.
        /// </summary>
        public void Down()
        {
        }

        public void Left()
        {
            Run(Direction.Left);
        }

        public void Right()
        {
            Run(Direction.Right);
        }

        /// <summary>
        /// No direction held: the body slows down by its damping.
        /// </summary>
        public void Idle()
        {
            _isRunning = false;
            if (CanMove)
                ApplyDrag();
        }

        public virtual void AttackA()
        {
        }

        public virtual void AttackB()
        {
        }

        /// <summary>
        /// Steers the X velocity towards MovementSpeed; the control of the ground or the air sets
        /// how much of the gap closes per call. Running is not damped.
        /// </summary>
        private void Run(Direction direction)
        {
            _isRunning = true;
            if (!CanMove)
                return;

            Direction = direction;
            float control = Movement == Movement.Ground ? BaseInfo.GroundControl : BaseInfo.AirControl;
            Body.Velocity.X = MathHelper.Lerp(Body.Velocity.X, (int)direction * BaseInfo.MovementSpeed, control);
            Body.Drag.X = 1f;
        }

        /// <summary>
        /// Stunned or attacking fighters keep their motion (knockback, swoop, rolling).
        /// </summary>
        private bool CanMove
        {
            get { return !IsStunned && !IsAttacking; }
        }

        public void ApplyDrag()
        {
            Body.Drag.X = Movement == Movement.Ground ? BaseInfo.GroundDamping : BaseInfo.AirDamping;
        }

        #endregion

        #region Damage

        /// <summary>
        /// Keeps the fighter stunned for at least duration milliseconds; the rules ignore damage
        /// to a stunned fighter.
        /// </summary>
        public virtual void Stun(float duration)
        {
            if (duration > _stunTime)
                _stunTime = duration;
        }

        /// <summary>
        /// The attacker's items (the fighter, or the owner of a projectile) amplify the damage,
        /// this fighter's items and the rules reduce it, and the rules then apply it: they lower
        /// HealthPoints, score, and call Killed at 0.
        /// </summary>
        public override void TakeDamage(float amount, Actor other)
        {
            if (Player.IsKilled)
                return;

            Actor attacker = other is Projectile ? other.Owner : other;
            if (attacker != null)
            {
                foreach (Inventory item in attacker.Inventory)
                    amount = item.AmplifyDamage(amount, this);
            }

            amount = Scene.GameRules.ReduceDamage(ReduceDamage(amount, other), this, other);

            if (amount > 0f && !IsStunned && !Player.IsMorphing)
            {
                Bleed();
                Player.Rumble();
            }

            Scene.GameRules.TakeDamage(amount, this, other);
        }

        /// <summary>
        /// Marks the player killed with the respawn countdown, lets the rules score the kill and
        /// leaves the world. A morphing fighter cannot be killed.
        /// </summary>
        public override void Killed(Actor other)
        {
            if (Player.IsKilled || Player.IsMorphing)
                return;

            Player.IsKilled = true;
            Player.SpawnCountDown = RespawnTime;
            Bleed();
            Scene.GameRules.Killed(this, other);
            World.Remove(this);
        }

        private void Bleed()
        {
            DamageParticleEmitter.Position = Position;
            for (int i = 0; i < 3; i++)
                DamageParticleEmitter.Emit();
        }

        #endregion

        /// <summary>
        /// Counts down the stun and the morph time (only for the morphed forms; at 0 the player
        /// morphs back to the base form) and picks the animation unless attacking.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (_stunTime > 0f)
                _stunTime -= elapsed;

            if (_index > 0 && !Player.IsMorphing && !Player.IsKilled)
            {
                MorphDuration -= elapsed;
                if (MorphDuration <= 0f)
                    Player.MorphTo(0);
            }

            if (!IsAttacking)
            {
                if (IsStunned)
                    ChangeAnimation(HitAnimation);
                else if (Movement == Movement.Ground)
                    ChangeAnimation(_isRunning ? RunAnimation : IdleAnimation);
                else
                    ChangeAnimation(Body.Velocity.Y < 0f ? JumpAnimation : FallAnimation);
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// BaseInfo back to the level's values once the player has acted on it; the carried items
        /// and the battle ball, whatever their order in the world, scale it again for the next
        /// frame.
        /// </summary>
        public void RestoreInfo()
        {
            _levels[Level].CopyTo(BaseInfo);
        }

        public override void Draw(GameTime gameTime, Vector2 position)
        {
            base.Draw(gameTime, position);
            DrawDebug(position);
        }

        /// <summary>
        /// In debug mode, outlines the body.
        /// </summary>
        protected virtual void DrawDebug(Vector2 position)
        {
            if (Game.IsDebug)
                Game.PrimitiveBatch.DrawRectangle(Body.BoundingBox + Body.Position, Color.Transparent, Color.Yellow * 0.5f);
        }
    }
}
