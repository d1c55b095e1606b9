/*
 * Resolves collisions for every physics-driven actor against four kinds of obstacle: moving
 * platforms, collision masks, the tile map handled by the base class, and rectangular borders.
 * Update moves the platforms first and then, for each actor, runs the platform, mask, tile and
 * border passes in that order. Each pass reads and rewrites the actor's Body.Position directly, so
 * later passes see the corrections of earlier ones. The platform and tile passes compare Position
 * with PreviousPosition to tell which way a body moved. A hit on a platform, mask, tile or
 * blocking border goes through a HandleCollision method that informs the actor and zeroes the
 * velocity component the actor does not accept; the callers in this class correct the position
 * only when that method returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bismuth.Framework.TileMapFramework;
using Bismuth.Framework.Physics;
using Mutanimalz.GameObjects;
using Microsoft.Xna.Framework;
using Bismuth.Framework.Mathematics;

namespace Mutanimalz.Collision
{
    public class WorldCollisionManager : TileMapCollisionSpace
    {
        #region Fields

        /// <summary>
        /// Platforms are moved at the start of each Update, before any actor is tested, so actors
        /// meet them where they are after this frame's move.
        /// </summary>
        List<MovingPlatform> _movingPlatforms = new List<MovingPlatform>();
        /// <summary>
        /// Masks are indexed by texture column to get a surface Y; disabled ones are skipped.
        /// </summary>
        List<CollisionMask> _collisionMasks = new List<CollisionMask>();
        #endregion

        #region Properties
        public World World { get; private set; }

        public List<MovingPlatform> MovingPlatforms { get { return _movingPlatforms; } }

        public List<CollisionMask> CollisionMasks { get { return _collisionMasks; } }

        
        #endregion

        #region Constructor
        public WorldCollisionManager(World world)
            : base(null)
        {
            // The world supplies the actor list, the main tile layer used for stepping off masks,
            // and Remove for Destroy borders.
            World = world;
        }
        

        #endregion

        #region Update
        public void Update(GameTime gameTime)
        {
            // Platforms move before any actor is checked, so each actor meets them at this frame's
            // positions.
            foreach (MovingPlatform movingPlatform in _movingPlatforms)
            {
                movingPlatform.UpdateCustomMovement(gameTime);
            }
            // The order per actor matters: platform blocking may carry the actor by the platform's
            // delta, the mask pass then snaps the feet to a surface, the base tile pass
            // (DoCollisions) runs on that result, and borders clamp, wrap or remove the actor
            // last. Actors with SimulatePhysics false skip every pass, borders included.
            foreach (Actor actor in World.Actors)
            {
                if (actor.SimulatePhysics)
                {
                    UpdateMovingPlatformCollisions(actor);
                    UpdateCollisionMaskCollisions(actor);
                    DoCollisions(actor.Body);
                    UpdateBorderCollision(actor);
                }
            }

        }

        /// <summary>
        /// Probes a single point, at the body's position X and the bottom of its box, in world
        /// space. For each enabled mask there are three cases: the point is inside the mask box
        /// now, it was inside last frame and has just left, or neither, in which case nothing
        /// happens.
        /// </summary>
        private void UpdateCollisionMaskCollisions(Actor actor)
        {
            if (actor.IgnoreCollisionMasks) return;
            Body body = actor.Body;
            foreach(CollisionMask collisionMask in _collisionMasks)
            {
                if (collisionMask.IsEnabled == false) continue;
                // The mask's box is local to the mask, so the mask position moves it into world
                // space.
                BoundingBox2D boundingBox = collisionMask.BoundingBox + collisionMask.Position;
                Vector2 bottomMiddle = new Vector2(0, body.BoundingBox.Max.Y);
                Vector2 actorBottomMiddle = body.Position + bottomMiddle;
                if (boundingBox.Contains(actorBottomMiddle))
                {
                    Vector2 previousActorBottomMiddle = body.PreviousPosition + bottomMiddle;
                    // Subtracting Position minus Origin turns world points into texture pixel
                    // coordinates, where the indexer gives a surface Y for each column.
                    Vector2 offset = collisionMask.Position - collisionMask.Origin;
                    actorBottomMiddle -= offset;
                    previousActorBottomMiddle -= offset;
                    // The previous column is clamped into 0..Width-1, e.g. X -3 reads column 0 and
                    // X equal to Width reads the last column.
                    int x1 = (int)previousActorBottomMiddle.X;
                    if (x1 < 0)
                        x1 = 0;
                    if (x1 > collisionMask.Texture.Width - 1)
                        x1 = collisionMask.Texture.Width - 1;
                    int y1 = collisionMask[x1];
                    int y2 = collisionMask[(int)actorBottomMiddle.X];
                    // Landing case: the feet are below the surface now and were at or above it
                    // last frame. Example: offset.Y 100, y2 30 and a box bottom of 16 set
                    // Position.Y to 114, so the feet rest at 130.
                    if (actorBottomMiddle.Y > y2 && previousActorBottomMiddle.Y <= y1)
                    {
                        if (HandleCollisionY(body, collisionMask, body.Position))
                        {
                            body.Position.Y = offset.Y + y2;
                            body.Position.Y -= bottomMiddle.Y;
                        }
                    }
                    else if (actor.PreviousMovement == Movement.Ground && actor.Body.Velocity.Y >= 0)
                    {

                        // Reached when the landing test fails: an actor grounded last frame and
                        // not moving up is still snapped onto the surface, so it follows a slope
                        // down as well as up.
                        if (HandleCollisionY(body, collisionMask, body.Position))
                        {
                            body.Position.Y = offset.Y + y2;
                            body.Position.Y -= bottomMiddle.Y;
                        }
                    }

                }
                else if (boundingBox.Contains(body.PreviousPosition + bottomMiddle))
                {
                    // The feet left the mask box this frame. A grounded, non-rising actor is set
                    // onto the tile row below the cell holding its position if that tile is solid
                    // (not null and not Empty), so it stays on the ground when it steps off the
                    // mask onto tiles.
                    if (actor.PreviousMovement == Movement.Ground && actor.Body.Velocity.Y >= 0)
                    {

                        if (HandleCollisionY(body, collisionMask, body.Position))
                        {
                            TileVector cell = TileVector.FromVector(actor.Body.Position, World.MainLayer.TileMap.TileSize);
                            cell.Y += 1;
                            Tile tile = World.MainLayer.TileMap[cell];
                            if (tile != null && tile.TileType != TileType.Empty)
                            {                                
                                // ToVector gives the cell's origin, used here as the tile top;
                                // subtracting the box bottom puts the feet there.
                                body.Position.Y = TileVector.ToVector(cell, World.MainLayer.TileMap.TileSize).Y;
                                body.Position.Y -= bottomMiddle.Y;
                            }
                        }                        
                    }
                }
            }
        }

        /// <summary>
        /// Tells the actor it hit a surface (null rather than a platform) and zeroes vertical
        /// velocity unless the actor accepts the movement. It always returns true, so both mask
        /// snaps always apply.
        /// </summary>
        private bool HandleCollisionY(Body body, CollisionMask mask, Vector2 position)
        {
            bool movementAccepted = false;
            //handle specific collision
            Actor actor = body.Owner as Actor;
            if (actor != null)
            {
                movementAccepted = actor.CollisionY(null);
            }
            if (!movementAccepted)
                body.Velocity.Y = 0;
            return true;
        }

        private void UpdateMovingPlatformCollisions(Actor actor)
        {
            foreach (MovingPlatform movingPlatform in _movingPlatforms)
            {
                // The actor is skipped against itself. When the actor is blocked vertically it is
                // carried by the platform's move this frame, e.g. a platform going from X 100 to
                // 103 shifts its rider 3 to the right. Push then handles the platform moving into
                // the actor.
                if (actor != movingPlatform && movingPlatform.IsBlocking)
                {
                    if (Block(actor, movingPlatform))
                    {
                        actor.Body.Position += (movingPlatform.Body.Position - movingPlatform.Body.PreviousPosition);
                    }
                    Push(actor, movingPlatform);

                }
            }
        }

        /// <summary>
        /// Both boxes are taken at their previous positions. If they already overlapped there, the
        /// actor cannot be separated and is reported killed by the platform. Otherwise Y is
        /// resolved first with X held at its previous value, so a diagonal move into a corner is
        /// judged by its vertical part alone; then X is restored and resolved. Returns whether the
        /// Y pass hit, which the caller uses to decide on carrying.
        /// </summary>
        private bool Block(Actor actor, MovingPlatform movingPlatform)
        {
            BoundingBox2D actorBoundingBox = actor.Body.BoundingBox + actor.Body.PreviousPosition;
            BoundingBox2D blockerBoundingBox = movingPlatform.Body.BoundingBox + movingPlatform.Body.PreviousPosition;
            bool blockedY = false;
            if (!actorBoundingBox.Intersects(blockerBoundingBox))
            {
                float x = actor.Body.Position.X;
                actor.Body.Position.X = actor.Body.PreviousPosition.X;
                if (BlockY(actor, movingPlatform))
                {
                    blockedY = true;
                }
                actor.Body.Position.X = x;
                BlockX(actor, movingPlatform);
            }
            else
            {
                actor.Killed(movingPlatform);
            }
            return blockedY;
        }

        /// <summary>
        /// Tests the actor's new box against the platform where it was before this frame's move;
        /// the platform's own motion is left to Push. Moving right puts the actor's right edge on
        /// the platform's left edge, and moving left puts its left edge on the platform's right
        /// edge. With no X change the position is kept, but true is still returned.
        /// </summary>
        private bool BlockX(Actor actor, MovingPlatform movingPlatform)
        {
            BoundingBox2D actorBoundingBox = actor.Body.BoundingBox + actor.Body.Position;
            BoundingBox2D platformBoundingBox = movingPlatform.Body.BoundingBox + movingPlatform.Body.PreviousPosition;
            if (actorBoundingBox.Intersects(platformBoundingBox))
            {
                if (HandleCollisionX(actor, movingPlatform))
                {
                    if (actor.Body.Position.X > actor.Body.PreviousPosition.X)
                    {
                        actor.Body.Position.X = platformBoundingBox.Min.X - actor.Body.BoundingBox.Max.X;
                    }
                    else if (actor.Body.Position.X < actor.Body.PreviousPosition.X)
                    {
                        actor.Body.Position.X = platformBoundingBox.Max.X - actor.Body.BoundingBox.Min.X;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Vertical twin of BlockX, with Y growing downward. Moving down lands the actor's bottom
        /// on the platform top, e.g. platform Min.Y 200 and box Max.Y 16 give Position.Y 184.
        /// Moving up puts the actor's top under the platform.
        /// </summary>
        private bool BlockY(Actor actor, MovingPlatform movingPlatform)
        {
            BoundingBox2D actorBoundingBox = actor.Body.BoundingBox + actor.Body.Position;
            BoundingBox2D platformBoundingBox = movingPlatform.Body.BoundingBox + movingPlatform.Body.PreviousPosition;
            if (actorBoundingBox.Intersects(platformBoundingBox))
            {
                if (HandleCollisionY(actor, movingPlatform))
                {
                    if (actor.Body.Position.Y > actor.Body.PreviousPosition.Y)
                    {
                        actor.Body.Position.Y = platformBoundingBox.Min.Y - actor.Body.BoundingBox.Max.Y;
                    }
                    else if (actor.Body.Position.Y < actor.Body.PreviousPosition.Y)
                    {
                        actor.Body.Position.Y = platformBoundingBox.Max.Y - actor.Body.BoundingBox.Min.Y;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Acts only when the platform's current box overlaps the actor and its previous box did
        /// not, that is, when the platform moved into the actor. The platform's Y is set back to
        /// last frame's value so PushX sees only horizontal motion. It is restored before PushY, or
        /// the platform would stay at its old height.
        /// </summary>
        private void Push(Actor actor, MovingPlatform movingPlatform)
        {
            BoundingBox2D actorBoundingBox = actor.Body.BoundingBox + actor.Body.Position;
            BoundingBox2D platformBoundingBox = movingPlatform.Body.BoundingBox + movingPlatform.Body.Position;
            BoundingBox2D platformPreviousBoundingBox = movingPlatform.Body.BoundingBox + movingPlatform.Body.PreviousPosition;
            if (actorBoundingBox.Intersects(platformBoundingBox) && !actorBoundingBox.Intersects(platformPreviousBoundingBox))
            {
                float y = movingPlatform.Body.Position.Y;

                //Push X
                movingPlatform.Body.Position.Y = movingPlatform.Body.PreviousPosition.Y;
                PushX(actor, movingPlatform);

                //Push Y
                movingPlatform.Body.Position.Y = y;
                PushY(actor, movingPlatform);

            }
        }

        /// <summary>
        /// Moves the actor out on the side the platform is heading. A platform moving left puts the
        /// actor's right edge at its left edge, and one moving right puts the actor's left edge at
        /// its right edge. Returns true on any overlap, even when the platform did not move in X.
        /// </summary>
        private bool PushX(Actor actor, MovingPlatform movingPlatform)
        {
            BoundingBox2D actorBoundingBox = actor.Body.BoundingBox + actor.Body.Position;
            BoundingBox2D platformBoundingBox = movingPlatform.Body.BoundingBox + movingPlatform.Body.Position;
            if (actorBoundingBox.Intersects(platformBoundingBox))
            {
                if (movingPlatform.Body.Position.X < movingPlatform.Body.PreviousPosition.X)
                {
                    actor.Body.Position.X = platformBoundingBox.Min.X - actor.Body.BoundingBox.Max.X;
                }
                else if (movingPlatform.Body.Position.X > movingPlatform.Body.PreviousPosition.X)
                {
                    actor.Body.Position.X = platformBoundingBox.Max.X - actor.Body.BoundingBox.Min.X;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// A rising platform (Y decreasing) lifts the actor so its bottom sits on the platform top;
        /// a falling one pushes the actor below it.
        /// </summary>
        private bool PushY(Actor actor, MovingPlatform movingPlatform)
        {
            BoundingBox2D actorBoundingBox = actor.Body.BoundingBox + actor.Body.Position;
            BoundingBox2D platformBoundingBox = movingPlatform.Body.BoundingBox + movingPlatform.Body.Position;
            if (actorBoundingBox.Intersects(platformBoundingBox))
            {
                if (movingPlatform.Body.Position.Y < movingPlatform.Body.PreviousPosition.Y)
                {
                    actor.Body.Position.Y = platformBoundingBox.Min.Y - actor.Body.BoundingBox.Max.Y;
                }
                else if (movingPlatform.Body.Position.Y > movingPlatform.Body.PreviousPosition.Y)
                {
                    actor.Body.Position.Y = platformBoundingBox.Max.Y - actor.Body.BoundingBox.Min.Y;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Virtual hook for platform hits on X. It passes the platform to the actor and zeroes X
        /// velocity unless the actor accepts the movement. Returning true lets BlockX correct the
        /// position; an override returning false leaves the actor where it is.
        /// </summary>
        protected virtual bool HandleCollisionX(Actor actor, MovingPlatform movingPlatform)
        {
            bool movementAccepted = actor.CollisionX(movingPlatform);
            if (!movementAccepted)
                actor.Body.Velocity.X = 0;
            return true;
        }
        /// <summary>
        /// Its result also decides whether Block reports a vertical hit, and so whether the actor
        /// is carried.
        /// </summary>
        protected virtual bool HandleCollisionY(Actor actor, MovingPlatform movingPlatform)
        {
            bool movementAccepted = actor.CollisionY(movingPlatform);
            if (!movementAccepted)
                actor.Body.Velocity.Y = 0;
            return true;
        }

        /// <summary>
        /// Called by the base tile pass with a tile the body touches on X. A WorldTile that is not
        /// Block, such as a Platform, returns false without notifying the actor or touching
        /// velocity; tiles that are not WorldTiles always count.
        /// </summary>
        protected override bool HandleCollisionX(Bismuth.Framework.Physics.Body body, Bismuth.Framework.TileMapFramework.Tile tile, Bismuth.Framework.TileMapFramework.TileVector cell)
        {
            WorldTile worldTile = tile as WorldTile;
            if (worldTile != null)
            {
                //condition
                if (worldTile.TileType != TileType.Block)
                    return false;
            }
            
            bool movementAccepted = false;
            //handle specific collision
            Actor actor = body.Owner as Actor;
            if (actor != null)
            {
                movementAccepted = actor.CollisionX(null);
            }
            if (!movementAccepted)
                body.Velocity.X = 0;
            return true;
        }

        /// <summary>
        /// Platform WorldTiles are one-way: they count only when the body's bottom is now below the
        /// tile top and was at or above it last frame. Example with a top at 64: a body falling
        /// from bottom 60 to 66 hits, while one rising from 70 to 62 passes through. Other tiles
        /// count whenever the base reports them.
        /// </summary>
        protected override bool HandleCollisionY(Bismuth.Framework.Physics.Body body, Bismuth.Framework.TileMapFramework.Tile tile, Bismuth.Framework.TileMapFramework.TileVector cell)
        {
            WorldTile worldTile = tile as WorldTile;
            if (worldTile != null)
            {
                //condition
                if (worldTile.TileType == TileType.Platform)
                {
                    BoundingBox2D actorBoundingBox = body.BoundingBox + body.Position;
                    BoundingBox2D previousActorBoundingBox = body.BoundingBox + body.PreviousPosition;
                    BoundingBox2D tileBoundingBox = tile.BoundingBox + TileVector.ToVector(cell, TileMap.TileSize);
                    
                    // The tile space lets a box less than 0.001 inside a tile pass as touching,
                    // so a bottom that little past the top last frame still counts as above it.
                    if (actorBoundingBox.Max.Y <= tileBoundingBox.Min.Y || previousActorBoundingBox.Max.Y > tileBoundingBox.Min.Y + 0.001f)
                        return false;
                }
            }

            bool movementAccepted = false;
            //handle specific collision
            Actor actor = body.Owner as Actor;
            if (actor != null)
            {
                movementAccepted = actor.CollisionY(null);
            }
            if (!movementAccepted)
                body.Velocity.Y = 0;
            return true;
        }

        /// <summary>
        /// Does nothing when Borders is null. Each border applies only to actors of its Type,
        /// subclasses included, and a border whose mode is None is skipped.
        /// </summary>
        private void UpdateBorderCollision(Actor actor)
        {
            if (Borders == null)
                return;

            for (int i = 0; i < Borders.Length; i++)
            {
                //Border check
                if (Borders[i].Mode == BorderMode.None || Borders[i].Type.IsInstanceOfType(actor) == false)
                {
                    continue;
                }
                BoundingBox2D borderBoundingBox = Borders[i].BoundingBox;
                // BlockBox keeps the whole box inside. Example: border Min.X 0, box Min.X -8 and
                // Position.X 3 put the box edge at -5, so Position.X becomes 8 and the box's left
                // edge sits at 0.
                if (Borders[i].Mode == BorderMode.BlockBox)
                {
                    BoundingBox2D actorBoundingBox = actor.Body.BoundingBox + actor.Body.Position;
                    if (actorBoundingBox.Min.X < borderBoundingBox.Min.X)
                    {
                        if (HandleCollisionX(actor))
                        {
                            actor.Body.Position.X = borderBoundingBox.Min.X - actor.Body.BoundingBox.Min.X;
                        }
                    }
                    if (actorBoundingBox.Max.X > borderBoundingBox.Max.X)
                    {
                        if (HandleCollisionX(actor))
                        {
                            actor.Body.Position.X = borderBoundingBox.Max.X - actor.Body.BoundingBox.Max.X;
                        }
                    }
                    if (actorBoundingBox.Min.Y < borderBoundingBox.Min.Y)
                    {
                        if (HandleCollisionY(actor))
                        {
                            actor.Body.Position.Y = borderBoundingBox.Min.Y - actor.Body.BoundingBox.Min.Y;
                        }
                    }
                    if (actorBoundingBox.Max.Y > borderBoundingBox.Max.Y)
                    {
                        if (HandleCollisionY(actor))
                        {
                            actor.Body.Position.Y = borderBoundingBox.Max.Y - actor.Body.BoundingBox.Max.Y;
                        }
                    }
                }
                else if (Borders[i].Mode == BorderMode.Block)
                {
                    // Block clamps only Body.Position, so part of the box may stay outside the
                    // border.
                    if (actor.Body.Position.X < borderBoundingBox.Min.X)
                    {
                        if (HandleCollisionX(actor))
                        {
                            actor.Body.Position.X = borderBoundingBox.Min.X;
                        }
                    }
                    if (actor.Body.Position.X > borderBoundingBox.Max.X)
                    {
                        if (HandleCollisionX(actor))
                        {
                            actor.Body.Position.X = borderBoundingBox.Max.X;
                        }
                    }
                    if (actor.Body.Position.Y < borderBoundingBox.Min.Y)
                    {
                        if (HandleCollisionY(actor))
                        {
                            actor.Body.Position.Y = borderBoundingBox.Min.Y;
                        }
                    }
                    if (actor.Body.Position.Y > borderBoundingBox.Max.Y)
                    {
                        if (HandleCollisionY(actor))
                        {
                            actor.Body.Position.Y = borderBoundingBox.Max.Y;
                        }
                    }
                }
                else if (Borders[i].Mode == BorderMode.Wrap)
                {
                    // Wrap shifts the position by exactly one border width or height, e.g. on a
                    // 640-wide border starting at 0, X -2 becomes 638. No collision hook runs and
                    // velocity is kept.
                    if (actor.Body.Position.X < borderBoundingBox.Min.X)
                    {
                        actor.Body.Position.X += (borderBoundingBox.Max.X - borderBoundingBox.Min.X);
                    }
                    if (actor.Body.Position.X > borderBoundingBox.Max.X)
                    {
                        actor.Body.Position.X -= (borderBoundingBox.Max.X - borderBoundingBox.Min.X);
                    }
                    if (actor.Body.Position.Y < borderBoundingBox.Min.Y)
                    {
                        actor.Body.Position.Y += (borderBoundingBox.Max.Y - borderBoundingBox.Min.Y);
                    }
                    if (actor.Body.Position.Y > borderBoundingBox.Max.Y)
                    {
                        actor.Body.Position.Y -= (borderBoundingBox.Max.Y - borderBoundingBox.Min.Y);
                    }
                }
                else if (Borders[i].Mode == BorderMode.Destroy && borderBoundingBox.Contains(actor.Body.Position) == false)
                {
                    // Destroy tests only the position point, so the actor is removed once that
                    // point leaves the box, even if part of its box is still inside.
                    World.Remove(actor);
                }
            }
        }

        /// <summary>
        /// Border hook: the actor is told with null, as for tiles, and X velocity is zeroed unless
        /// the actor accepts the movement; returning true lets the border clamp run.
        /// </summary>
        protected virtual bool HandleCollisionX(Actor actor)
        {
            bool movementAccepted = actor.CollisionX(null);
            if (!movementAccepted)
                actor.Body.Velocity.X = 0;
            return true;
        }
        /// <summary>
        /// Same hook for the top and bottom edges of a border.
        /// </summary>
        protected virtual bool HandleCollisionY(Actor actor)
        {
            bool movementAccepted = actor.CollisionY(null);
            if (!movementAccepted)
                actor.Body.Velocity.Y = 0;
            return true;
        }

        /// <summary>
        /// Null disables the border pass. Entries run in array order, so a Destroy border placed
        /// after a Wrap border sees the wrapped position.
        /// </summary>
        public Border[] Borders { get; set; }
        #endregion
    }
}
