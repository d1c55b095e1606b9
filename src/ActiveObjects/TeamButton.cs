/*
 * Builds 24 variants of its first visual's texture with a color scheme when content loads,
 * starting both visuals on the last one. Each time a Mutanimal activates it, both visuals switch
 * to the variant picked by that actor's color index and team, and the button is left inactive
 * again.
 */
using System;
using Mutanimalz.GameObjects;
using Bismuth.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics;

namespace Mutanimalz.ActiveObjects
{
    public class TeamButton : ActiveObject
    {
        #region Fields
                    
        /// <summary>
        /// Slot 0 keeps the loaded texture; slots 1 to 24 hold copies made by scheme.Replace with
        /// their own index.
        /// </summary>
        private Texture2D[] _textures = new Texture2D[25];
        
        #endregion
        
        #region Constructor
        
        public TeamButton(MutanimalzGame game) : base(game)
        {
        }

        #endregion
        
        #region Methods
        
        public override void LoadContent()
        {
            _textures[0] = this.Visuals[0].Animation.Texture;
            
            ColorScheme scheme = new ColorScheme(Game.Content.Load<Texture2D>("Textures/Mutanimalz/ColorScheme"));

            for (int i = 1; i < 25; i++)
            {
                _textures[i] = scheme.Replace(_textures[0], i);
            }
            
            this.Visuals[0].Animation.Texture = _textures[24];
            this.Visuals[1].Animation.Texture = _textures[24];

            base.LoadContent();
        }
        
        public override void Activate(Actor actor)
        {
            Mutanimal otherMutanimal = actor as Mutanimal;
            
            if (otherMutanimal != null)
            {
                // Index is ColorIndex plus Team times 8, e.g. ColorIndex 3 on team 1 picks slot
                // 11.
                this.Visuals[0].Animation.Texture = _textures[otherMutanimal.Player.Individual.ColorIndex + (int)otherMutanimal.Team * 8];
                this.Visuals[1].Animation.Texture = _textures[otherMutanimal.Player.Individual.ColorIndex + (int)otherMutanimal.Team * 8];
            }

            base.Activate(actor);
            
            // Cleared after the base call, so each activation leaves the button inactive.
            IsActivated = false;
        }
        
        #endregion
    }
}
