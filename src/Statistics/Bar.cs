/*
 * Holds a start point, a colour and an icon texture, with no behaviour of its own; callers read
 * and set all three values directly.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Mutanimalz.Scenes;
using Bismuth.Framework;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Mathematics;
using Bismuth.Framework.Particles;
using Bismuth.Framework.Physics;

namespace Mutanimalz.Statistics
{
    public class Bar
    { 
        public Vector2 StartPoint { get; set; }
        public Color Color { get; set; }
        public Texture2D Icon { get; set; }
    }
}
