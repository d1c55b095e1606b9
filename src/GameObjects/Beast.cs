/*
 * Beast is a Mutanimal with four attacks: a punch, a ground stomp that spawns a shockwave, a butt
 * attack started with Down in the air, and a fire charge built by holding Down on the ground and
 * spent as a radial discharge. AttackA and AttackB only start an attack by setting a state flag, a
 * cooldown and _animationFlag. Update then plays the animation each frame and does the hit at the
 * right moment. CollisionY reacts to landing during a butt attack, and Update spawns the cracks it
 * asks for. LoadContent must run before ChangeColor.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using Bismuth.Framework.Particles;
using AnimationState = Bismuth.Framework.Graphics.AnimationState;

namespace Mutanimalz.GameObjects
{
    public class Beast : Mutanimal
    {
        /// <summary>
        /// Both cooldowns are in milliseconds. Update lowers them, and an attack can start again
        /// once its cooldown is at or below zero.
        /// </summary>
        private float _punchCooldown;
        private float _stompCooldown;
        private bool _isButtAttacking;
        private bool _buttAttackSoundPlayed;
        private bool _isStompAttacking;
        private bool _isPunchAttacking;
        /// <summary>
        /// These templates are set up once in LoadContent. The shockwave is reconfigured and
        /// spawned each time, and the dizzy effect is cloned for each stun.
        /// </summary>
        private Projectiles.Shockwave _shockwaveTemplate;
        private Inventories.Dizzy _dizzyTemplate;
        /// <summary>
        /// Set when a punch, stomp or discharge starts, and cleared when it strikes, so one punch
        /// hits once, one stomp gives one shockwave and one discharge blasts once.
        /// </summary>
        private bool _animationFlag;
        /// <summary>
        /// The punch box is local to the punch's anchor. _punchBoxPosition.X is mirrored by
        /// Direction when the hit is tested.
        /// </summary>
        private Bismuth.Framework.Mathematics.BoundingBox2D _punchBox;
        private Vector2 _punchBoxPosition;
        private Projectiles.ExplosionMark _buttExplosionMark;
        /// <summary>
        /// CollisionY sets this flag and Update clears it, so the cracks are spawned from Update
        /// and not from inside collision handling.
        /// </summary>
        private bool _needToSpawnButtCracks;
        /// <summary>
        /// This is the time in milliseconds that Down has been held on the ground. Past 500 the
        /// charge animation shows; past Info.ChargeSpeed the FireCharged item is granted. Reset,
        /// TakeDamage and releasing Down set it back to zero.
        /// </summary>
        private float _fireCharge;
        /// <summary>
        /// AttackA sets this when it spends a stored charge. Update then plays the discharge until
        /// the animation ends.
        /// </summary>
        private bool _isDischarging;
        /// <summary>
        /// The same FireCharged instance is added when a charge completes and removed when it is
        /// spent.
        /// </summary>
        private Inventories.FireCharged _fireChargeInventory;
        /// <summary>
        /// The loop cue is kept so a new Beast_Charge is started only after the last one has
        /// stopped.
        /// </summary>
        private Cue _chargeCue;

        /// <summary>
        /// While charging, this emitter is driven by hand in Update. AttackA uses it for a single
        /// burst.
        /// </summary>
        private Bismuth.Framework.Particles.ParticleEmitter _emitter = new Bismuth.Framework.Particles.ParticleEmitter();

        public Bismuth.Framework.Graphics.Animation AirPunchAnimation { get; private set; }
        public Bismuth.Framework.Graphics.Animation JumpAttackAnimation { get; private set; }
        public Bismuth.Framework.Graphics.Animation PunchAnimation { get; private set; }
        public Bismuth.Framework.Graphics.Animation StompAnimation { get; private set; }
        public Bismuth.Framework.Graphics.Animation ChargeAnimation { get; private set; }
        public Bismuth.Framework.Graphics.Animation DischargeAnimation { get; private set; }

        /// <summary>
        /// This is the base info cast to BeastInfo. The constructor stores a BeastInfo, so the cast
        /// holds unless BaseInfo is replaced later.
        /// </summary>
        public BeastInfo Info
        {
            get { return base.BaseInfo as BeastInfo; }
        }
        public Beast(MutanimalzGame game, Player player, int index)
            : base(game, player, index)
        {
            base.BaseInfo = new BeastInfo();

            // The body box is 20 wide and 32 tall, with y = 0 at the feet.
            Body.BoundingBox.Min = new Vector2(-10, -32);
            Body.BoundingBox.Max = new Vector2(10, 0);

            _punchBox.Min = new Vector2(-14, -20);
            _punchBox.Max = new Vector2(14, 0);
            _punchBoxPosition = new Vector2(10, -6);

            // One FireCharged item is made per Beast and reused for every charge.
            _fireChargeInventory = new Inventories.FireCharged(Game);
        }
        /// <summary>
        /// The player's colour index for this team picks a column of the colour scheme. A single
        /// recoloured copy of IdleAnimation's texture is then given to every animation. The
        /// Beast-only animations are set only in LoadContent, so this must run after it.
        /// </summary>
        public override void ChangeColor()
        {
            int columnIndex = base.Player.Individual.GetColorIndex(base.Team);
            ColorScheme colorScheme = new ColorScheme(Game.Content.Load<Texture2D>("Textures/Mutanimalz/ColorScheme"));
            this.Portrait = colorScheme.Replace(Game.Content.Load<Texture2D>("Textures/HUD/Portrait3"), columnIndex);
            Texture2D colorTexture = colorScheme.Replace(this.IdleAnimation.Texture, columnIndex);
            this.IdleAnimation.Texture = colorTexture;
            this.RunAnimation.Texture = colorTexture;
            this.JumpAnimation.Texture = colorTexture;
            this.FallAnimation.Texture = colorTexture;
            this.StompAnimation.Texture = colorTexture;
            this.PunchAnimation.Texture = colorTexture;
            this.AirPunchAnimation.Texture = colorTexture;
            this.HitAnimation.Texture = colorTexture;
            this.JumpAttackAnimation.Texture = colorTexture;
            this.ChargeAnimation.Texture = colorTexture;
            this.DischargeAnimation.Texture = colorTexture;
        }
        /// <summary>
        /// The base content is loaded first, and then every animation is loaded from
        /// "Animations/Beast" by name. IdleAnimation is made current so that the Beast has an
        /// animation before its first update.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
            this.IdleAnimation = Game.XmlContent.Load<Bismuth.Framework.Graphics.Animation>("Animations/Beast", "Idle", true);
            this.RunAnimation = Game.XmlContent.Load<Bismuth.Framework.Graphics.Animation>("Animations/Beast", "Run", true);
            this.JumpAnimation = Game.XmlContent.Load<Bismuth.Framework.Graphics.Animation>("Animations/Beast", "Jump", true);
            this.FallAnimation = Game.XmlContent.Load<Bismuth.Framework.Graphics.Animation>("Animations/Beast", "Fall", true);
            this.StompAnimation = Game.XmlContent.Load<Bismuth.Framework.Graphics.Animation>("Animations/Beast", "Stomp", true);
            this.PunchAnimation = Game.XmlContent.Load<Bismuth.Framework.Graphics.Animation>("Animations/Beast", "Punch", true);
            this.AirPunchAnimation = Game.XmlContent.Load<Bismuth.Framework.Graphics.Animation>("Animations/Beast", "AirPunch", true);
            this.HitAnimation = Game.XmlContent.Load<Bismuth.Framework.Graphics.Animation>("Animations/Beast", "Hit", true);
            this.JumpAttackAnimation = Game.XmlContent.Load<Bismuth.Framework.Graphics.Animation>("Animations/Beast", "JumpAttack", true);
            this.ChargeAnimation = Game.XmlContent.Load<Bismuth.Framework.Graphics.Animation>("Animations/Beast", "Charge", true);
            this.DischargeAnimation = Game.XmlContent.Load<Bismuth.Framework.Graphics.Animation>("Animations/Beast", "Discharge", true);
            this.ChangeAnimation(this.IdleAnimation);

            _shockwaveTemplate = new Projectiles.Shockwave(Game);
            _shockwaveTemplate.LoadContent();

            _dizzyTemplate = new Inventories.Dizzy(Game);
            _dizzyTemplate.LoadContent();

            // The crack mark is a template that is cloned at each butt-attack landing. Its origin
            // is centred so that the clone sits on the Beast's position.
            _buttExplosionMark = new Projectiles.ExplosionMark(Game);
            _buttExplosionMark.Texture = Game.Content.Load<Texture2D>("Textures/Mutanimalz/ButtCracks");
            _buttExplosionMark.SetOriginCenter();
            _buttExplosionMark.Time = 3000;

            GlowTexture = Game.Content.Load<Texture2D>("Textures/Mutanimalz/BeastGlow");
        }
        /// <summary>
        /// During a butt attack, any Y collision shakes the screen in proportion to the fall speed.
        /// For example, Velocity.Y = 500 gives a strength of 10. Cracks are only requested when the
        /// Beast was moving down.
        /// </summary>
        public override bool CollisionY(Actor other)
        {
            if (_isButtAttacking)
            {
                base.Scene.Earthquake.Push(new Mutanimalz.Earthquakes.EarthquakeY(Body.Velocity.Y * 0.02f, 0, 0.04f));
                Game.SoundManager.GetCue("Beast_ButtAttack_Lands").Play();
                Game.SoundManager.GetCue("Blast").Play();
                if (Body.Velocity.Y > 0)
                {
                    _needToSpawnButtCracks = true;
                }
            }
            return base.CollisionY(other);
        }
        /// <summary>
        /// A morph ends any butt attack in progress. The other attack flags are left as they are.
        /// </summary>
        public override void MorphBegin()
        {
            base.MorphBegin();

            _isButtAttacking = false;
        }
        public override void Reset()
        {
            base.Reset();
            _fireCharge = 0;
        }
        /// <summary>
        /// Update handles one attack state per frame in priority order: punch, then stomp, then
        /// everything else (discharge, charge, butt attack, cracks). base.Update always runs last.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            float elapsedMilliseconds = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // Elapsed milliseconds are taken away each frame, so a cooldown can go below zero.
            // AttackA and AttackB only test for <= 0.
            if (_punchCooldown > 0)
            {
                _punchCooldown -= elapsedMilliseconds;
            }
            if (_stompCooldown > 0)
            {
                _stompCooldown -= elapsedMilliseconds;
            }
            // IgnoreAnimationChange is cleared every update and set again only while an attack
            // holds the animation.
            this.IgnoreAnimationChange = false;
            if (_isPunchAttacking)
            {
                // The end of an attack is detected before the animation is reapplied. The last
                // frame still reapplies the animation, and the attack stops on the next update.
                if (CurrentAnimation.State == AnimationState.Finished || CurrentAnimation.State == AnimationState.Idle)
                {
                    this.IsAttacking = false;
                    _isPunchAttacking = false;
                }
                if (this.Movement == Movement.Air)
                {
                    // The playback speed scales with the cooldown, so the animation fits inside
                    // it. PunchCooldown 600 gives 12 FPS, and 300 gives 24. A punch that started
                    // on the ground switches to the air version if the Beast leaves the ground.
                    AirPunchAnimation.FPS = 12 * (600 / this.Info.PunchCooldown);
                    ChangeAnimation(AirPunchAnimation);
                }
                else
                {
                    PunchAnimation.FPS = 12 * (600 / this.Info.PunchCooldown);
                    ChangeAnimation(PunchAnimation);
                }
                this.IgnoreAnimationChange = true;
                ApplyDrag();

                // Hit detection runs on the first update that shows frame 1.
                if (this.CurrentAnimation.FrameIndex > 0 && this.CurrentAnimation.FrameIndex < 2 && _animationFlag)
                {
                    _animationFlag = false;
                    PunchAttack();
                }
            }
            else if (_isStompAttacking)
            {
                // The stomp ends when its animation finishes or is idle, just as the punch does.
                ApplyDrag();
                if (CurrentAnimation.State == AnimationState.Finished || CurrentAnimation.State == AnimationState.Idle)
                {
                    this.IsAttacking = false;
                    _isStompAttacking = false;
                }
                // The stomp speed follows the same scaling as the punch. StompCooldown 1400 gives
                // 6 FPS, and 700 gives 12.
                StompAnimation.FPS = 6 * (1400 / this.Info.StompCooldown);
                ChangeAnimation(StompAnimation);
                this.IgnoreAnimationChange = true;

                // The shockwave fires on the first update past frame 0 while the stomp animation
                // is current. Clearing _animationFlag stops it from firing again on later frames.
                if (CurrentAnimation == StompAnimation && CurrentAnimation.FrameIndex > 0 && _animationFlag)
                {
                    _animationFlag = false;
                    // The shared template is set to this Beast's facing, position and owner before
                    // Spawn puts it into the world.
                    _shockwaveTemplate.Direction = this.Direction;
                    _shockwaveTemplate.Position = Position;
                    _shockwaveTemplate.Owner = this;
                    _shockwaveTemplate.Spawn(this.World);
                    base.Scene.Earthquake.Push(new Mutanimalz.Earthquakes.EarthquakeY(13, 0, 0.04f));

                    Game.SoundManager.GetCue("Beast_Stomp").Play();
                    Game.SoundManager.GetCue("Blast").Play();
                }
            }
            else
            {
                // RageAttack runs on the first update of the discharge.
                if (_isDischarging)
                {
                    IsAttacking = true;
                    ChangeAnimation(DischargeAnimation);
                    IgnoreAnimationChange = true;
                    if (_animationFlag)
                    {
                        _animationFlag = false;
                        RageAttack();
                    }
                    // The discharge ends when its animation finishes. The colour is set back to
                    // white at that point.
                    if (DischargeAnimation.State == AnimationState.Finished || DischargeAnimation.State == AnimationState.Idle)
                    {
                        _isDischarging = false;
                        IsAttacking = false;
                        Color = Color.White;
                    }
                }

                // The emitter is switched off every update and switched on again below only while
                // a visible charge is held, so it stops as soon as charging stops.
                _emitter.IsActive = false;
                // Charging needs Down held on the ground while not teleporting, and no FireCharged
                // item may already be held, so only one charge can be stored.
                if (this.Player.Input.Down.IsPressed &&
                    !this.Player.IsTeleporting &&
                    this.Movement == Movement.Ground &&
                    !this.InventoryContains<Inventories.FireCharged>())
                {
                    _emitter.ParticleEffect = Scene.ParticleEffects.Beast_ChargeParticleEffect;
                    _fireCharge += elapsedMilliseconds;
                    // For the first 500 ms the charge builds with no animation, particles or
                    // sound.
                    if (_fireCharge > 500)
                    {
                        IsAttacking = true;
                        ChangeAnimation(ChargeAnimation);
                        _emitter.Position = Body.Position + new Vector2(0, -12);
                        _emitter.SpawnRate = 10;
                        _emitter.IsActive = true;
                        _emitter.Update(gameTime);
                    // Beast_Charge is played again each time the previous cue stops, so the sound
                    // loops for as long as the charge is shown.
                    if (_chargeCue == null || _chargeCue.IsStopped)
                    {
                        _chargeCue = Game.SoundManager.GetCue("Beast_Charge");
                        _chargeCue.Play();
                    }
                    }
                    
                    // While Down is held, horizontal drag is set to ground damping, which holds
                    // the Beast in place.
                    Body.Drag.X = base.BaseInfo.GroundDamping;
                    // Once the held time passes Info.ChargeSpeed, the reused FireCharged item is
                    // given the duration and speed boost from Info and added to the inventory. The
                    // timer then resets.
                    if (_fireCharge > Info.ChargeSpeed)
                    {
                        _fireChargeInventory.Duration = Info.ChargeDuration;
                        _fireChargeInventory.SpeedBoost = Info.ChargeSpeedBoost;
                        base.Inventory.Add(_fireChargeInventory);
                        IsAttacking = false;
                        _fireCharge = 0;
                    }
                }
                // Releasing Down clears the charge only when IsAttacking is also set, as it is
                // once the 500 ms threshold has been passed.
                if (!this.Player.Input.Down.IsPressed && _fireCharge > 0 && IsAttacking)
                {
                    IsAttacking = false;
                    _fireCharge = 0;
                }
                // A butt attack starts on the frame Down is first pressed in the air, as long as
                // no other attack is running.
                if (this.Player.Input.Down.IsPressedOnce && !this.Player.IsTeleporting && this.Movement == Movement.Air && !IsAttacking)
                {
                    IsAttacking = _isButtAttacking = true;
                }
                // For each frame of the butt attack, the Beast is pushed down by one more unit of
                // force and tests for stomping an enemy. The start sound plays only once per
                // attack.
                if (_isButtAttacking)
                {
                    IsAttacking = _isButtAttacking;
                    if (!_buttAttackSoundPlayed)
                    {
                        Game.SoundManager.GetCue("Beast_ButtAttack").Play();
                        _buttAttackSoundPlayed = true;
                    }
                    ApplyDrag();
                    Body.Force.Y += 1;
                    ChangeAnimation(JumpAttackAnimation);
                    ButtAttack();

                    // Landing ends the attack and resets the sound, so the next butt attack plays
                    // its start sound again.
                    if (this.Movement == Movement.Ground)
                    {
                        IsAttacking = _isButtAttacking = false;
                        _buttAttackSoundPlayed = false;
                    }
                }
                // The mark is cloned so each landing leaves its own cracks, placed at the Beast's
                // position.
                if (_needToSpawnButtCracks)
                {
                    _needToSpawnButtCracks = false;
                    Actor explosionMark = _buttExplosionMark.Clone();
                    explosionMark.Position = Position;
                    World.Add(explosionMark);
                }
            }
            base.Update(gameTime);
        }
        /// <summary>
        /// Any hit resets the fire charge, even if the hurt sound is skipped because the Beast is
        /// stunned or has no health left.
        /// </summary>
        public override void TakeDamage(float amount, Actor other)
        {
            base.TakeDamage(amount, other);
            if (!this.IsStunned && this.HealthPoints > 0)
            {
                Game.SoundManager.GetCue("Beast_Hurts").Play();
            }
            _fireCharge = 0;
        }
        public override void Killed(Actor other)
        {
            base.Killed(other);
            Game.SoundManager.GetCue("Beast_Deaths").Play();
        }
        /// <summary>
        /// A stored charge takes priority over a punch. The charge is spent, the Beast hops up, the
        /// screen shakes and one particle burst is emitted. The function then returns so that no
        /// punch starts. RageAttack itself runs from Update.
        /// </summary>
        public override void AttackA()
        {
            if (!this.IsAttacking && InventoryContains<Inventories.FireCharged>())
            {
                _isDischarging = true;
                _animationFlag = true;
                Inventory.Remove(_fireChargeInventory);
                Glow = 0;
                Body.Velocity.Y = -100;
                Scene.Earthquake.Push(new Mutanimalz.Earthquakes.EarthquakeX(15));

                _emitter.ParticleEffect = Scene.ParticleEffects.Beast_DischargeParticleEffect;
                _emitter.Position = Position - new Vector2(0, 12);
                _emitter.Emit();

                Game.SoundManager.GetCue("Intro_Boom").Play();
                return;
            }
            // A punch needs no attack running and an expired cooldown. On the ground the Beast
            // stops and uses PunchAnimation; in the air it keeps its vertical motion and uses
            // AirPunchAnimation.
            if (!this.IsAttacking && _punchCooldown <= 0)
            {
                Game.SoundManager.GetCue("Beast_Punch").Play();
                Body.Force.X = 0;
                if (this.Movement == Movement.Ground)
                {
                    Body.Velocity.X = 0;
                    ChangeAnimation(PunchAnimation);
                }
                else
                {
                    ChangeAnimation(AirPunchAnimation);
                }
                IsAttacking = true;
                _animationFlag = true;
                _punchCooldown = Info.PunchCooldown;
                _isPunchAttacking = true;
            }
        }
        /// <summary>
        /// A stomp can only start on the ground, with no attack running and an expired cooldown. It
        /// stops all horizontal motion.
        /// </summary>
        public override void AttackB()
        {
            if (this.Movement == Movement.Ground && !this.IsAttacking && _stompCooldown <= 0)
            {
                Body.Velocity.X = 0;
                Body.Force.X = 0;
                ChangeAnimation(StompAnimation);
                IsAttacking = true;
                _animationFlag = true;
                _stompCooldown = Info.StompCooldown;
                _isStompAttacking = true;
            }
        }
        /// <summary>
        /// Every enemy actor is tested against the punch box and hit once per punch, because Update
        /// calls this only once per punch.
        /// </summary>
        private void PunchAttack()
        {
            foreach (Actor other in this.World.Actors)
            {
                if (IsEnemy(other))
                {
                    // The box is _punchBox, plus the anchor mirrored by Direction, plus the body
                    // position. Facing with Direction as 1 at (100, 200), the box runs from (96,
                    // 174) to (124, 194).
                    Bismuth.Framework.Mathematics.BoundingBox2D boundingBox = _punchBox + new Vector2(_punchBoxPosition.X * (int)Direction, _punchBoxPosition.Y) + Body.Position;
                    Bismuth.Framework.Mathematics.BoundingBox2D otherBoundingBox = other.Body.BoundingBox + other.Body.Position;
                    if (boundingBox.Intersects(otherBoundingBox))
                    {
                        other.TakeDamage(Damage.Beast_PunchAttack, this);
                        if (other is Mutanimal)
                        {
                            (other as Mutanimal).Stun(Damage.Beast_PunchAttackStun);
                        }
                        // An air punch sets the target's vertical and horizontal velocity to 300,
                        // with the horizontal part in the facing direction. A ground punch sets
                        // the horizontal velocity to 600.
                        if (CurrentAnimation == AirPunchAnimation)
                        {
                            other.Body.Velocity.Y = 300;
                            other.Body.Velocity.X = 300 * (int)Direction;
                        }
                        else
                        {
                            other.Body.Velocity.X = 600 * (int)Direction;
                        }
                        // On a roll below Info.StunChance, a clone of the dizzy template with this
                        // Beast's factors is added, unless the target already has one.
                        int random = Randomizer.GetInt(0, 100);
                        if (random < Info.StunChance)
                        {
                            bool hasDizzy = other.InventoryContains<Inventories.Dizzy>();
                            if (!hasDizzy)
                            {
                                var dizzy = (Inventories.Dizzy)_dizzyTemplate.Clone();
                                dizzy.JumpFactor = Info.DizzyJumpFactor;
                                dizzy.SpeedFactor = Info.DizzySpeedFactor;
                                dizzy.Duration = Info.DizzyDuration;
                                other.Inventory.Add(dizzy);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The test only runs while the Beast is moving down. The loop does not stop after a hit,
        /// so several enemies overlapped in the same update are each hit.
        /// </summary>
        private void ButtAttack()
        {
            if (Body.Velocity.Y > 0)
            {
                foreach (Actor other in this.World.Actors)
                {
                    if (IsEnemy(other))
                    {
                        Bismuth.Framework.Mathematics.BoundingBox2D boundingBox = Body.BoundingBox + Body.Position;
                        Bismuth.Framework.Mathematics.BoundingBox2D otherBoundingBox = other.Body.BoundingBox + other.Body.Position;
                        float feetY = this.Body.BoundingBox.Max.Y + this.Body.PreviousPosition.Y;
                        float otherTopY = other.Body.BoundingBox.Min.Y + other.Body.PreviousPosition.Y;
                        // feetY < otherTopY compares previous positions and counts only targets whose top
                        // was below the Beast's feet, so side contact does not count.
                        if (boundingBox.Intersects(otherBoundingBox) && feetY < otherTopY)
                        {
                            other.TakeDamage(Damage.Beast_ButtAttack, this);
                            if (other is Mutanimal)
                            {
                                (other as Mutanimal).Stun(Damage.Beast_ButtAttackStun);
                            }
                            if (other is HatchingEgg)
                            {
                                other.Killed(this);
                                other.Destroyed();
                            }
                            // A hit ends the butt attack, bounces the Beast up at -300 and pushes
                            // the target at 100.
                            IsAttacking = _isButtAttacking = false;
                            Body.Velocity.Y = -300;
                            other.Body.Velocity.Y = 100;

                            base.Scene.Earthquake.Push(new Mutanimalz.Earthquakes.EarthquakeY(10, 0, 0.04f));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Every enemy whose body is within 64 units is damaged, stunned if it is a Mutanimal, and
        /// knocked straight away from the Beast at speed 500. Squared lengths are compared, so 64
        /// becomes 4096.
        /// </summary>
        private void RageAttack()
        {
            foreach (Actor other in this.World.Actors)
            {
                if (IsEnemy(other))
                {
                    float radius = 64f;
                    if ((other.Body.Position - Body.Position).LengthSquared() < radius * radius)
                    {
                        other.TakeDamage(Damage.Beast_RageAttack, this);
                        if (other is Mutanimal)
                        {
                            (other as Mutanimal).Stun(Damage.Beast_RageAttackStun);
                        }
                        if (other is HatchingEgg)
                        {
                            other.Killed(this);
                            other.Destroyed();
                        }
                        other.Body.Velocity = Vector2.Normalize(other.Body.Position - Body.Position) * 500;
                    }
                }
            }
        }
        /// <summary>
        /// In debug mode, the punch box is drawn at the spot PunchAttack tests, using the same
        /// mirrored offset.
        /// </summary>
        protected override void DrawDebug(Vector2 position)
        {
            base.DrawDebug(position);

            if (Game.IsDebug)
            {
                Vector2 punchAttackPosition = new Vector2(_punchBoxPosition.X * (int)Direction, _punchBoxPosition.Y);
                Game.PrimitiveBatch.DrawRectangle(_punchBox + punchAttackPosition + Body.Position, Color.Transparent, Color.Red * 0.5f);
            }
        }
    }
}
