/*
 * Plain data for one stop on a path: its position, the time to move there, the time to stay, a
 * KeyPointType and an easing function.
 */
using Bismuth.Framework;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Storyboarding.EasingFunctions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Mutanimalz.Assets;

namespace Mutanimalz.GameObjects
{
    public class KeyPoint
    {
        public Vector2 Position { get; set; }

        public float MoveTime { get; set; }

        public float StayTime { get; set; }

        public KeyPointType Type { get; set; }

        public EasingFunctionBase EasingFunction { get; set; }
    }
}
