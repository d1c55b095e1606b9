/*
 * A Mutanimal type with its own bounding box, animations, glow texture and hurt and death sounds.
 * It recolors its sprites from a palette texture using the color index for its team. LoadContent
 * must run before ChangeColor, which reads IdleAnimation.Texture and writes the recolored result
 * into all five animations.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Physics;
using Bismuth.Framework.Particles;
using Bismuth.Framework;

namespace Mutanimalz.GameObjects
{
    public class Ump : Mutanimal
    {
        public Ump(MutanimalzGame game, Player player, int index)
            : base(game, player, index)
        {
            BaseInfo = new UmpInfo();

            // The box is 14 pixels wide and 19 tall, centered on X with its bottom at the origin.
            Body.BoundingBox.Min = new Vector2(-7, -19);
            Body.BoundingBox.Max = new Vector2(7, 0);
        }

        public override void ChangeColor()
        {
            int colorIndex = Player.Individual.GetColorIndex(Team);
            ColorScheme scheme = new ColorScheme(Game.Content.Load<Texture2D>("Textures/Mutanimalz/ColorScheme"));
            Portrait = scheme.Replace(Game.Content.Load<Texture2D>("Textures/HUD/Portrait1"), colorIndex);
            // Only the idle sheet is recolored; that single texture is then assigned to every
            // animation, including the portrait's separate replacement above.
            Texture2D texture = scheme.Replace(IdleAnimation.Texture, colorIndex);
            IdleAnimation.Texture = texture;
            RunAnimation.Texture = texture;
            JumpAnimation.Texture = texture;
            FallAnimation.Texture = texture;
            HitAnimation.Texture = texture;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            IdleAnimation = Game.XmlContent.Load<Animation>("Animations/Ump", "Idle", true);
            RunAnimation = Game.XmlContent.Load<Animation>("Animations/Ump", "Run", true);
            JumpAnimation = Game.XmlContent.Load<Animation>("Animations/Ump", "Jump", true);
            FallAnimation = Game.XmlContent.Load<Animation>("Animations/Ump", "Fall", true);
            // HitAnimation loads the "Fall" entry, so being hit shows the falling frames.
            HitAnimation = Game.XmlContent.Load<Animation>("Animations/Ump", "Fall", true);
            GlowTexture = Game.Content.Load<Texture2D>("Textures/Mutanimalz/UmpGlow");

            ChangeAnimation(IdleAnimation);
        }

        public override void TakeDamage(float amount, Actor other)
        {
            base.TakeDamage(amount, other);

            // This runs after base.TakeDamage, so the check sees the state after the hit: no hurt
            // sound when the hit stuns or kills.
            if (!IsStunned && HealthPoints > 0)
            {
                Game.SoundManager.GetCue("Ump_Hurts").Play();
            }
        }

        public override void Killed(Actor other)
        {
            // The death cue plays after the base handling.
            base.Killed(other);

            Game.SoundManager.GetCue("Ump_Deaths").Play();
        }
    }
}
