/*
 * Holds a level's layers, actors, player starts and particle effects, and steps and draws them
 * each frame. Add and Remove register an actor with the physics simulator, moving-platform list
 * and collision masks as its type calls for; while Update is iterating they only queue into
 * _addList and _removeList, which the next Update applies first. Draw paints the background, then
 * for the main layer splits actors into three passes placed around the tiles and particle effects.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Bismuth.Framework.Physics;
using Bismuth.Framework.Particles;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Mutanimalz.Collision;

namespace Mutanimalz.GameObjects
{
    public class World
    {
        #region fields
        /// <summary>
        /// Drawn after the ordinary actors; _prevParticleEffects below is drawn before them, just
        /// after the main layer's tiles. Both lists are updated every frame.
        /// </summary>
        private List<IParticleEffect> _particleEffects = new List<IParticleEffect>();
        private List<IParticleEffect> _prevParticleEffects = new List<IParticleEffect>();
        private List<WorldLayer> _layers = new List<WorldLayer>();
        private List<PlayerStart> _playerStarts = new List<PlayerStart>();

        private List<Actor> _actors = new List<Actor>();
        private List<Actor> _addList = new List<Actor>();
        private List<Actor> _removeList = new List<Actor>();

        /// <summary>
        /// False while Update walks _actors, so Add and Remove called from inside actor updates
        /// queue up instead of changing the list mid-enumeration, which List&lt;T&gt; rejects with
        /// an exception.
        /// </summary>
        private bool _allowAddRemove = true;

        /// <summary>
        /// Scratch lists cleared and refilled each time the main layer is drawn.
        /// </summary>
        private List<Actor> _postDraw = new List<Actor>();
        private List<Actor> _mainDraw = new List<Actor>();

        /// <summary>
        /// 1x1 white texture, stretched and tinted to BackgroundColor when there is no Background.
        /// </summary>
        private Texture2D _pixelTexture;
        #endregion

        #region properties
        public MutanimalzGame Game
        {
            get;
            private set;
        }

        public Texture2D Background
        {
            get;
            set;
        }

        public Color BackgroundColor
        {
            get;
            set;
        }

        public PhysicsSimulator PhysicsSimulator
        {
            get;
            private set;
        }

        public WorldLayer MainLayer
        {
            get;
            private set;
        }

        public WorldCollisionManager CollisionManager
        {
            get;
            set;
        }

        public List<IParticleEffect> ParticleEffects
        {
            get { return _particleEffects; }
        }

        public List<IParticleEffect> PrevParticleEffects
        {
            get { return _prevParticleEffects; }
        }

        public IEnumerable<WorldLayer> Layers
        {
            get { return _layers; }
        }

        public List<PlayerStart> PlayerStarts
        {
            get { return _playerStarts; }
        }

        public IEnumerable<Actor> Actors
        {
            get { return _actors; }
        }

        /// <summary>
        /// True only while the post-draw actors are being drawn, so their Draw can tell which pass
        /// it is in.
        /// </summary>
        public bool IsInPostDraw
        {
            get;
            private set;
        }
        #endregion

        #region ctor
        public World(MutanimalzGame game)
        {
            Game = game;
            PhysicsSimulator = new PhysicsSimulator();
            CollisionManager = new WorldCollisionManager(this);

            _pixelTexture = new Texture2D(Game.GraphicsDevice, 1, 1);
            _pixelTexture.SetData(new Color[] { Color.White });
        }
        #endregion

        #region methods
        /// <summary>
        /// Only ParticleEffects are cleared; PrevParticleEffects keep their particles.
        /// </summary>
        public void ClearParticles()
        {
            foreach (IParticleEffect effect in _particleEffects)
            {
                effect.Clear();
            }
        }

        /// <summary>
        /// Shifts both points from world space into the main layer's tile map space, e.g. with the
        /// layer at (100, 0) the point (132, 16) becomes (32, 16). MainLayer must have been set by
        /// AddLayer.
        /// </summary>
        public bool IsLineOfSight(Vector2 start, Vector2 end)
        {
            WorldLayer layer = MainLayer;

            start -= layer.Position;
            end -= layer.Position;

            return TileMapHelper.IsLineOfSight(layer.TileMap, start, end);
        }

        /// <summary>
        /// Each layer belongs to one world. A later layer flagged IsMainLayer replaces MainLayer
        /// and the collision tile map; layers draw in the order they were added.
        /// </summary>
        public void AddLayer(WorldLayer layer)
        {
            if (layer.World != null)
                throw new ArgumentException("This layer is already added to a world.", "layer");

            _layers.Add(layer);
            layer.World = this;

            if(layer.IsMainLayer)
            {
                MainLayer = layer;
                CollisionManager.TileMap = MainLayer.TileMap;
            }
        }

        /// <summary>
        /// Registers with physics only when SimulatePhysics is set, and hands moving platforms and
        /// the non-null collision masks of an ActiveObject's visuals to the collision manager.
        /// While deferred, none of this happens and actor.World stays unset until the next Update.
        /// </summary>
        public void Add(Actor actor)
        {
            if (_allowAddRemove)
            {
                if (actor.SimulatePhysics)
                {
                    PhysicsSimulator.Add(actor.Body);
                }

                if (actor is MovingPlatform)
                {
                    CollisionManager.MovingPlatforms.Add((MovingPlatform)actor);
                }

                if (actor is ActiveObject)
                {
                    ActiveObject activeObject = (ActiveObject)actor;

                    ActiveObjectVisual[] visuals = activeObject.Visuals;
                    for (int i = 0; i < visuals.Length; i++)
                    {
                        if(visuals[i].CollisionMask != null)
                            CollisionManager.CollisionMasks.Add(visuals[i].CollisionMask);
                    }
                }

                _actors.Add(actor);
                actor.World = this;
            }
            else
            {
                _addList.Add(actor);
            }
        }

        /// <summary>
        /// Undoes Add's registrations, then calls Destroyed and clears actor.World; SimulatePhysics
        /// is read again here to decide whether the body leaves the simulator.
        /// </summary>
        public void Remove(Actor actor)
        {
            if (_allowAddRemove)
            {
                if(actor.SimulatePhysics)
                {
                    PhysicsSimulator.Remove(actor.Body);
                }

                _actors.Remove(actor);

                if (actor is MovingPlatform)
                {
                    CollisionManager.MovingPlatforms.Remove((MovingPlatform)actor);
                }

                if (actor is ActiveObject)
                {
                    ActiveObject activeObject = (ActiveObject)actor;

                    ActiveObjectVisual[] visuals = activeObject.Visuals;
                    for (int i = 0; i < visuals.Length; i++)
                    {
                        if (visuals[i].CollisionMask != null)
                            CollisionManager.CollisionMasks.Remove(visuals[i].CollisionMask);
                    }
                }

                actor.Destroyed();
                actor.World = null;
            }
            else
            {
                // Deferred: drops any pending add of the same actor and queues the removal.
                _addList.Remove(actor);
                _removeList.Add(actor);
            }
        }

        public void Update(GameTime gameTime)
        {
            // Removals are applied before additions, so an actor that was removed and re-added in
            // the same frame ends up present; one added and then removed had its add dropped by
            // Remove.
            foreach (Actor a in _removeList)
                Remove(a);

            foreach (Actor a in _addList)
                Add(a);

            _removeList.Clear();
            _addList.Clear();

            _allowAddRemove = false;

            foreach (Actor a in _actors)
            {
                // Each physics actor's Movement is saved to PreviousMovement and reset to Air
                // before physics and collision run, so it stays Air unless something in this frame
                // sets it otherwise.
                if (a.SimulatePhysics)
                {
                    a.PreviousMovement = a.Movement;
                    a.Movement = Movement.Air;
                }
            }

            // Order per frame: physics, collision, both particle lists, actors, then layers.
            PhysicsSimulator.Update(gameTime);
            CollisionManager.Update(gameTime);

            foreach (IParticleEffect effect in _particleEffects)
            {
                effect.Update(gameTime);
            }

            foreach (IParticleEffect effect in _prevParticleEffects)
            {
                effect.Update(gameTime);
            }

            foreach (Actor actor in _actors)
            {
                actor.Update(gameTime);
            }
            
            foreach (WorldLayer layer in _layers)
            {
                layer.Update(gameTime);
            }

            // Adds and removes made during this frame stay queued until the start of the next
            // Update.
            _allowAddRemove = true;
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Background is drawn at the origin at its own size; without one a 640x400 rectangle
            // is filled with BackgroundColor.
            if (Background != null)
                spriteBatch.Draw(Background, Vector2.Zero, Color.White);
            else
                spriteBatch.Draw(_pixelTexture, new Rectangle(0, 0, 640, 400), BackgroundColor);

            foreach (WorldLayer layer in _layers)
            {
                if (layer.IsMainLayer)
                {
                    // Truncated to whole pixels for actors and particles, e.g. (12.7, -3.4)
                    // becomes (12, -3).
                    Vector2 position = new Vector2((int)layer.Position.X, (int)layer.Position.Y);

                    _mainDraw.Clear();
                    _postDraw.Clear();

                    foreach (Actor actor in _actors)
                    {
                        // PrevDraw wins over PostDraw. PrevDraw actors draw at once, before the
                        // tiles; the rest are sorted into the later passes.
                        if (actor.PrevDraw)
                            actor.Draw(gameTime, position);
                        else if (actor.PostDraw)
                            _postDraw.Add(actor);
                        else
                            _mainDraw.Add(actor);
                    }

                    // Main layer order: PrevDraw actors, tiles, PrevParticleEffects, ordinary
                    // actors, ParticleEffects, PostDraw actors.
                    layer.Draw(gameTime, spriteBatch);

                    foreach (IParticleEffect effect in _prevParticleEffects)
                    {
                        effect.Draw(gameTime, spriteBatch, position);
                    }

                    foreach (Actor actor in _mainDraw)
                    {
                        actor.Draw(gameTime, position);
                    }

                    foreach (IParticleEffect effect in _particleEffects)
                    {
                        effect.Draw(gameTime, spriteBatch, position);
                    }

                    IsInPostDraw = true;
                    foreach (Actor actor in _postDraw)
                    {
                        actor.Draw(gameTime, position);
                    }
                    IsInPostDraw = false;
                }
                else
                {
                    layer.Draw(gameTime, spriteBatch);
                }
            }
        }

        /// <summary>
        /// Counts only ParticleEffects, not PrevParticleEffects.
        /// </summary>
        public int CountActiveParticles()
        {
            int particleCount = 0;
            foreach (IParticleEffect effect in ParticleEffects)
                particleCount += effect.ParticleCount;
            return particleCount;
        }
        #endregion
    }
}
