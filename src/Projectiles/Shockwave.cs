/*
 * Runs a stomp wave along the ground as a chain of short-lived segments. Each Shockwave lives 4000
 * ms and stays in place, since physics is off. It damages, stuns and knocks back enemies during
 * its first 200 ms. Once, 20 ms in, it clones itself into the next tile in its facing direction,
 * and Spawn(World) decides from the tiles, collision masks and moving platforms there whether and
 * where the next segment goes. The cracks graphic fades out over the segment's last 2000 ms.
 */
using System;
using Microsoft.Xna.Framework;
using Bismuth.Framework.Graphics;
using Mutanimalz.GameObjects;
using Bismuth.Framework.TileMapFramework;
using Bismuth.Framework.Particles;
using Bismuth.Framework.Mathematics;
using Mutanimalz.Collision;

namespace Mutanimalz.Projectiles
{
    public class Shockwave : Projectile
    {
        private Animation _cracks;
        /// <summary>
        /// Milliseconds of life left. The 4000 used in Update and Draw is this starting value.
        /// </summary>
        private float _duration = 4000;
        private bool _hasBorn;
        /// <summary>
        /// Random crack frame, so neighbouring segments look different.
        /// </summary>
        private int _frameIndex;
        private ParticleEmitter _particleEmitter;

        public Shockwave(MutanimalzGame game)
            : base(game)
        {
            // A 16-pixel-wide box standing 16 pixels above the position, which acts as the wave's
            // foot point.
            Body.BoundingBox.Min = new Vector2(-8, -16);
            Body.BoundingBox.Max = new Vector2(8, 0);

            SimulatePhysics = false;

            _frameIndex = Randomizer.GetInt(0, 16);
            _particleEmitter = new ParticleEmitter(Body);
        }

        public override void LoadContent()
        {
            _cracks = Game.XmlContent.Load<Animation>("Animations/Shockwave", "Cracks");

            _particleEmitter.ParticleEffect = Game.BattleScene.ParticleEffects.Beast_StompParticleEffect;
        }

        public override object Clone()
        {
            // Copies only the loaded cracks and particle effect; the Spawn overload sets owner,
            // direction and position.
            return new Shockwave(Game)
            {
                _cracks = _cracks,
                _particleEmitter = { ParticleEffect = _particleEmitter.ParticleEffect }
            };
        }

        public void Spawn(World world)
        {
            // Finds the next tile in the facing direction. The wave can go on only if that tile is
            // open and there is ground below it; otherwise the wave tries one step lower to follow
            // a slope down. A foot resting on a tile's top edge stands in the row above it.
            TileVector tileVector = TileVector.FromVector(Body.Position - Vector2.UnitY, world.MainLayer.TileMap.TileSize, RoundMode.Floor);

            if (Direction == Direction.Left)
                tileVector.X--;
            else
                tileVector.X++;

            Tile tile = world.MainLayer.TileMap[tileVector];

            // A Passable tile in the wave's own row ends the chain here; an absent or other tile
            // leads to the row below.
            if (tile == null || tile.TileType != TileType.Passable)
            {
                tileVector.Y++;

                tile = world.MainLayer.TileMap[tileVector];

                // The row below holds a tile that is not Transparant, so the next segment goes on
                // top of it.
                if (tile != null && tile.TileType != TileType.Transparant)
                {
                    // With the minus 8 below, the chosen column becomes a point 8 pixels left of
                    // its right edge, half the width of the wave's box.
                    tileVector.X++;

                    // No segment is spawned if any moving platform overlaps this box shifted 8
                    // pixels ahead; (int)Direction serves as the sign of the shift.
                    foreach (MovingPlatform platform in world.CollisionManager.MovingPlatforms)
                    {
                        var thisBox = Body.BoundingBox + Body.Position +
                                      new Vector2(8 * (int)Direction, 0);
                        var actorBox = platform.Body.BoundingBox + platform.Body.Position;

                        if (thisBox.Intersects(actorBox))
                            return;
                    }

                    Vector2 tilePosition = TileVector.ToVector(tileVector, world.MainLayer.TileMap.TileSize);
                    tilePosition.X -= 8;

                    // If the point lies inside a collision mask such as a slope, its height is
                    // lifted to the mask's surface.
                    CollisionMask mask = FindCollisionMask(world, tilePosition);

                    if (mask != null)
                        tilePosition = SetCollisionMaskPosition(mask, tilePosition);

                    Spawn(world, tilePosition);
                    return;
                }

                // Otherwise the wave looks two rows down and continues only if a collision mask
                // lies there, following a slope downward.
                tileVector.Y++;
                tileVector.X++;

                Vector2 belowPosition = TileVector.ToVector(tileVector, world.MainLayer.TileMap.TileSize);
                belowPosition.X -= 8;

                CollisionMask belowMask = FindCollisionMask(world, belowPosition);

                if (belowMask != null)
                {
                    belowPosition = SetCollisionMaskPosition(belowMask, belowPosition);
                    Spawn(world, belowPosition);
                }
            }
        }

        private CollisionMask FindCollisionMask(World world, Vector2 v)
        {
            foreach (CollisionMask mask in world.CollisionManager.CollisionMasks)
            {
                BoundingBox2D box = mask.BoundingBox + mask.Position;

                if (box.Contains(v))
                {
                    return mask;
                }
            }

            return null;
        }

        private Vector2 SetCollisionMaskPosition(CollisionMask mask, Vector2 v)
        {
            // Corner is the mask's top-left point. The indexer gives the surface height for the
            // column at v's offset from it. The point is only ever moved up to the surface, never
            // down. For example, with corner (100, 200), v = (108, 216) and mask[8] = 5, y is 205
            // and v.Y becomes 205.
            Vector2 corner = mask.Position - mask.Origin;

            int height = mask[(int)(v.X - corner.X)];

            float y = corner.Y + height;

            if (v.Y > y)
                v.Y = y;

            return v;
        }

        private void Spawn(World world, Vector2 position)
        {
            Shockwave shockwave = (Shockwave)Clone();
            shockwave.Owner = Owner;
            shockwave.Direction = Direction;
            shockwave.Position = position;
            // Matching the previous position to the new one means the body starts with no movement
            // from its clone source.
            shockwave.Body.PreviousPosition = shockwave.Body.Position;

            world.Add(shockwave);

            // Each new segment bursts stomp particles where it appears.
            shockwave._particleEmitter.ParticleEffect = Game.BattleScene.ParticleEffects.Beast_StompParticleEffect;
            shockwave._particleEmitter.Emit();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            float dt = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (_duration > 0)
                _duration -= dt;

            // _hasBorn limits each segment to spawning one successor, 20 ms after it starts.
            if (!_hasBorn && _duration < 4000 - 20)
            {
                _hasBorn = true;
                Spawn(World);
            }

            // Once time runs out the segment removes itself.
            if (_duration <= 0)
                World.Remove(this);

            // Enemies are hit only in the first 200 ms, and the check runs on every frame of that
            // window.
            if (_duration > 4000 - 200)
                CheckCollision();
        }

        public override void Draw(GameTime gameTime, Vector2 position)
        {
            position += Body.Position;
            Vector2 pos = new Vector2((int)position.X, (int)position.Y);

            // Stays at half opacity until 2000 ms remain, then fades linearly; with 1000 ms left,
            // alpha is 0.25.
            float alpha = _duration / 4000;

            if (alpha > .5f)
                alpha = .5f;

            _cracks.FrameIndex = _frameIndex;
            TileMapHelper.Draw(gameTime, Game.SpriteBatch, World.MainLayer.TileMap, _cracks, pos, Color.White * alpha);
        }

        private void CheckCollision()
        {
            foreach (Actor actor in World.Actors)
            {
                // Only actors the owner counts as enemies are affected.
                if (!OwnerAsMutanimal.IsEnemy(actor))
                    continue;

                BoundingBox2D thisBox = Body.BoundingBox + Body.Position;
                BoundingBox2D actorBox = actor.Body.BoundingBox + actor.Body.Position;

                if (thisBox.Intersects(actorBox))
                {
                    actor.TakeDamage(Damage.Beast_Shockwave, this);

                    if (actor is Mutanimal)
                        ((Mutanimal)actor).Stun(Damage.Beast_ShockwaveStun);

                    // Plants take damage but get no knockback; others are thrown up at 200 and
                    // sideways at 200 in the wave's direction.
                    if (!(actor is Plant))
                    {
                        actor.Body.Velocity.Y = -200;
                        actor.Body.Velocity.X = 200 * (int)Direction;
                    }
                }
            }
        }
    }
}
