/*
 * Implements a ball that any eligible mutanimal picks up by touching it. While held, the ball
 * orbits its owner and slows the owner down. When the owner morphs or is an Ump, the ball is
 * thrown back into the world. Update switches between two modes: a free mode, where the ball is
 * simulated and bounces, and a held mode, where physics and gravity are off and the position
 * follows the owner each frame.
 */
using Microsoft.Xna.Framework;

using Bismuth.Framework;
using Bismuth.Framework.Graphics;
using System;
using Bismuth.Framework.Mathematics;
using Mutanimalz.GameObjects;

namespace Mutanimalz.Inventories
{
    public class BattleBall : Inventory
    {
        public BattleBall(MutanimalzGame game)
            : base(game)
        {

        }

        public Mutanimal OwnerAsMutanimal
        {
            get { return Owner as Mutanimal; }
        }

        public override void LoadContent()
        {
            Texture = Game.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Textures/ActiveObjects/BattleBall");
            // Half the texture size, truncated to whole pixels. For example, a 33x33 texture gives
            // an origin of (16.5, 16.5), then (16, 16), and a bounding box from (-16,-16) to
            // (16,16). The texture is only used for this measurement and is cleared before the
            // animation takes over.
            Origin = new Vector2(Texture.Width, Texture.Height) * 0.5f;
            Origin = new Vector2((int)Origin.X, (int)Origin.Y);

            Body.BoundingBox = new BoundingBox2D(-Origin, Origin);
            Texture = null;
            ChangeAnimation(Game.XmlContent.Load<Animation>("Animations/BattleBall", "BattleBall", true));
        }

        private float _orbitTimer;

        public override void Update(GameTime gameTime)
        {
            // The timer advances whether or not the ball is held. At 0.005 per millisecond, one
            // full 2π orbit takes about 1257 ms.
            _orbitTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds * 0.005f;

            if (Owner == null)
            {
                // The loop does not stop after a pickup. If several eligible mutanimals overlap
                // the ball in the same frame, the last one in World.Actors ends up as Owner.
                foreach (var actor in World.Actors)
                {
                    if (actor as Mutanimal != null)
                    {
                        var mutanimal = actor as Mutanimal;
                        if (!mutanimal.Player.IsMorphing && !mutanimal.Player.IsKilled && !mutanimal.IsStunned)
                        {
                            if (!(mutanimal is Ump) && !mutanimal.InventoryContains<NoBattelBall>())
                            {
                                var mutanimalBox = mutanimal.Body.BoundingBox + mutanimal.Body.Position;
                                var ballBox = Body.BoundingBox + Body.Position;

                                if (mutanimalBox.Intersects(ballBox))
                                {
                                    Owner = mutanimal;
                                    Game.SoundManager.GetCue("BattleBallPickup").Play();
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Scales the owner's speed and jump strength by 0.7 on every Update in which the
                // ball is held.
                OwnerAsMutanimal.BaseInfo.MovementSpeed *= 0.7f;
                OwnerAsMutanimal.BaseInfo.JumpStrength *= 0.7f;
                Body.Velocity = Vector2.Zero;
                Body.Position = Owner.Body.BoundingBox.Center() + Owner.Body.Position;
                // The ball swings horizontally between 20 units left and 20 units right of the
                // owner's centre. PostDraw is set for the half of the cycle where the timer is
                // past π.
                Body.Position += new Vector2((float)Math.Cos(_orbitTimer) * 20, 0);
                PostDraw = _orbitTimer > MathHelper.Pi;

                if (_orbitTimer > MathHelper.TwoPi)
                    _orbitTimer -= MathHelper.TwoPi;

                //detect if the owner morphs or is Ump so we can release the ball
                if (Owner is Ump || OwnerAsMutanimal.Player.IsMorphing)
                    Drop();
            }

            // These flags are set after either branch has run, so a Drop in this frame turns
            // physics back on immediately.
            Body.IgnoreGravity = !(Owner == null);
            SimulatePhysics = Owner == null;

            base.Update(gameTime);
        }

        public void Drop()
        {
            // If the ball overlaps level geometry, it is moved back to the owner's centre before
            // being thrown. Owner must still be set here, which is why it is cleared last.
            bool collided = World.CollisionManager.CheckCollision(Body);
            if (collided)
                Position = Owner.Body.BoundingBox.Center() + Owner.Body.Position;

            
            // The throw velocity is a random vector with X between -70 and 70 and Y between -100
            // and -350, plus the owner's velocity.
            Body.Velocity = Randomizer.GetVector2(new Vector2(-70, -100), new Vector2(70, -350)) + Owner.Body.Velocity;

            Owner = null;
        }

        public override bool CollisionX(Actor other)
        {
            Game.SoundManager.GetCue("Gong").Play();
            // Reverses the horizontal velocity and keeps 90% of it, so each wall hit loses a tenth
            // of the speed.
            Body.Velocity.X *= -0.9f;
            return true;
        }

        public override bool CollisionY(Actor other)
        {
            // The gong only sounds when the positive Y speed exceeds 100, so small settling
            // bounces stay silent.
            if (Body.Velocity.Y > 100f)
            {
                Game.SoundManager.GetCue("Gong").Play();
            }
            Body.Velocity.Y *= -0.9f;
            Movement = Movement.Ground;
            return true;
        }

        public override void Killed(Actor other)
        {
            Body.Velocity.Y = -550f;
            Body.Velocity.X = Randomizer.GetFloat(-200, 200);
        }
    }
}
