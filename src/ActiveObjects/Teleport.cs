/*
 * Moves a mutanimal between teleports. Overlapping runs when this pad is ready and the mutanimal
 * presses down once. It picks a random ready teleport whose Tag equals this TargetTag, or this pad
 * if none qualifies. It then snaps the mutanimal onto this pad, starts the cooldown on both pads
 * and starts a 400 ms warp. Update on the source pad then holds the mutanimal still, fades it out,
 * moves it at the halfway point, fades it back in and releases it. The target pad only gets its
 * cooldown and a particle burst.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Mutanimalz.GameObjects;
using Mutanimalz.Scenes;
using Bismuth.Framework;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Mathematics;
using Bismuth.Framework.Particles;
using Bismuth.Framework.Physics;

namespace Mutanimalz.ActiveObjects
{
    public class Teleport : ActiveObject
    {
        /// <summary>
        /// _halfWarpTime is derived from this in the constructor, so changing the warp time here
        /// changes both.
        /// </summary>
        private float _warpTime = 400f;
        private float _halfWarpTime;
        private float _timer;
        private float _teleportTimer;
        /// <summary>
        /// Reused on every use and cleared before each search, so no list is allocated per
        /// teleport.
        /// </summary>
        private List<Teleport> _targetTeleports = new List<Teleport>();
        private bool _hasTeleported;

        private Mutanimal _currentMutanimal;
        private Teleport _targetTeleport;

        private ParticleEmitter _teleportEmitter;

        public Teleport(MutanimalzGame game) : base(game)
        {
            Cooldown = 1000f;
            _teleportEmitter = new ParticleEmitter(Body);
            _teleportEmitter.IsActive = false;
            _teleportEmitter.SpawnRate = 100f;
            _teleportEmitter.Position = new Vector2(0f, -15f);
            _halfWarpTime = _warpTime*0.5f;
        }

        /// <summary>
        ///     The time interval between activations
        /// </summary>
        public float Cooldown { get; set; }

        public override void LoadContent()
        {
            base.LoadContent();

            _teleportEmitter.ParticleEffect = Game.BattleScene.ParticleEffects.TeleportParticleEffect;
        }

        /// <summary>
        ///     Is ready to teleport
        /// </summary>
        public bool IsReady
        {
            get
            {
                // A pad is ready only when it is activated, carries no mutanimal, its cooldown has
                // run out and no warp is running.
                return IsActivated && _currentMutanimal == null && _timer <= 0f && _teleportTimer <= 0f;
            }
        }

        /// <summary>
        ///     When the emitter particle will be emitted.
        /// </summary>
        public override bool IsParticleEmitterActivated()
        {
            return IsReady;
        }

        public override void Overlapping(Actor actor)
        {
            if (!this.IsReady || string.IsNullOrEmpty(this.TargetTag))
            {
                return;
            }

            var mutanimal = actor as Mutanimal;
            if (mutanimal != null && mutanimal.Player.Input.Down.IsPressedOnce)
            {
                // Set at once so that Player.Update stops routing movement and attack input to
                // this mutanimal.
                mutanimal.Player.IsTeleporting = true;

                _targetTeleports.Clear();
                foreach (var target in this.World.Actors)
                {
                    var teleport = target as Teleport;
                    if (teleport == null || !teleport.IsReady || teleport.Tag != this.TargetTag)
                    {
                        continue;
                    }

                    _targetTeleports.Add(teleport);
                }

                if (_targetTeleports.Count > 0)
                {
                    var index = Randomizer.GetInt(0, _targetTeleports.Count);
                    _targetTeleport = _targetTeleports[index];
                }
                else
                {
                    // With no ready matching pad, the mutanimal warps onto this same pad: the fade
                    // plays, but its position does not change.
                    _targetTeleport = this;
                }

                _currentMutanimal = mutanimal;
                _currentMutanimal.Position = this.Position;
                _timer = this.Cooldown;
                // Both pads get their cooldown, so the target cannot send the mutanimal straight
                // back; when the target is this pad, it is the same timer.
                _targetTeleport._timer = _targetTeleport.Cooldown;

                _teleportTimer = _warpTime;

                _targetTeleport._teleportEmitter.Emit();
                _teleportEmitter.Emit();

            }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            var elapsedTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            if (_timer > 0f)
            {
                _timer -= elapsedTime;
            }

            if (_teleportTimer > 0f)
            {
                _teleportTimer -= elapsedTime;
            }

            _teleportEmitter.Update(gameTime);

            if (_currentMutanimal != null)
            {
                // Re-applied every frame, with X velocity zeroed and Idle called, so the mutanimal
                // stays frozen for the whole warp.
                _currentMutanimal.Player.IsTeleporting = true;
                _currentMutanimal.Body.Velocity.X = 0f;
                _currentMutanimal.Idle();

                // With a 400 ms warp (half 200), opacity traces: timer 400 gives 1, 300 gives 0.5,
                // 200 gives 0, then 100 gives 0.5 and 0 gives 1. The mutanimal fades out and back
                // in.
                if (_teleportTimer > _halfWarpTime)
                {
                    _currentMutanimal.Opacity = (_teleportTimer - _halfWarpTime) / _halfWarpTime;
                }
                else
                {
                    _currentMutanimal.Opacity = 1f - _teleportTimer / _halfWarpTime;
                }

                // The move happens once, on the first frame below the halfway point, when the
                // mutanimal is nearly invisible; _hasTeleported stops it repeating.
                if (_teleportTimer < _halfWarpTime && !_hasTeleported)
                {
                    if (!string.IsNullOrEmpty(this.ActivationSound))
                    {
                        Game.SoundManager.GetCue(this.ActivationSound).Play();
                    }
                    _currentMutanimal.Position = _targetTeleport.Position;
                    _hasTeleported = true;
                }

                // The timer may end slightly below zero; clearing _currentMutanimal here makes the
                // pad eligible for IsReady again once its cooldown has expired.
                if (_teleportTimer <= 0f)
                {
                    _hasTeleported = false;
                    _currentMutanimal.Player.IsTeleporting = false;
                    _currentMutanimal = null;
                }
            }
        }

        /// <summary>
        ///     Parse the parameters for this teleport.<br/>
        ///     
        ///     Parameter: Cooldown<br/>
        /// </summary>
        /// <param name="parameters"></param>
        public override void ParseParameters(string parameters)
        {
            if (!string.IsNullOrEmpty(parameters))
            {
                // The whole string is the cooldown, for example "1500"; a value that is not a
                // number makes float.Parse throw.
                this.Cooldown = float.Parse(parameters, CultureInfo.InvariantCulture);
            }
        }
    }
}
