/*
 * Drives one participant. It owns four mutanimals (Ump, Beast, Spikey and Hawk at indices 0 to 3),
 * spawns them, morphs between them and routes input to the current one. Update works as a
 * per-frame state machine: team selection short-circuits everything; otherwise a 1180 ms spawn
 * timer adds the mutanimal to the world when 400 ms remain, and a 600 ms morph timer swaps
 * mutanimals at the same mark. Input reaches the mutanimal only while the player is playing and
 * not spawning, morphing or teleporting. LoadMutanimals must run before Spawn or Update, because
 * both index AllMutanimalz and use CurrentMutanimal.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Mutanimalz.GameObjects;
using Mutanimalz.Scenes;
using Mutanimalz.Statistics;
using Mutanimalz.Inventories;
using Bismuth.Framework;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Particles;
using Bismuth.Framework.Physics;

namespace Mutanimalz
{
    public class Player
    {
        #region Properties

        public MutanimalzGame Game
        {
            get;
            private set;
        }

        public BattleScene Scene
        {
            get;
            private set;
        }

        public int PlayerIndex
        {
            get;
            set;
        }

        public PlayerInput Input
        {
            get;
            set;
        }

        public Individual Individual
        {
            get;
            set;
        }

        public Mutanimal CurrentMutanimal
        {
            get;
            set;
        }

        public bool IsPlaying
        {
            get;
            set;
        }

        public bool IsKilled
        {
            get;
            set;
        }

        public bool IsMorphing
        {
            get;
            set;
        }

        public bool IsSpawning
        {
            get;
            set;
        }

        public bool IsTeleporting
        {
            get;
            set;
        }

        public bool AllowRespawn
        {
            get;
            set;
        }

        public bool AutoSpawn
        {
            get;
            set;
        }

        public float SpawnCountDown
        {
            get;
            set;
        }

        public int Score
        {
            get;
            set;
        }

        public Mutanimal MorphToMutanimal
        {
            get { return _morphTo; }
        }

        /// <summary>
        ///     The player team of the player. This is set at character selection, when players can choose a specific team.
        /// </summary>
        public Team Team
        {
            get;
            set;
        }

        public bool IsSelectingTeam
        {
            get;
            set;
        }

        #endregion

        private ParticleEmitter _morphParticleEmitter;
        private float _morphTime;
        private float _spawnTime;
        private Mutanimal _morphTo;
        private PlayerStart _spawnTo;
        private bool _hasMorphed;
        private bool _hasSpawned;

        public int SortOrder = int.MaxValue;
        /// <summary>
        /// The slot order is fixed by LoadMutanimals, and MorphTo's typeIndex indexes these slots
        /// directly.
        /// </summary>
        public Mutanimal[] AllMutanimalz = new Mutanimal[4];

        public Player(MutanimalzGame game, int playerIndex)
        {
            this.Game = game;
            this.PlayerIndex = playerIndex;
            this.IsPlaying = false;
            this.AllowRespawn = true;
            this.Scene = game.BattleScene;
            _morphParticleEmitter = new ParticleEmitter();
            _morphParticleEmitter.SpawnRate = 20f;
        }

        public Mutanimal LoadMutanimal(Mutanimal mutanimal)
        {
            // Both coordinates are set to -100 before loading.
            mutanimal.Position = new Vector2(-100f);
            mutanimal.LoadContent();
            return mutanimal;
        }

        public void LoadContent()
        {
            _morphParticleEmitter.ParticleEffect = Scene.ParticleEffects.MorphParticleEffect;
        }

        public void LoadMutanimals(Dictionary<string, MutanimalInfo[]> levels)
        {
            AllMutanimalz[0] = LoadMutanimal(new Ump(this.Game, this, 0));
            AllMutanimalz[1] = LoadMutanimal(new Beast(this.Game, this, 1));
            AllMutanimalz[2] = LoadMutanimal(new Spikey(this.Game, this, 2));
            AllMutanimalz[3] = LoadMutanimal(new Hawk(this.Game, this, 3));

            // The dictionary must hold these four keys, otherwise the indexer throws
            // KeyNotFoundException.
            AllMutanimalz[0].LoadLevels(levels["Ump"]);
            AllMutanimalz[1].LoadLevels(levels["Beast"]);
            AllMutanimalz[2].LoadLevels(levels["Spikey"]);
            AllMutanimalz[3].LoadLevels(levels["Hawk"]);


            CurrentMutanimal = AllMutanimalz[0];
        }

        public void ChangeColor()
        {
            for (int i = 0; i < 4; i++)
            {
                AllMutanimalz[i].ChangeColor();
            }
        }

        public void Spawn()
        {
            // Only activated player starts count. With none, Spawn changes nothing except
            // _morphTo, so IsPlaying and IsKilled keep their values.
            var playerStarts = Scene.World.PlayerStarts.Where(e => e.IsActivated).ToArray();
            _morphTo = AllMutanimalz[0];

            if (playerStarts.Length > 0)
            {
                this.IsPlaying = true;
                this.IsKilled = false;
                // 1180 ms in total: the mutanimal enters the world when fewer than 400 ms remain,
                // that is after 780 ms, and IsSpawning stays true for the last 400 ms.
                _spawnTime = 400f + 780f;
                _hasSpawned = false;

                CurrentMutanimal = AllMutanimalz[0];
                // The player always respawns as the base kind at index 0, reset before the spawn
                // effect starts.
                CurrentMutanimal.Reset();
                CurrentMutanimal.SpawnBegin();
                var index = Randomizer.GetInt(0, playerStarts.Length);
                _spawnTo = playerStarts[index];
                _spawnTo.Spawn(CurrentMutanimal);
            }
        }

        public void MorphTo(int typeIndex)
        {
            if (!IsMorphing)
            {
                IsMorphing = true;
                _hasMorphed = false;

                // Morphing to any index above 0 plays the morph-in cue; going back to index 0
                // plays the morph-out cue.
                if (typeIndex > 0)
                {
                    Game.SoundManager.GetCue("Morph_In").Play();
                }
                else
                {
                    Game.SoundManager.GetCue("Morph_Out").Play();
                }

                // The swap happens once the timer drops below 400, so 200 ms into the 600 ms
                // morph.
                _morphTime = 600f;
                _morphTo = AllMutanimalz[typeIndex];

                CurrentMutanimal.MorphBegin();
            }
        }

        public void Replace(Mutanimal oldMutanimal, Mutanimal newMutanimal)
        {
            // Physics state, direction, movement and health carry over, so the morph does not
            // interrupt motion or heal the fighter.
            newMutanimal.Reset();
            newMutanimal.Direction = oldMutanimal.Direction;
            newMutanimal.Movement = oldMutanimal.Movement;
            newMutanimal.Position = oldMutanimal.Position;
            newMutanimal.Body.Velocity = oldMutanimal.Body.Velocity;
            newMutanimal.Body.Force = oldMutanimal.Body.Force;
            newMutanimal.Body.Drag = oldMutanimal.Body.Drag;
            newMutanimal.HealthPoints = oldMutanimal.HealthPoints;

            Scene.World.Remove(oldMutanimal);
            Scene.World.Add(newMutanimal);

            // The loop runs backwards because items are removed from the list it walks. Only
            // PowerUp items move to the new mutanimal; any other inventory stays with the old one.
            for (int i = oldMutanimal.Inventory.Count - 1; i >= 0; i--)
            {
                var powerup = oldMutanimal.Inventory[i] as PowerUp;
                if (powerup != null)
                {
                    oldMutanimal.Inventory.Remove(powerup);
                    newMutanimal.Inventory.Add(powerup);
                }
            }

            this.CurrentMutanimal = newMutanimal;
            // The old mutanimal is reset after it leaves the world, ready for a later morph back.
            oldMutanimal.Reset();
        }

        public void Update(GameTime gameTime)
        {
            var elapsedTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (this.IsSelectingTeam)
            {
                SelectTeamUpdate(gameTime);
                return;
            }

            if (SpawnCountDown > 0f)
            {
                SpawnCountDown -= elapsedTime;
            }

            // Derived from the timer each frame, so it turns false on its own once the spawn time
            // runs out.
            this.IsSpawning = (_spawnTime > 0f);
            if (this.IsSpawning)
            {
                _spawnTime -= elapsedTime;
                if (_spawnTime < 400f && !_hasSpawned)
                {
                    _hasSpawned = true;
                    Scene.World.Add(CurrentMutanimal);
                    CurrentMutanimal.SpawnEnd();
                }
            }

            this.IsMorphing = (_morphTime > 0f);
            if (this.IsMorphing)
            {
                _morphTime -= elapsedTime;
                if (_morphTime < 400f && !_hasMorphed)
                {
                    _hasMorphed = true;
                    // Morphing into the kind already in use levels it up instead; switching to
                    // another kind replaces it and restarts its level.
                    if (CurrentMutanimal != _morphTo)
                    {
                        Replace(CurrentMutanimal, _morphTo);
                        CurrentMutanimal.ResetLevel();
                    }
                    else
                    {
                        CurrentMutanimal.LevelUp();
                    }

                    CurrentMutanimal.MorphEnd();
                }
            }

            _morphParticleEmitter.Position = CurrentMutanimal.Position - new Vector2(0f, 16f);
            // The emitter runs during the first 200 ms of a morph (timer 600 to 400) and during
            // the 400 ms of a spawn before the mutanimal appears (timer 800 to 400, that is 380 to
            // 780 ms in).
            _morphParticleEmitter.IsActive = _morphTime > 400f || (_spawnTime > 400f && _spawnTime <= 800f);

            _morphParticleEmitter.Update(gameTime);

            if (this.IsPlaying && !this.IsMorphing && !this.IsTeleporting && !this.IsSpawning)
            {
                if (this.IsKilled)
                {
                    // A killed player respawns only when respawn is allowed, the countdown has run
                    // out, and either AutoSpawn is on or A, B or Up was just pressed.
                    if (AllowRespawn && SpawnCountDown <= 0f && (AutoSpawn || Input.ActionA.IsPressedOnce || Input.ActionB.IsPressedOnce || Input.Up.IsPressedOnce))
                    {
                        Spawn();
                    }
                }
                else
                {
                    if (Input.ActionA.IsPressedOnce)
                    {
                        CurrentMutanimal.AttackA();
                    }
                    if (Input.ActionB.IsPressedOnce)
                    {
                        CurrentMutanimal.AttackB();
                    }
                    // Up wins over Down and Left wins over Right; with neither Left nor Right
                    // held, the mutanimal is told to idle.
                    if (Input.Up.IsPressed)
                    {
                        CurrentMutanimal.Up();
                    }
                    else if (Input.Down.IsPressed)
                    {
                        CurrentMutanimal.Down();
                    }

                    if (Input.Left.IsPressed)
                    {
                        CurrentMutanimal.Left();
                    }
                    else if (Input.Right.IsPressed)
                    {
                        CurrentMutanimal.Right();
                    }
                    else
                    {
                        CurrentMutanimal.Idle();
                    }
                }
            }

            // Set even while input is blocked; the same single Down press is what
            // Teleport.Overlapping reads to start a warp.
            CurrentMutanimal.IsMorphRequested = (!this.IsMorphing && Input.Down.IsPressedOnce);
            CurrentMutanimal.RestoreInfo();
        }

        private void SelectTeamUpdate(GameTime gameTime)
        {
            if (this.Input.Left.IsPressed)
            {
                this.Team = Team.A;
            }
            else if (Input.Right.IsPressed)
            {
                this.Team = Team.B;
            }
            // Left picks team A and Right picks team B. Once a team is chosen, A or B confirms it.
            // If Spawn finds no activated start, IsPlaying stays false and the player keeps
            // selecting.
            if (this.Team != Team.None)
            {
                if (this.Input.ActionA.IsPressedOnce || Input.ActionB.IsPressedOnce)
                {
                    this.Spawn();
                    if (this.IsPlaying)
                    {
                        this.IsSelectingTeam = false;
                        // Set color
                        for (int i = 0; i < this.AllMutanimalz.Length; i++)
                        {
                            // All four mutanimals get the team and are recoloured, not just the
                            // current one, so a later morph shows the same team colour.
                            this.AllMutanimalz[i].Team = this.Team;
                            this.AllMutanimalz[i].ChangeColor();
                        }
                    }
                }
            }
        }

        public void Rumble()
        {
            if (Input.Vibrator != null)
            {
                Input.Vibrator.RumbleLeft(1f, 200f);
                Input.Vibrator.RumbleRight(1f, 200f);
            }
        }
    }
}
