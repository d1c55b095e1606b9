/*
 * Base type for projectiles: an actor that can be cloned, with its owner exposed as a Mutanimal.
 * Subclasses such as Plant override Clone to return working copies built from a loaded template.
 */
using System;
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

namespace Mutanimalz.Projectiles
{
    public class Projectile : Actor, ICloneable
    {
        #region Properties

        public Mutanimal OwnerAsMutanimal
        {
            // Null when the owner is not a Mutanimal.
            get { return Owner as Mutanimal; }
        }

        #endregion


        public Projectile(MutanimalzGame game) : base(game)
        {
        }

        /// <summary>
        /// The default returns null, so only subclasses that override Clone can be used as
        /// templates.
        /// </summary>
        public virtual object Clone()
        {
            return null;
        }
    }
}
