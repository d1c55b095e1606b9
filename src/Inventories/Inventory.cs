using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Bismuth.Framework;
using Mutanimalz.GameObjects;
using Mutanimalz.Scenes;
using Bismuth.Framework.Graphics;

namespace Mutanimalz.Inventories
{
    /// <summary>
    /// Base class for items a fighter carries, such as power-ups moved across during a morph.
    /// </summary>
    public abstract class Inventory : Actor, ICloneable
    {
        #region Properties

        /// <summary>
        ///     Draw on the mutanimal.
        /// </summary>
        public bool DrawBehind { get; set; }

        #endregion

        public Inventory(MutanimalzGame game) : base(game)
        {
        }

        /// <summary>
        /// Returns null unless a subclass overrides it.
        /// </summary>
        public virtual object Clone()
        {
            return null;
        }

        /// <summary>
        ///     Nullify the owner when it is destroyed or out of use, otherwise, a memory leak could arise.
        /// </summary>
        public virtual void ResetOwner()
        {
        }

        /// <summary>
        /// Returns the amount unchanged unless a subclass overrides it to scale damage dealt to the
        /// target.
        /// </summary>
        public virtual float AmplifyDamage(float amount, Actor target)
        {
            return amount;
        }
    }
}
