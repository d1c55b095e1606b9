/*
 * Pushes the battle ball while it is inside this zone, but only when the battle scene's rules are
 * BattleBallGameRules. Update checks the ball's position each frame and adds a fixed push vector
 * to its velocity. ParseParameters fills that vector.
 */
using System;
using System.Globalization;
using System.Linq;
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
using Mutanimalz.GameRules;

namespace Mutanimalz.ActiveObjects
{
    public class NoBattleBallZone : ActiveObject
    {
        private Vector2 _pushVector;

        public NoBattleBallZone(MutanimalzGame game)
            : base(game)
        {
        }

        public override void Update(GameTime gameTime)
        {
            var battleBallGameRules = this.Game.BattleScene.GameRules as BattleBallGameRules;
            if (battleBallGameRules != null)
            {
                // TriggerZone is offset by the zone body's position, and the ball's position is
                // tested against the result.
                if ((this.TriggerZone + this.Body.Position).Contains(battleBallGameRules.BattleBall.Position))
                {
                    // The push is added on every frame the ball stays inside, so it builds up:
                    // with "0;-5", the ball's Y velocity drops by 5 each frame in the zone.
                    battleBallGameRules.BattleBall.Body.Velocity += _pushVector;
                }
            }
        }

        /// <summary>
        ///     Parse a list of parameters for this zone.
        ///     The parameters are separated by semi-colon ';'
        ///     
        ///     Parameter1: Push X<br/>
        ///     Parameter2: Push Y<br/>
        /// </summary>
        /// <param name="parameters"></param>
        public override void ParseParameters(string parameters)
        {
            if (!string.IsNullOrEmpty(parameters))
            {
                var split = parameters.Split(';');
                // X comes from the first field and Y from an optional second one; a component that
                // is never given keeps its previous value.
                _pushVector.X = float.Parse(split[0], CultureInfo.InvariantCulture);
                
                if (split.Length > 1)
                {
                    _pushVector.Y = float.Parse(split[1], CultureInfo.InvariantCulture);
                }
            }
        }
    }
}
